/*
 * Reads stream layout, duration, frame size and file-kind checks from media files through the
 * native GTVideoInfoDll_x64 library. Each public static method in MediaInfo registers with an ID
 * and key from App.StringTable and then makes one native call. GetStreamInfos combines two calls:
 * it first counts video, audio and subtitle streams, then fills parallel arrays. It turns those
 * arrays into one MediaStreamInfo per stream, setting every field except FrameRate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Audio {
    /// <summary>
    /// 音视频文件中的流信息
    /// </summary>
    public class MediaStreamInfo {
        /// <summary>
        /// Value from the library's stream index array, not the stream's position in the list.
        /// </summary>
        public int StreamIndex = 0;

        /// <summary>
        /// Media type code from the library, copied without translation.
        /// </summary>
        public int StreamKind = 0;

        /// <summary>
        /// Subtype code from the library, copied without translation.
        /// </summary>
        public int CodecId = 0;

        /// <summary>
        /// Stream name read from the library's ANSI name block.
        /// </summary>
        public string CodecName = null;

        public double Duration = 0.0;

        public double FrameRate = 0.0;

        public int Width = 0;

        public int Height = 0;

        /// <summary>
        /// 64-bit value copied from the array the native call names pnBitCount.
        /// </summary>
        public UInt64 BitRate = 0;

        public int ChannelCount = 0;

        public int SampleRate = 0;
    }

    /// <summary>
    /// 视频文件类
    /// </summary>
    class MediaInfo {
        ///<summary>字符buffer大小</summary>
        private const int MAX_BUFFER_SIZE = 512;

        /// <summary>
        /// All imports here are StdCall with Unicode strings. GetStreamCount, GetDuration and
        /// GetStreamInfo take a file name without a length and rely on the NUL terminator added by
        /// marshaling.
        /// </summary>
        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int RegisterGT(string szAppID, int nAppIDLen, string szAppKeyEx, int nAppKeyExLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetStreamCount(string szVideoFileName, ref int nVideoCount, ref int nAudioCount, ref int nSubtitleCount);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern double GetDuration(string szVideoFileName);

        /// <summary>
        /// Every array must hold at least nStreamCount elements, since the library writes one entry
        /// per stream into each. paszStreamName is a raw block that GetStreamInfos reads as
        /// consecutive 512-byte ANSI slots.
        /// </summary>
        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetStreamInfo(string szMediaFile, int nStreamCount, [In, Out] int[] pnStreamIndex, [In, Out] int[] pnMediaType, [In, Out] int[] pnSubtype, IntPtr paszStreamName, [In, Out] double[] pfdStartTime, [In, Out] double[] pfdDuration, [In, Out] int[] pnSampleRate, [In, Out] int[] pnChannels, [In, Out] UInt64[] pnBitCount, [In, Out] int[] pnWidth, [In, Out] int[] pnHeight);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern double GetVideoFileDuration(string szVideoFileName, int nFileNameLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetVideoSize(string szVideoFileName, int nFileNameLen, ref int nWidth, ref int nHeight);

        /// <summary>
        /// Imported under the spelling IsMultimdiaFile and wrapped by IsMultimediaFile below.
        /// </summary>
        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsMultimdiaFile(string szFile, int nFilLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsVideoFile(string szFile, int nFilLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsAudioFile(string szFile, int nFilLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsSupportDecodeMultimediaFile(string szFile, int nFilLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsSupportDecodeVideoFile(string szFile, int nFilLen);

        [DllImport("GTVideoInfoDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern bool IsSupportDecodeAudioFile(string szFile, int nFilLen);

        /// <summary>
        /// Registers and then returns the native status. The three counts come back through the ref
        /// arguments.
        /// </summary>
        public static int GetStreamCount2(string szVideoFileName, ref int nVideoCount, ref int nAudioCount, ref int nSubtitleCount) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetStreamCount(szVideoFileName, ref nVideoCount, ref nAudioCount, ref nSubtitleCount);
        }

        /// <summary>
        /// Passes only the file name, whereas GetVideoFileDuration also passes its length.
        /// </summary>
        public static double GetDuration2(string szVideoFileName) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);
            return GetDuration(szVideoFileName);
        }

        /// <summary>
        /// Registration runs here and again inside GetStreamCount2. The list is cleared first, so
        /// on any failure the caller gets an empty list along with the non-zero status.
        /// </summary>
        public static int GetStreamInfos(string szMediaFile, List<MediaStreamInfo> m_StreamInfoArray) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);
            int nVideoCount = 0;
            int nAudioCount = 0;
            int nSubtitleCount = 0;
            int nCount = 0;

            m_StreamInfoArray.Clear();
            int nResult = 0;
            nResult = GetStreamCount2(szMediaFile, ref nVideoCount, ref nAudioCount, ref nSubtitleCount);
            if (nResult != 0) {
                return nResult;
            }
            // Total slots across all kinds. For example, 1 video, 2 audio and 0 subtitle streams
            // give nCount 3.
            nCount = nVideoCount + nAudioCount + nSubtitleCount;
            int[] pnStreamIndex = new int[nCount];
            int[] pnMediaType = new int[nCount];
            int[] pnSubtype = new int[nCount];

            // One 512-byte name slot per stream. With nCount 3 this is 1536 bytes, and the names
            // start at offsets 0, 512 and 1024.
            IntPtr paszStreamName = Marshal.AllocHGlobal(MAX_BUFFER_SIZE * nCount);

            double[] pfdStartTime = new double[nCount];

            double[] pfdDuration = new double[nCount];

            int[] pnSampleRate = new int[nCount];
            int[] pnChannels = new int[nCount];
            UInt64[] pnBitCount = new UInt64[nCount];
            int[] pnWidth = new int[nCount];
            int[] pnHeight = new int[nCount];

            // All arrays share index i, so entry i of each array describes the same stream.
            nResult = GetStreamInfo(szMediaFile, nCount, pnStreamIndex, pnMediaType, pnSubtype, paszStreamName, pfdStartTime, pfdDuration, pnSampleRate, pnChannels, pnBitCount, pnWidth, pnHeight);
            if (nResult == 0) {
                // Start of the first name slot, kept as a 64-bit integer so it can be advanced by
                // plain addition.
                long nPtr = paszStreamName.ToInt64();
                for (int i = 0; i < nCount; i++) {
                    MediaStreamInfo it = new MediaStreamInfo();
                    it.StreamIndex = pnStreamIndex[i];
                    it.StreamKind = pnMediaType[i];
                    it.CodecId = pnSubtype[i];
                    // 流中的名称
                    string szStreamName = Marshal.PtrToStringAnsi(new IntPtr(nPtr));
                    it.CodecName = szStreamName;

                    // The library reports no frame rate, so FrameRate keeps its default.
                    it.Duration = pfdDuration[i];

                    it.Width = pnWidth[i];
                    it.Height = pnHeight[i];
                    it.BitRate = pnBitCount[i];
                    it.ChannelCount = pnChannels[i];
                    it.SampleRate = pnSampleRate[i];

                    m_StreamInfoArray.Add(it);

                    // Moves to the next slot, in step with i.
                    nPtr = nPtr + MAX_BUFFER_SIZE;
                }
            }
            // Freed on both the success and failure paths. The names already added to the list are
            // managed copies and do not point into this block.
            Marshal.FreeHGlobal(paszStreamName);
            return nResult;
        }

        /// <summary>
        /// Shares its name with the two-argument import. The call below passes a length, so
        /// overload resolution picks the import, not this method.
        /// </summary>
        public static double GetVideoFileDuration(string szVideoFileName) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetVideoFileDuration(szVideoFileName, szVideoFileName.Length);
        }

        /// <summary>
        /// Here the caller supplies nFileNameLen, rather than the wrapper taking it from the
        /// string.
        /// </summary>
        public static int GetVideoSize2(string szVideoFileName, int nFileNameLen, ref int nWidth, ref int nHeight) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetVideoSize(szVideoFileName, nFileNameLen, ref nWidth, ref nHeight);
        }

        /// <summary>
        /// These check wrappers likewise take the length from the caller and return the native bool
        /// as is.
        /// </summary>
        public static bool IsMultimediaFile(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsMultimdiaFile(szFile, nFilLen);
        }

        public static bool IsVideoFile2(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsVideoFile(szFile, nFilLen);
        }

        public static bool IsAudioFile2(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsAudioFile(szFile, nFilLen);
        }

        public static bool IsSupportDecodeMultimediaFile2(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsSupportDecodeMultimediaFile(szFile, nFilLen);
        }

        public static bool IsSupportDecodeVideoFile2(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsSupportDecodeVideoFile(szFile, nFilLen);
        }

        public static bool IsSupportDecodeAudioFile2(string szFile, int nFilLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString55();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return IsSupportDecodeAudioFile(szFile, nFilLen);
        }

    }
}
