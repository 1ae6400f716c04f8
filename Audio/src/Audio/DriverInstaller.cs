/*
 * Installs, removes and counts device drivers by hardware ID through the native GTDevCon2Dll_x64
 * library. Each public static method registers with an ID from App.StringTable and the key from
 * GetString59. It then passes its strings with their UTF-16 lengths to one native call and returns
 * that call's int unchanged.
 */
using System.Runtime.InteropServices;
namespace Audio {
    /// <summary>
    /// DevCon Driver Install Tool interface
    /// </summary>
    public class DriverInstaller {
        /// <summary>
        /// All imports are StdCall with Unicode strings, matching the char counts taken from
        /// .Length.
        /// </summary>
        [DllImport("GTDevCon2Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int RegisterGT(string szAppID, int nAppIDLen, string szAppKeyEx, int nAppKeyExLen);

        [DllImport("GTDevCon2Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GTGetInstalledDeviceCount(string szHardWareID, int nHardWareIDLen);

        [DllImport("GTDevCon2Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GTInstallDriver(string szHardWareID, int nHardWareIDLen, string szInfFile, int nInfFileLen);

        [DllImport("GTDevCon2Dll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GTRemoveDriver(string szHardWareID, int nHardWareIDLen);

        /// <summary>
        /// Action codes exposed as public constants. None of the methods in this class takes one as
        /// an argument.
        /// </summary>
        public const int ActionNone = 0;
        public const int ActionInstall = 1;
        public const int ActionRemove = 2;
        public const int ActionUpdate = 3;

        /// <summary>
        /// A null hardware ID throws at lpszHardWareID.Length after registration has already run.
        /// </summary>
        public static int GetInstalledDeviceCount(string lpszHardWareID) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString59();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GTGetInstalledDeviceCount(lpszHardWareID, lpszHardWareID.Length);
        }

        /// <summary>
        /// The hardware ID and the INF file path must both be non-null, because both lengths are
        /// read here. The status code is returned as the library gives it.
        /// </summary>
        public static int InstallDriver(string lpszHardWareID, string lpszInfFile) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString59();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);
            return GTInstallDriver(lpszHardWareID, lpszHardWareID.Length, lpszInfFile, lpszInfFile.Length);
        }

        /// <summary>
        /// Removes by hardware ID alone. As with the other calls, the meaning of the returned code
        /// comes from the library.
        /// </summary>
        public static int RemoveDriver(string lpszHardWareID) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString59();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GTRemoveDriver(lpszHardWareID, lpszHardWareID.Length);
        }
    }
}
