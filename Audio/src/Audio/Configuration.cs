/*
 * Holds the application's settings as a lazily created singleton built on GTAppConfiguration, plus
 * a second singleton, ProfileStore, whose title comes from it. Most members turn small integer
 * indices from the stored configuration into concrete values such as sample rates, channel counts,
 * bitrates, quality names and mode codes, and each falls back to a fixed default on an index
 * outside its table. Instance methods read configuration through GetInstance() rather than this,
 * so any instance reports the singleton's state. Device lookups first ask DriverInstaller whether
 * a named driver is installed, then scan audio endpoints or cameras for a name containing a filter
 * string.
 */
using System;
using System.Windows.Forms;
using LorsaTec.CommonCode.CSharp;

namespace Audio
{
    public enum ToggleState
    {
        Off, On
    };

    public enum QualityLevel
    {
        /// <summary>
        /// Ultra is given Default's value, 0, so the two names compare equal and a stored 0 matches
        /// either of them.
        /// </summary>
        Default, Low, Medium, High, Ultra = Default
    }

    internal partial class AudioSettings : GTAppConfiguration
    {
        /// <summary>
        /// Hides the base GetInstance with new. The outer null check skips the lock once the
        /// instance exists, and the inner check stops two threads that both passed the first check
        /// from each building an instance.
        /// </summary>
        public static new AudioSettings GetInstance()
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new AudioSettings();
                    }
                }
            }

            return instance;
        }

        public override int GetDefaultBufferSize()
        {
            return GTAppUtility.GetDefaultBufferSize();
        }

        /// <summary>
        /// A null configured title falls back to table string 62, but an empty string is returned
        /// as is.
        /// </summary>
        public override string GetTitle()
        {
            string value = GetInstance().GetConfiguredTitle();
            if (value == null)
            {
                return App.StringTable.GetString62();
            }

            return value;
        }

        public override string GetDescription()
        {
            string value = GetInstance().GetConfiguredDescription();
            if (value == null)
            {
                return App.StringTable.GetString62();
            }

            return value;
        }

        /// <summary>
        /// Static fields are initialised before this body runs, so their table strings are already
        /// loaded when the first instance is built.
        /// </summary>
        public AudioSettings()
        {
            Text113 = App.StringTable.GetString113();
            Text114 = App.StringTable.GetString114();
            // The trial counts from the first start: this keeps its time in the settings.
            GetTrialSecondsLeft();
        }

        public static bool EnabledValue = false;
        public static string AudioDeviceNameFilter = App.StringTable.GetString115();
        public static string CameraNameFilter = App.StringTable.GetString116();
        public static string AudioDriverName = App.StringTable.GetString117();
        public static string CameraDriverName = App.StringTable.GetString118();
        public static int DefaultWidth = 1280;
        public static int DefaultHeight = 720;
        public static int DefaultLength = 5120;
        public static string Text119 = App.StringTable.GetString119();
        public static string Text120 = App.StringTable.GetString120();
        public static string Text121 = App.StringTable.GetString121();
        public static string Text121Alt = App.StringTable.GetString121();
        public string Text113;
        public string Text114;
        public static uint DefaultIndex = 7;
        public static uint MaxIndex = 15;

        public static int ModeIndexNone = 0;
        public static int ModeIndexFirst = 1;
        public static int ModeIndexSecond = 2;
        public static int ModeIndexThird = 3;

        public static int ModeCodeFirst = 65;
        public static int ModeCodeSecond = 66;
        public static int ModeCodeThird = 67;

        public static string Text122 = App.StringTable.GetString122();
        public static string Text123 = App.StringTable.GetString123();
        public static string Text124 = App.StringTable.GetString124();
        public static string Text125 = App.StringTable.GetString125();
        public static string Text126 = App.StringTable.GetString126();
        public static string Text127 = App.StringTable.GetString127();
        public static string Text128 = App.StringTable.GetString128();
        public static string Text129 = App.StringTable.GetString129();
        public static string Text130 = App.StringTable.GetString130();
        public static string Text131 = App.StringTable.GetString131();
        public static string Text132 = App.StringTable.GetString132();
        public static string Text133 = App.StringTable.GetString133();
        public static string Text134 = App.StringTable.GetString134();

        public static string Text135 = App.StringTable.GetString135();

        public static int InvalidValue = -999999;
        public static int SelectionFirst = 1;
        public static int SelectionSecond = 2;

        public bool IsEnabled()
        {
            return EnabledValue;
        }
        
        public string GetResourceString(string key)
        {
            // A new ResourceManager is built on every call, using the assembly that holds FormMain
            // and a base name taken from table string 89. A key that is not found makes GetString
            // return null, and string 62 is returned instead.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(App.StringTable.GetString89(), typeof(VirtualCameraApplication.FormMain).Assembly);
            return rm.GetString(key) ?? App.StringTable.GetString62();
        }

        public string GetCaption()
        {
            return GetLocalizedText(App.StringTable.GetString47());
        }

        public string BuildOutputPath()
        {
            return GetInstance().GetApplicationName() + App.StringTable.GetString93();
        }

        public string BuildAltOutputPath()
        {
            return GetInstance().GetApplicationName() + App.StringTable.GetString94();
        }

        /// <summary>
        /// Returns false only for an exact, case-sensitive match with one of six table strings (96
        /// to 101). Any other value counts as custom.
        /// </summary>
        public bool IsCustomValue(string value)
        {
            if (value == App.StringTable.GetString96()) { return false; }
            if (value == App.StringTable.GetString97()) { return false; }
            if (value == App.StringTable.GetString98()) { return false; }
            if (value == App.StringTable.GetString99()) { return false; }            
            if (value == App.StringTable.GetString100()) { return false; }
            if (value == App.StringTable.GetString101()) { return false; }
            return true;
        }

        /// <summary>
        /// Any index other than 1, 2 or 3 maps to ModeCodeFirst, so the mapping is not symmetric
        /// with MapCodeToIndex. For example, index 0 gives 65, and 65 maps back to index 1.
        /// </summary>
        public int MapIndexToCode(int as1)
        {
            int default_value = ModeCodeFirst;
            if (as1 == ModeIndexFirst)
            {
                default_value = ModeCodeFirst;
            }
            else if (as1 == ModeIndexSecond)
            {
                default_value = ModeCodeSecond;
            }
            else if (as1 == ModeIndexThird)
            {
                default_value = ModeCodeThird;
            }
            return default_value;
        }

        /// <summary>
        /// An unknown code yields ModeIndexNone (0) rather than a default mode.
        /// </summary>
        public int MapCodeToIndex(int as1)
        {
            if (as1 == ModeCodeFirst)
            {
                return ModeIndexFirst;
            }
            else if (as1 == ModeCodeSecond)
            {
                return ModeIndexSecond;
            }
            else if (as1 == ModeCodeThird)
            {
                return ModeIndexThird;
            }

            return ModeIndexNone;
        }

        /// <summary>
        /// License-file mode takes precedence over the stored mode. In that mode, a license that
        /// cannot be read gives ModeIndexNone even if a stored mode code exists.
        /// </summary>
        public int GetCurrentMode()
        {
            if (GetInstance().IsLicenseFileMode() == true)
            {
                string license_directory = GetInstance().GetLicenseDirectory();
                string license_filename = GetInstance().GetLicenseFileName();
                int value = ModeIndexNone;
                if(LicenseChecker.TryGetLicenseType(license_directory, license_filename, out value))
                {
                    return value;
                }

                return ModeIndexNone;
            }
            else if (GetInstance().IsStoredModeEnabled() == true)
            {
                int mode_code = GetInstance().GetStoredModeCode();
                return GetInstance().MapCodeToIndex(mode_code);
            }

            return ModeIndexNone;
        }

        public void ShowMessage(string message)
        {
            string title = GetInstance().GetCaption();
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Static, so the crop height is shared by every caller rather than held per instance.
        /// </summary>
        public static int CropHeight = 0;

        /// <summary>
        /// Registry.GetValue returns null both when the key is missing and when the value is
        /// missing, since the default passed here is null. Either case counts as not registered.
        /// </summary>
        public bool IsRegistered()
        {
            if (Microsoft.Win32.Registry.GetValue(App.StringTable.GetString102(), App.StringTable.GetString103(), null) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any nonzero value enables and only 0 disables. The return value is always 0.
        /// </summary>
        public int SetEnabledFlag(int value)
        {
            if (value == 0)
            {
                GetInstance().SetEnabled(false);
            }
            else
            {
                GetInstance().SetEnabled(true);
            }
            
            return 0;
        }

        /// <summary>
        /// A configured folder equal to table string 62 is replaced by the default folder. A
        /// trailing separator (string 106) is appended only when the path does not already end in a
        /// backslash, so callers can concatenate a file name directly.
        /// </summary>
        public string GetOutputFolder()
        {
            string directory = GetInstance().GetConfiguredFolder();
            if (directory.CompareTo(App.StringTable.GetString62()) == 0)
            {
                directory = GetInstance().GetDefaultFolder();
            }

            if (directory[directory.Length - 1] != '\\')
            {
                directory += App.StringTable.GetString106();
            }
            return directory;
        }

        /// <summary>
        /// The date text and the quality name are joined with no separator. The quality comes from
        /// the stored quality index, so the suffix changes when that setting changes.
        /// </summary>
        public string FormatTimestamp(DateTime time)
        {
            string date = time.ToString(App.StringTable.GetString107());
            int quality_index = GetInstance().GetQualityIndex();
            string quality_name = GetInstance().GetQualityName(quality_index);

            return date + quality_name;
        }

        public string FormatDate(DateTime time)
        {
            string date = time.ToString(App.StringTable.GetString107());            
            return date;
        }

        /// <summary>
        /// Indices 0 to 4 each pick a table string. Anything else, negative included, gives string
        /// 108, the same as index 0.
        /// </summary>
        public string GetQualityName(int index)
        {
            string quality_name = App.StringTable.GetString108();

            switch(index)
            {
                case 0: quality_name = App.StringTable.GetString108(); break;
                case 1: quality_name = App.StringTable.GetString109(); break;
                case 2: quality_name = App.StringTable.GetString110(); break;
                case 3: quality_name = App.StringTable.GetString111(); break;
                case 4: quality_name = App.StringTable.GetString112(); break;
                default: quality_name = App.StringTable.GetString108(); break;
            }

            return quality_name;
        }

        /// <summary>
        /// Index 7 gives 44100 and index 8 gives 48000. Any index outside 0 to 10 gives 48000.
        /// </summary>
        public int GetSampleRate(int index)
        {
            int value = 48000;
            switch (index)
            {
                case 0: value = 8000; break;
                case 1: value = 11025; break;
                case 2: value = 12000; break;
                case 3: value = 16000; break;
                case 4: value = 22050; break;
                case 5: value = 24000; break;
                case 6: value = 32000; break;
                case 7: value = 44100; break;
                case 8: value = 48000; break;
                case 9: value = 88200; break;
                case 10: value = 96000; break;
                default: value = 48000; break;
            }

            return value;
        }

        /// <summary>
        /// Only index 0 gives mono (1). Every other index gives 2.
        /// </summary>
        public int GetChannelCount(int index)
        {
            int value = 2;
            switch (index)
            {
                case 0: value = 1; break;
                case 1: value = 2; break;
                default: value = 2; break;
            }

            return value;
        }

        /// <summary>
        /// The table holds figures in thousands, and the multiplication scales them. For example,
        /// index 8 gives 128 * 1000 = 128000, and an out-of-range index gives the same 128000.
        /// </summary>
        public int GetBitrate(int index)
        {
            int value = 128;
            switch (index)
            {
                case 0: value = 32; break;
                case 1: value = 40; break;
                case 2: value = 48; break;
                case 3: value = 56; break;
                case 4: value = 64; break;
                case 5: value = 80; break;
                case 6: value = 96; break;
                case 7: value = 112; break;
                case 8: value = 128; break;
                case 9: value = 160; break;
                case 10: value = 192; break;
                case 11: value = 224; break;
                case 12: value = 256; break;
                case 13: value = 320; break;
                default: value = 128; break;
            }
            value *= 1000;
            return value;
        }

        /// <summary>
        /// Returns true whenever the driver is installed, even if no endpoint name contains the
        /// filter. In that case device_name is left unchanged. The loop does not stop at a match,
        /// so the last matching endpoint wins.
        /// </summary>
        public bool TryGetDeviceName(ref string device_name)
        {
            bool ret = false;
            if (DriverInstaller.GetInstalledDeviceCount(AudioDriverName) > 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            if (ret == true)
            {
                var pairs = AudioMixer.Instance().GetInputEndPoints(AudioMixer.ModeInput);
                foreach (var pair in pairs)
                {
                    var value = pair.Value;

                    if(value.IndexOf(AudioDeviceNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        device_name = value;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Like TryGetDeviceName, but it scans camera friendly names. It returns true on driver
        /// presence alone, and the last matching camera's name is the one kept.
        /// </summary>
        public bool TryGetName(ref string camera_name)
        {
            bool ret = false;
            if (DriverInstaller.GetInstalledDeviceCount(CameraDriverName) > 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            if (ret == true)
            {
                foreach (CameraDevice camera in CameraEnumerator.ListCameras())
                {
                    var name = camera.FriendlyName;

                    if(name.IndexOf(CameraNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        camera_name = name;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Only 1 selects VideoCaptureMode. 0 and every other value give NoCaptureMode.
        /// </summary>
        public int GetOptionValue(int option)
        {
            int ret = VirtualCameraApi.NoCaptureMode;
            switch (option)
            {
                case 0:
                    ret = VirtualCameraApi.NoCaptureMode;
                    break;
                case 1:
                    ret = VirtualCameraApi.VideoCaptureMode;
                    break;
            }
            return ret;
        }

        public int GetCropHeight()
        {
            return CropHeight;
        }

        /// <summary>
        /// No range check is made: any int, negative included, is stored as given.
        /// </summary>
        public void SetCropHeight(int value)
        {
            CropHeight = value; return;
        }

        private static AudioSettings instance = null;
        private static object instanceLock = new object();
    }

    /// <summary>
    /// Singleton with a private constructor, so GetInstance is the only way to obtain it.
    /// </summary>
    internal class ProfileStore : GTAppNetworkHelpCenter
    {
        private ProfileStore()
        {
            text160 = App.StringTable.GetString160();
            text161 = App.StringTable.GetString161();
            text162 = App.StringTable.GetString162();
            text163 = App.StringTable.GetString163();
            text164 = App.StringTable.GetString164();
            text165 = App.StringTable.GetString165();
            text166 = App.StringTable.GetString166();
        }

        /// <summary>
        /// Uses the same double-checked locking as AudioSettings.GetInstance, with its own lock
        /// object.
        /// </summary>
        public static ProfileStore GetInstance()
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new ProfileStore();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Calling this creates the AudioSettings singleton if it does not exist yet, which runs
        /// that constructor and its trial-time call.
        /// </summary>
        public override string GetTitle()
        {
            return AudioSettings.GetInstance().GetApplicationName();
        }

        private static ProfileStore instance = null;
        private static object instanceLock = new object();

        private string text160;
        private string text161;
        private string text162;
        private string text163;
        private string text164;
        private string text165;
        private string text166;
    }
}
