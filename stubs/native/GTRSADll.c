/* Stand-in for the RSA library GTRSADll (not the vendor's code): real RSA through OpenSSL's
 * libcrypto. Keys are public keys, as PEM or as the Base64 of their DER form; values that are
 * encrypted travel as Base64. Only public-key operations exist here: encoding encrypts with the
 * public key, decoding recovers what the holder of the private key made. Every call writes at
 * most the given length (terminator included) and returns 0 on success. */
#define OPENSSL_API_COMPAT 10100
#include <openssl/bio.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>
#include <stdlib.h>
#include <string.h>

static int base64_decode(const char *in, int len, unsigned char *out)
{
    int n = EVP_DecodeBlock(out, (const unsigned char *)in, len);
    if (n < 0) return -1;
    while (len > 0 && in[len - 1] == '=') { len--; n--; }
    return n;
}

static RSA *load_key(const char *key, int len)
{
    RSA *rsa = NULL;
    if (!key || len <= 0) return NULL;
    if (strncmp(key, "-----", 5) == 0) {
        BIO *bio = BIO_new_mem_buf(key, len);
        rsa = PEM_read_bio_RSA_PUBKEY(bio, NULL, NULL, NULL);
        BIO_free(bio);
    } else {
        unsigned char *der = malloc(len);
        int n = base64_decode(key, len, der);
        const unsigned char *p = der;
        if (n > 0) rsa = d2i_RSA_PUBKEY(NULL, &p, n);
        free(der);
    }
    return rsa;
}

/* Encrypts value with the public key; the result goes out as Base64. */
static int encode(const char *key, int keylen, const char *value, int len, char *out, int outlen, int padding)
{
    RSA *rsa = load_key(key, keylen);
    if (!rsa || !value || !out) { RSA_free(rsa); return 1; }
    int size = RSA_size(rsa);
    unsigned char *in = calloc(1, size), *enc = malloc(size);
    int inlen = len;
    if (padding == RSA_NO_PADDING) { /* the value sits right-aligned in a key-sized block */
        if (len > size) { inlen = -1; } else { memcpy(in + size - len, value, len); inlen = size; }
    } else if (len <= size) {
        memcpy(in, value, len);
    }
    int n = inlen < 0 ? -1 : RSA_public_encrypt(inlen, in, enc, rsa, padding);
    int rc = 2;
    if (n > 0 && 4 * ((n + 2) / 3) < outlen) {
        EVP_EncodeBlock((unsigned char *)out, enc, n);
        rc = 0;
    }
    free(in); free(enc); RSA_free(rsa);
    return rc;
}

/* Recovers the text that the private key made from Base64 input. */
static int decode(const char *key, int keylen, const char *value, int len, char *out, int outlen, int padding)
{
    RSA *rsa = load_key(key, keylen);
    if (!rsa || !value || !out || len <= 0) { RSA_free(rsa); return 1; }
    int size = RSA_size(rsa);
    unsigned char *raw = malloc(len), *dec = malloc(size);
    int n = base64_decode(value, len, raw), rc = 2;
    if (n == size) {
        int m = RSA_public_decrypt(n, raw, dec, rsa, padding);
        int start = 0;
        if (padding == RSA_NO_PADDING) while (start < m && dec[start] == 0) start++;
        if (m >= 0 && m - start < outlen) {
            memcpy(out, dec + start, m - start);
            out[m - start] = 0;
            rc = 0;
        }
    }
    free(raw); free(dec); RSA_free(rsa);
    return rc;
}

/* Checks that the library works: encrypts and recovers a block with a fresh key. */
int Test(void)
{
    RSA *rsa = RSA_new();
    BIGNUM *e = BN_new();
    unsigned char in[64] = "self test", enc[128], dec[128];
    BN_set_word(e, RSA_F4);
    int ok = RSA_generate_key_ex(rsa, 1024, e, NULL) == 1
        && RSA_private_encrypt(10, in, enc, rsa, RSA_PKCS1_PADDING) == 128
        && RSA_public_decrypt(128, enc, dec, rsa, RSA_PKCS1_PADDING) == 10
        && memcmp(in, dec, 10) == 0;
    BN_free(e); RSA_free(rsa);
    return ok ? 0 : 1;
}

int GTRSAEncode(const char *key, int keylen, const char *value, int len, char *out, int outlen)
{
    return encode(key, keylen, value, len, out, outlen, RSA_PKCS1_PADDING);
}

int GTRSADecode(const char *key, int keylen, const char *value, int len, char *out, int outlen)
{
    return decode(key, keylen, value, len, out, outlen, RSA_PKCS1_PADDING);
}

int GTRSAEncode_NoPadding(const char *key, int keylen, const char *value, int len, char *out, int outlen)
{
    return encode(key, keylen, value, len, out, outlen, RSA_NO_PADDING);
}

int GTRSADecode_NoPadding(const char *key, int keylen, const char *value, int len, char *out, int outlen)
{
    return decode(key, keylen, value, len, out, outlen, RSA_NO_PADDING);
}
