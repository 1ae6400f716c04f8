/*
 * Wraps the RSA encode and decode routines of the native GTRSADll_x64 library. The public Raw and
 * NoPadding methods pass their arguments straight through. Encrypt and Decrypt add a fixed key
 * from App.StringTable and a 512-char output buffer, and map any non-zero status to the
 * GetString62 value. No RegisterGT call is made before these routines.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Audio {
    /// <summary>
    /// DllImport("GTRSADll_x64.dll")
    /// </summary>
    class RsaCipher {
        /// <summary>
        /// These imports use Cdecl rather than the StdCall of the other native libraries here. All
        /// but Test marshal strings as ANSI bytes in the system code page.
        /// </summary>
        [DllImport("GTRSADll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        static extern int Test();

        [DllImport("GTRSADll_x64.dll", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        static extern int GTRSAEncode(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszEncodeValue, int aszEncodeValueLen);

        [DllImport("GTRSADll_x64.dll", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        static extern int GTRSADecode(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszDecodeValue, int aszDecodeValueLen);

        [DllImport("GTRSADll_x64.dll", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        static extern int GTRSAEncode_NoPadding(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszEncodeValue, int aszEncodeValueLen);

        [DllImport("GTRSADll_x64.dll", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        static extern int GTRSADecode_NoPadding(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszDecodeValue, int aszDecodeValueLen);


        /// <summary>
        /// GTRSAEncode
        /// </summary>
        public static int EncodeRaw(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszEncodeValue, int aszEncodeValueLen) {
            // Straight pass-through. The caller must supply an output buffer whose capacity is at
            // least aszEncodeValueLen.
            return GTRSAEncode(szAppKeyEx, nAppKeyExLen, szValue, nValueLen, aszEncodeValue, aszEncodeValueLen);
        }

        /// <summary>
        /// GTRSADecode
        /// </summary>
        public static int DecodeRaw(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszDecodeValue, int aszDecodeValueLen) {
            return GTRSADecode(szAppKeyEx, nAppKeyExLen, szValue, nValueLen, aszDecodeValue, aszDecodeValueLen);
        }

        /// <summary>
        /// GTRSAEncode_NoPadding
        /// </summary>
        public static int EncodeNoPadding(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszEncodeValue, int aszEncodeValueLen) {
            return GTRSAEncode_NoPadding(szAppKeyEx, nAppKeyExLen, szValue, nValueLen, aszEncodeValue, aszEncodeValueLen);
        }

        /// <summary>
        /// GTRSADecode_NoPadding
        /// </summary>
        public static int DecodeNoPadding(string szAppKeyEx, int nAppKeyExLen, string szValue, int nValueLen, StringBuilder aszDecodeValue, int aszDecodeValueLen) {
            // LicenseChecker uses this routine to turn a device ID back into a friendly name for
            // comparison.
            return GTRSADecode_NoPadding(szAppKeyEx, nAppKeyExLen, szValue, nValueLen, aszDecodeValue, aszDecodeValueLen);
        }

        public static long RunSelfTest() {
            // Returns the native int widened to long.
            return Test();
        }

        /// <summary>
        /// Encrypt uses the GetString66 key and Decrypt uses the GetString67 key, a different one.
        /// A null szValue throws at szValue.Length.
        /// </summary>
        public static string Encrypt(string szValue) {
            string szKey = App.StringTable.GetString66();

            // Outparameter
            StringBuilder aszEncodeValue = new StringBuilder(512);
            aszEncodeValue.Clear();
            // Uses the padded routine, not the no-padding one LicenseChecker uses. A status of 0
            // means the buffer holds the result.
            if (GTRSAEncode(szKey, szKey.Length, szValue, szValue.Length, aszEncodeValue, 512) == 0) {
                return aszEncodeValue.ToString();
            }
            else {
                // On failure the caller gets the GetString62 value rather than an exception, so it
                // must compare against that value to tell failure from success.
                return App.StringTable.GetString62();
            }
        }

        public static string Decrypt(string szValue) {
            string szKey = App.StringTable.GetString67();

            StringBuilder aszDecodeValue = new StringBuilder(512);
            aszDecodeValue.Clear();
            // Same 512-char buffer and 0-means-success rule as Encrypt.
            if (GTRSADecode(szKey, szKey.Length, szValue, szValue.Length, aszDecodeValue, 512) == 0) {
                return aszDecodeValue.ToString();
            }
            else
                return App.StringTable.GetString62();
        }

    }
}
