/*
 * Wraps the native GTAudioMixer3Dll_x64 library to list audio capture and playback endpoints and
 * to receive device-change notifications. One process-wide instance, made by Instance(), owns two
 * native converter handles: one for the WaveIn functions and one for the WaveOut functions. The
 * constructor creates both handles and registers with the library, and the finalizer frees both.
 * Callers pass a type code to count endpoints and then query each index in turn. The list helpers
 * run this loop and keep only entries whose native query returned 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Audio {
    /*
     * 音量混合器
     */

    /// <summary>
    /// 声音混合器
    /// </summary>
    class AudioMixer {
        /// <summary>
        /// Every import here is StdCall with Unicode strings. The StringBuilder arguments are
        /// output buffers the library writes into, so their capacity must cover the length passed
        /// alongside them.
        /// </summary>
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int RegisterGT(string szAppID, int nAppIDLen, string szAppKeyEx, int nAppKeyExLen);

        // 创建转换实例
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr WaveIn_NewConverterInstance();

        // 释放转换实例
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveIn_FreeConverterInstance(IntPtr nConverterInstance);

        /// 音频设备发生变化回报函数
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void InputDeviceChangedCallback(int nDevIndex, IntPtr lpszDevID);

        /// <summary>
        /// The delegate passed here is marshaled to a native function pointer. This class stores no
        /// reference to it, so the caller must keep the delegate alive for as long as the library
        /// may call it.
        /// </summary>
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveIn_SetDeviceChangedCallback(IntPtr nConverterInstance, InputDeviceChangedCallback aNotifyCallBack);

        // 获取声音输入设备数量
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveIn_GetEndPointCount(IntPtr nConverterInstance, int nDevType);

        // 获取声音输入设备ID
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveIn_GetEndPointValue(IntPtr nConverterInstance, int nDevType, int nDevIndex, StringBuilder lpszDevID, int nDevIDLen, StringBuilder lpszDevName, int nDevNameLen, out int nDevVol, out bool bEnable);

        // 创建转换实例
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr WaveOut_NewConverterInstance();

        // 释放转换实例
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveOut_FreeConverterInstance(IntPtr nConverterInstance);

        /// 音频设备发生变化回报函数
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void OutputDeviceChangedCallback(int nDevIndex, IntPtr lpszDevID);
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveOut_SetDeviceChangedCallback(IntPtr nConverterInstance, OutputDeviceChangedCallback aNotifyCallBack);


        // 获取声音输出设备数量
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveOut_GetEndPointCount(IntPtr nConverterInstance, int nDevType);

        // 获取声音输出设备ID
        [DllImport("GTAudioMixer3Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int WaveOut_GetEndPointValue(IntPtr nConverterInstance, int nDevType, int nDevIndex, StringBuilder lpszDevID, int nDevIDLen, StringBuilder lpszDevName, int nDevNameLen, out int nDevVol, out bool bEnable);

        /// <summary>
        /// Mode codes. PrintEndPointSummary passes ModeInput and ModeOutput as the nType argument
        /// of the endpoint count calls.
        /// </summary>
        public const int ModeNone = 0;

        public const int ModeInput = 1;

        public const int ModeOutput = 2;

        public const int DeviceRoleConsole = 1;

        public const int DeviceRoleMultimedia = 2;

        public const int DeviceRoleCommunications = 3;

        public const int DeviceRoleDefault = 4;

        public const int DeviceRoleCount = 5;

        public const int DeviceStateActive = 1;

        public const int DeviceStateDisabled = 2;

        public const int DeviceStateNotPresent = 3;

        public const int DeviceStateUnplugged = 4;

        public const int DeviceStateAll = 5;

        /// <summary>
        /// Handle from WaveIn_NewConverterInstance, passed to every WaveIn_* call. It is set once
        /// in the constructor and freed in the finalizer.
        /// </summary>
        private IntPtr m_Converter_Input = IntPtr.Zero;

        /// <summary>
        /// Matching handle for the WaveOut_* calls, with the same lifetime.
        /// </summary>
        private IntPtr m_Converter_Output = IntPtr.Zero;

        /// <summary>
        /// Private, so instances come only from Instance(). Both converters are created before
        /// RegisterGT runs. The key here comes from GetString56, while the app ID is the same
        /// GetString54 value the other wrappers use.
        /// </summary>
        private AudioMixer() {
            m_Converter_Input = WaveIn_NewConverterInstance();
            m_Converter_Output = WaveOut_NewConverterInstance();

            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString56();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);
        }

        /// <summary>
        /// Runs on the finalizer thread once the singleton is collected. The static m_Instance
        /// reference keeps the singleton alive, so this happens no earlier than shutdown. Both
        /// native handles are freed here, so nothing may use them afterwards.
        /// </summary>
        ~AudioMixer() {
            WaveIn_FreeConverterInstance(m_Converter_Input);
            WaveOut_FreeConverterInstance(m_Converter_Output);
        }

        /// <summary>
        /// Lazily created singleton. m_lockHelper guards only creation, not later calls on the
        /// instance.
        /// </summary>
        private static AudioMixer m_Instance = null;
        private static object m_lockHelper = new object();
        public static AudioMixer Instance() {
            // Double-checked locking. The outer test skips the lock once the instance exists. The
            // inner test stops two threads that both saw null from each building a mixer and
            // registering twice.
            if (m_Instance == null) {
                lock (m_lockHelper) {
                    if (m_Instance == null) {
                        m_Instance = new AudioMixer();
                    }
                }
            }
            return m_Instance;
        }

        // 注册录音设备通知回调
        public int SetInputDeviceCallback(InputDeviceChangedCallback aCallBack) {
            // Attaches the callback to the input converter handle and returns the native result
            // unchanged.
            return WaveIn_SetDeviceChangedCallback(m_Converter_Input, aCallBack);
        }

        // 获取录音设备数量
        public int GetInputEndPointCount(int nType) {
            return WaveIn_GetEndPointCount(m_Converter_Input, nType);
        }
        // 获取录音设备信息
        public int GetInputEndPoint(int nType, int nAudioDeviceIndex, out string SzAudioDevID, out string SzAudioDeviceName) {
            // 256 is both the StringBuilder capacity and the length the library is told, so the ID
            // and the name are each limited to 256 chars.
            int nMaxStringLen = 256;
            StringBuilder wszAudioDevID = new StringBuilder(nMaxStringLen);
            StringBuilder wszAudioDeviceName = new StringBuilder(nMaxStringLen);
            int nVolume = 0;
            bool bEnable = false;
            // Volume and enabled flag come back through out parameters, but this method returns
            // only the ID, the name and the native status code.
            int nResult = WaveIn_GetEndPointValue(m_Converter_Input, nType, nAudioDeviceIndex, wszAudioDevID, nMaxStringLen, wszAudioDeviceName, nMaxStringLen, out nVolume, out bEnable);
            // ID and name are copied out even when nResult is non-zero, so on failure they hold
            // whatever the buffers contain.
            SzAudioDevID = wszAudioDevID.ToString();
            SzAudioDeviceName = wszAudioDeviceName.ToString();
            return nResult;
        }

        // 获取录音设备信息
        public List<KeyValuePair<string, string>> GetInputEndPoints(int nType) {
            // Builds (ID, name) pairs. When the count is 0 or negative, the loop never runs and
            // the list is empty.
            List<KeyValuePair<string, string>> endPoints = new List<KeyValuePair<string, string>>();
            int count = GetInputEndPointCount(nType);
            for (int i = 0; i < count; i++) {
                string id, name;
                // An index whose query returns non-zero is skipped, so list positions need not
                // match device indexes. For example, with count 3 and index 1 failing, the list
                // holds devices 0 and 2 at positions 0 and 1.
                if (GetInputEndPoint(nType, i, out id, out name) == 0) {
                    if (id != null && name != null) {
                        KeyValuePair<string, string> it = new KeyValuePair<string, string>(id, name);
                        endPoints.Add(it);
                    }
                }
            }
            return endPoints;
        }

        /// <summary>
        /// Same as SetInputDeviceCallback but on the output converter, and the same
        /// delegate-lifetime rule applies.
        /// </summary>
        public int SetOutputDeviceCallback(OutputDeviceChangedCallback aCallBack) {
            return WaveOut_SetDeviceChangedCallback(m_Converter_Output, aCallBack);
        }

        // 获取输出端设备数量
        public int GetOutputEndPointCount(int nType) {
            return WaveOut_GetEndPointCount(m_Converter_Output, nType);
        }
        // 获取输出端设备信息
        public int GetOutputEndPoint(int nType, int nAudioDeviceIndex, out string SzAudioDevID, out string SzAudioDeviceName) {
            int nMaxStringLen = 256;
            StringBuilder wszAudioDevID = new StringBuilder(nMaxStringLen);
            StringBuilder wszAudioDeviceName = new StringBuilder(nMaxStringLen);
            int nVolume = 0;
            bool bEnable = false;
            int nResult = WaveOut_GetEndPointValue(m_Converter_Output, nType, nAudioDeviceIndex, wszAudioDevID, nMaxStringLen, wszAudioDeviceName, nMaxStringLen, out nVolume, out bEnable);
            SzAudioDevID = wszAudioDevID.ToString();
            SzAudioDeviceName = wszAudioDeviceName.ToString();
            return nResult;
        }

        /// <summary>
        /// Mirror of GetInputEndPoints for playback endpoints, with the same skip-on-failure rule.
        /// </summary>
        public List<KeyValuePair<string, string>> GetOutputEndPoints(int nType) {
            List<KeyValuePair<string, string>> endPoints = new List<KeyValuePair<string, string>>();
            int count = GetOutputEndPointCount(nType);
            for (int i = 0; i < count; i++) {
                string id, name;
                if (GetOutputEndPoint(nType, i, out id, out name) == 0) {
                    if (id != null && name != null) {
                        KeyValuePair<string, string> it = new KeyValuePair<string, string>(id, name);
                        endPoints.Add(it);
                    }
                }
            }
            return endPoints;
        }

        /// <summary>
        /// Writes the input and output endpoint counts to the console. Each uses a format string
        /// from App.StringTable with the count as its single argument. The first call creates the
        /// singleton if it does not exist yet.
        /// </summary>
        public static void PrintEndPointSummary() {
            int nCount = AudioMixer.Instance().GetInputEndPointCount(AudioMixer.ModeInput);
            Console.WriteLine(App.StringTable.GetString57(), nCount);

            // Reuses nCount after the input line has been written.
            nCount = AudioMixer.Instance().GetOutputEndPointCount(AudioMixer.ModeOutput);
            Console.WriteLine(App.StringTable.GetString58(), nCount);
        }
    }
}
