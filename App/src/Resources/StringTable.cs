/*
 * Keeps three strings encoded in one byte array and hands each out on demand, decoded from UTF-8
 * and cached after first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// Decoded in place by the static constructor, so every later reader sees the decoded
        /// bytes.
        /// </summary>
        internal static byte[] EncodedData;
        internal static string[] CachedStrings;
        static StringTable()
        {
            CachedStrings = new string[3];
			EncodedData = new byte[] {230, 194, 221, 227, 199, 206, 194, 215, 202, 204, 206, 198, 242, 207, 205, 214, 249, 212, 214, 205, 204, 208, 208, 244, 193, 240, 223, 193, 207, 229, 221, 210, 226, 255, 202, 240, 194, 230, 249, 199, 235, 226, 238, 251, 238, 232, 234, 226, 197, 200, 214, 171, 168, 174, 173, 175, 164, 198, 227, 244, 228, 212, 251, 251, 158, 153, 135, 133, 169, 187, 165, 128, 131, 132, 133, 177, 148, 130, 146, 140, 159, 140, };
            for (int index = 0; index < EncodedData.Length; index++)
			{
			    // Each byte is XORed with its own index and 0xAA, so equal decoded bytes at
			    // different positions are stored as different values.
			    EncodedData[index] = (byte)(EncodedData[index] ^ index ^ 0xAA);
			}
        }

        /// <summary>
        /// Reads count bytes from offset as UTF-8 and stores the string in slot, so later calls to
        /// the getter return the cached string.
        /// </summary>
        private static String Decode(int slot, int offset, int count)
        {
            String text = Encoding.UTF8.GetString(EncodedData, offset, count);
            CachedStrings[slot] = text;
            return text;
        }

        /// <summary>
        /// The three getters read contiguous slices: bytes 0–11, 12–56 and 57–81.
        /// </summary>
        public static String GetFirstText()
        {
            return CachedStrings[0] ?? Decode(0, 0, 12);
        }

        public static String GetSecondText()
        {
            return CachedStrings[1] ?? Decode(1, 12, 45);
        }
        public static String GetThirdText()
        {
            return CachedStrings[2] ?? Decode(2, 57, 25);
        }
    }
}//全局静态字符串
//Global static string
