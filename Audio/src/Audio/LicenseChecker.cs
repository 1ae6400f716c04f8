/*
 * Decides whether a device's friendly name and ID pair matches one of three license kinds. Each
 * private check RSA-decodes the device ID with the no-padding routine and a key string from
 * App.StringTable, one key per kind. A check succeeds when the decoded text equals the friendly
 * name. TryGetLicenseType first rejects null and sentinel inputs. It then tries the video key and
 * the two audio keys, reporting the first match as an AudioSettings device type.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Audio {
    class LicenseChecker {
        /// <summary>
        /// Returns 100 on a match and -1 otherwise, and the caller compares with 100. A friendly
        /// name equal to the GetString62 value, which RsaCipher also returns on failure, never
        /// counts as a match.
        /// </summary>
        private static int CheckVideoDevice(string szInputDevFriendlyName, string szInputDevID) {
            string _ = App.StringTable.GetString61();
            StringBuilder aszFriendlyName = new StringBuilder(512);
            aszFriendlyName.Clear();
            // Decoded text goes into a 512-char buffer, and 512 is passed as its size. A non-zero
            // status means decoding failed, and the check returns -1.
            if (RsaCipher.DecodeNoPadding(_, _.Length, szInputDevID, szInputDevID.Length, aszFriendlyName, 512) == 0) {
                string szDecodeFriendlyName = aszFriendlyName.ToString();
                if (szInputDevFriendlyName == szDecodeFriendlyName && szInputDevFriendlyName != App.StringTable.GetString62()) {
                    return 100;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same steps as CheckVideoDevice, with the key from GetString63.
        /// </summary>
        private static int CheckAudio1Device(string szInputDevFriendlyName, string szInputDevID) {
            string _ = App.StringTable.GetString63();
            StringBuilder aszFriendlyName = new StringBuilder(512);
            aszFriendlyName.Clear();
            if (RsaCipher.DecodeNoPadding(_, _.Length, szInputDevID, szInputDevID.Length, aszFriendlyName, 512) == 0) {
                string szDecodeFriendlyName = aszFriendlyName.ToString();
                if (szInputDevFriendlyName == szDecodeFriendlyName && szInputDevFriendlyName != App.StringTable.GetString62()) {
                    return 100;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same steps again, with the key from GetString64.
        /// </summary>
        private static int CheckAudio2Device(string szInputDevFriendlyName, string szInputDevID) {
            string _ = App.StringTable.GetString64();
            StringBuilder aszFriendlyName = new StringBuilder(512);
            aszFriendlyName.Clear();
            if (RsaCipher.DecodeNoPadding(_, _.Length, szInputDevID, szInputDevID.Length, aszFriendlyName, 512) == 0) {
                string szDecodeFriendlyName = aszFriendlyName.ToString();
                if (szInputDevFriendlyName == szDecodeFriendlyName && szInputDevFriendlyName != App.StringTable.GetString62()) {
                    return 100;
                }
            }
            return -1;
        }

        /// <summary>
        /// On false, nDevType stays -1. The checks run in the order video, audio 1, audio 2, so a
        /// pair matching more than one key gets the first type in that order.
        /// </summary>
        public static bool TryGetLicenseType(string szDevFriendlyName, string szDevID, out int nDevType) {
            nDevType = -1;
            if (szDevFriendlyName == null) {
                return false;
            }

            if (szDevID == null) {
                return false;
            }

            // Rejects the GetString62 value in either field, and the GetString65 value as a
            // friendly name, before any decoding is tried.
            if (szDevFriendlyName.CompareTo(App.StringTable.GetString62()) == 0) {
                return false;
            }

            if (szDevID.CompareTo(App.StringTable.GetString62()) == 0) {
                return false;
            }

            if (szDevFriendlyName.CompareTo(App.StringTable.GetString65()) == 0) {
                return false;
            }

            if (CheckVideoDevice(szDevFriendlyName, szDevID) == 100) {
                nDevType = AudioSettings.MT_CAPTURE_VIDIO_DEVICE;
                return true;
            }
            // 音频采集设备
            if (CheckAudio1Device(szDevFriendlyName, szDevID) == 100) {
                nDevType = AudioSettings.MT_CAPTURE_AUDIO1_DEVICE;
                return true;
            }
            // 音频采集设备
            if (CheckAudio2Device(szDevFriendlyName, szDevID) == 100) {
                nDevType = AudioSettings.MT_CAPTURE_AUDIO2_DEVICE;
                return true;
            }
            return false;
        }

        public static int GetDefaultStatus() {
            return 0;
        }
    }
}
