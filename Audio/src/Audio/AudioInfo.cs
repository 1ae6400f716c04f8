/*
 * Reads the length, sample rate and channel count of an audio file through the native
 * GTAudioInfoDll_x64 library. Each public static method first calls RegisterGT with an ID and key
 * from App.StringTable. It then makes one native query with the file name and its length in UTF-16
 * chars. No state is kept between calls, so the methods can be called in any order.
 */
using System.Runtime.InteropServices;

namespace Audio {
    /// <summary>
    /// 音频文件信息获取类
    /// </summary>
    class AudioInfo {
        /// <summary>
        /// Every import uses Unicode marshaling and StdCall, so strings reach the library as UTF-16
        /// and the length arguments are counted in .NET chars.
        /// </summary>
        [DllImport("GTAudioInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int RegisterGT(string szAppID, int nAppIDLen, string szAppKeyEx, int nAppKeyExLen);

        [DllImport("GTAudioInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern double GetAudioFileLength(string szAudioFileName, int nFileNameLen);

        [DllImport("GTAudioInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetAudioSampleRate(string szAudioFileName, int nFileNameLen);

        [DllImport("GTAudioInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetAudioChannelCount(string szAudioFileName, int nFileNameLen);

        /// <summary>
        /// Returns the double from the native call unchanged, so its unit and any failure value are
        /// the library's. A null fileName throws at fileName.Length after registration has already
        /// run.
        /// </summary>
        public static double GetFileLength(string fileName) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            // Registration runs on every call and its return value is ignored, so a failed
            // registration is not reported to the caller.
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetAudioFileLength(fileName, fileName.Length);
        }

        public static int GetSampleRate(string fileName) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetAudioSampleRate(fileName, fileName.Length);
        }

        public static int GetChannelCount(string fileName) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetAudioChannelCount(fileName, fileName.Length);
        }
    }
}
