/*
 * Lists camera devices through the native GTMediaFoundationHelperDll_x64 library. CameraEnumerator
 * registers with an ID and key from App.StringTable and asks for the device count. It then hands
 * the library one unmanaged UTF-16 buffer per device to fill with a device ID, and asks for each
 * ID's friendly name. CameraDevice holds one resulting ID and name pair.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
namespace Audio {
    /// <summary>
    /// 多媒体设备
    /// </summary>
    class CameraDevice {
        /// <summary>
        /// Device ID string as written by GetCameraDevices.
        /// </summary>
        public string SymbolicLink;
        /// <summary>
        /// Name returned by GetCameraDeviceFriendlyName for that ID.
        /// </summary>
        public string FriendlyName;
    }


    /// <summary>
    /// 音频视频捕捉设备管理
    /// </summary>
    class CameraEnumerator {
        [DllImport("GTMediaFoundationHelperDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int RegisterGT(string szAppID, int nAppIDLen, string szAppKeyEx, int nAppKeyExLen);

        // 获取摄像头设备数量
        [DllImport("GTMediaFoundationHelperDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetCameraDeviceCount();

        // 获取摄像头设备列表
        [DllImport("GTMediaFoundationHelperDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetCameraDevices([In, Out] IntPtr[] reallist, int nArraySize);


        // 获取摄像头设备信息
        [DllImport("GTMediaFoundationHelperDll_x64.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        static extern int GetCameraDeviceFriendlyName(string szDevID, int nDevIDLen, StringBuilder szDevFriendlyName, int nDevFriendlyNameLen);



        // 设备ID长度
        public const int MaxNameLength = 260;

        /// <summary>
        /// Each public wrapper registers before its native call and ignores the registration
        /// result.
        /// </summary>
        public static int GetCameraCount() {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString60();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetCameraDeviceCount();
        }

        public static int FillDeviceHandles(IntPtr[] reallist, int nArraySize) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString60();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetCameraDevices(reallist, nArraySize);
        }

        public static int GetFriendlyName(string szDevID, int nDevIDLen, [Out] StringBuilder szDevFriendlyName, int nDevFriendlyNameLen) {
            string appId = App.StringTable.GetString54();
            string appKey = App.StringTable.GetString60();
            RegisterGT(appId, appId.Length, appKey, appKey.Length);

            return GetCameraDeviceFriendlyName(szDevID, nDevIDLen, szDevFriendlyName, nDevFriendlyNameLen);
        }
        /// <summary>
        /// Reads the device list with the raw import, relying on the registration GetCameraCount
        /// has just done. Returns an empty list when the list call does not return a positive
        /// value. Devices whose name lookup fails are left out.
        /// </summary>
        public static List<CameraDevice> ListCameras() {
            List<CameraDevice> cameras = new List<CameraDevice>();
            // 获得摄像头列表的个数
            int nCount = GetCameraCount();
            // Each slot is a string of MaxNameLength NUL characters. StringToHGlobalUni below
            // therefore allocates 260 chars plus a terminator, 522 bytes, for the library to write
            // an ID into.
            string[] wszCurr = new string[nCount];
            for (int i = 0; i < nCount; i++) {
                wszCurr[i] = new string('\0', MaxNameLength);
            }
            // These unmanaged buffers must be released with FreeHGlobal, which the loop near the
            // end does for every slot.
            IntPtr[] reallist = new IntPtr[nCount];
            for (int i = 0; i < nCount; i++) {
                reallist[i] = Marshal.StringToHGlobalUni(wszCurr[i]);
            }

            // 获取摄像头设备列表
            if (GetCameraDevices(reallist, nCount) > 0) {
                // Every slot up to nCount is read. PtrToStringUni stops at the first NUL, so a
                // slot the library did not fill gives an empty ID.
                foreach (IntPtr i in reallist) {
                    string szID = Marshal.PtrToStringUni(i);
                    if (szID != null) {
                        StringBuilder wszFriendlyName = new StringBuilder(MaxNameLength);
                        // GetFriendlyName registers again before asking. Only a return of 0 adds
                        // the camera.
                        if (GetFriendlyName(szID, szID.Length, wszFriendlyName, MaxNameLength) == 0) {
                            CameraDevice it = new CameraDevice();
                            it.FriendlyName = wszFriendlyName.ToString();
                            it.SymbolicLink = szID;
                            cameras.Add(it);
                        }
                    }
                }
            }

            // Runs whether or not the list call succeeded, so every buffer allocated above is
            // freed.
            for (int i = 0; i < nCount; i++) {
                Marshal.FreeHGlobal(reallist[i]);
            }

            return cameras;
        }
    }
}
