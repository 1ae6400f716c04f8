/*
 * Decrypts a Base64 license payload with an RSA key read from PEM text, using PKCS#1 v1.5 padding,
 * and returns the result as UTF-8 text.
 */
using System;
using System.IO;
using App;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;

namespace Audio;

internal class LicenseDecryptor
{
	/// <summary>
	/// The PEM text is fetched once, when the class is first used, but it is parsed again on each
	/// call.
	/// </summary>
	private static string keyPem = StringTable.GetString168();

	public static string DecryptLicensePayload(string payload)
	{
		try
		{
			byte[] input = Convert.FromBase64String(payload);
			AsymmetricKeyParameter key = (AsymmetricKeyParameter)new PemReader(new StringReader(keyPem)).ReadObject();
			Pkcs1Encoding pkcs1Encoding = new Pkcs1Encoding(new RsaEngine());
			pkcs1Encoding.Init(forEncryption: false, key);
			byte[] input2 = pkcs1Encoding.ProcessBlock(input, 0, input.Length);
			return System.Text.Encoding.UTF8.GetString(input2);
		}
		catch (Exception)
		{
		}
		// Any failure, from bad Base64 to a wrong key or padding, ends here with the GetString62
		// value.
		return StringTable.GetString62();
	}
}
