using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Audio
{
    /// <summary>
    /// The rest of AudioSettings: constants that the windows use, the stored options of the
    /// settings dialog, and the licence and trial state.
    /// </summary>
    internal partial class AudioSettings
    {
        /// <summary>
        /// Inputs whose name holds this tag are the program's own virtual microphone.
        /// </summary>
        public static string VirtualDeviceTag = App.StringTable.GetString115();
        public static int ReminderDays = 7;
        public static int TrialDays = 14;

        public static int ModeAdd = 0;
        public static int ModeEdit = 1;

        /// <summary>
        /// The licence types that LicenseChecker reports: mode indices 1 to 3 (ModeIndexFirst to
        /// ModeIndexThird).
        /// </summary>
        public static int MT_CAPTURE_VIDIO_DEVICE = 1;
        public static int MT_CAPTURE_AUDIO1_DEVICE = 2;
        public static int MT_CAPTURE_AUDIO2_DEVICE = 3;

        public void SetEnabled(bool value)
        {
            EnabledValue = value;
        }

        #region Licence and trial

        public bool IsLicensed()
        {
            return GetCurrentMode() != ModeIndexNone;
        }

        /// <summary>
        /// The licence file that the vendor issues for this copy lives in the program's data
        /// folder; the folder is the name that the licence code was made for.
        /// </summary>
        public string GetLicenseDirectory()
        {
            return GetDataFolder();
        }

        private string GetLicenseFilePath()
        {
            return Path.Combine(GetLicenseDirectory(), "license.key");
        }

        public bool IsLicenseFileMode()
        {
            return File.Exists(GetLicenseFilePath());
        }

        /// <summary>
        /// The licence code that the licence file holds.
        /// </summary>
        public string GetLicenseFileName()
        {
            return File.ReadAllText(GetLicenseFilePath()).Trim();
        }

        /// <summary>
        /// The activation that the online dialogs stored: an encrypted payload whose text is
        /// "mode code;expiry date".
        /// </summary>
        public bool IsStoredModeEnabled()
        {
            return ReadSetting("Activation", App.StringTable.GetString62()) != App.StringTable.GetString62();
        }

        private string GetActivationField(int index)
        {
            string[] fields = LicenseDecryptor.DecryptLicensePayload(ReadSetting("Activation", App.StringTable.GetString62())).Split(';');
            return index < fields.Length ? fields[index].Trim() : App.StringTable.GetString62();
        }

        public int GetStoredModeCode()
        {
            int.TryParse(GetActivationField(0), out int code);
            return code;
        }

        public long GetLicenseSecondsLeft()
        {
            if (!DateTime.TryParse(GetActivationField(1), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime expiry))
            {
                return 0;
            }
            return Math.Max(0, (long)(expiry - DateTime.UtcNow).TotalSeconds);
        }

        /// <summary>
        /// The trial counts from the first start, whose time is kept in the settings.
        /// </summary>
        public long GetTrialSecondsLeft()
        {
            if (!DateTime.TryParse(ReadSetting("FirstStart", App.StringTable.GetString62()), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime firstStart))
            {
                firstStart = DateTime.UtcNow;
                WriteSetting("FirstStart", firstStart.ToString("o", CultureInfo.InvariantCulture));
            }
            return Math.Max(0, (long)(firstStart.ToUniversalTime().AddDays(TrialDays) - DateTime.UtcNow).TotalSeconds);
        }

        public bool IsTrialExpired()
        {
            return GetTrialSecondsLeft() <= 0;
        }

        /// <summary>
        /// Asks the licence server about this copy ("validate" or "refresh"). The server answers
        /// "OK" and a payload on the next line, or "REFUSED" and the reason. A payload that
        /// LicenseDecryptor reads becomes the stored activation. Returns the text to show.
        /// </summary>
        public string AskLicenseServer(string action)
        {
            string request = "product=" + Uri.EscapeDataString(GetApplicationName()) + "&version=" + Uri.EscapeDataString(GetLocalVersion())
                + "&machine=" + Uri.EscapeDataString(Environment.MachineName) + "&activation=" + Uri.EscapeDataString(ReadSetting("Activation", App.StringTable.GetString62()));
            string answer;
            try
            {
                using WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                answer = client.UploadString(ReadSetting("LicenseServer", "https://www.example.com/license") + "/" + action, request);
            }
            catch (WebException)
            {
                return GetResourceString("LicenseServerUnreachable");
            }
            string[] lines = answer.Split(new[] { '\n' }, 2);
            string status = lines[0].Trim();
            string rest = lines.Length > 1 ? lines[1].Trim() : App.StringTable.GetString62();
            if (status == "OK" && LicenseDecryptor.DecryptLicensePayload(rest) != App.StringTable.GetString62())
            {
                WriteSetting("Activation", rest);
                return GetResourceString("LicenseActivated");
            }
            if (status == "REFUSED")
            {
                return string.Format(GetResourceString("LicenseRefused"), rest);
            }
            return GetResourceString("LicenseAnswerUnreadable");
        }

        public void ShowPurchase()
        {
            OpenPage(ReadSetting("PurchasePage", "https://www.example.com/buy"));
        }

        public void Renew()
        {
            ShowPurchase();
        }

        public void Shutdown()
        {
            Application.Exit();
        }

        #endregion

        #region Help commands

        /// <summary>
        /// The page of each of the commands 1 to 17 under the site address; null for the commands
        /// that do something else.
        /// </summary>
        private static readonly string[] CommandPages =
        {
            "help", "", "faq", "support", "feedback", null, null, null, null,
            null, "tutorials", "products", "privacy", "license", "guide", "news", null,
        };

        private void RunCommand(int number)
        {
            string page = CommandPages[number - 1];
            if (page != null)
            {
                OpenPage(ReadSetting("SiteAddress", App.StringTable.GetString301()) + page);
                return;
            }
            switch (number)
            {
                case 6:
                    _ = CheckForUpdatesNowAsync();
                    break;
                case 7:
                    new RendaVik.FormOnlineValidateDialog().ShowDialog();
                    break;
                case 8:
                    new RendaVik.FormOnlineRefreshLicenseDialog().ShowDialog();
                    break;
                case 9:
                    ShowPurchase();
                    break;
                case 10:
                    ShowMessage(GetTitle() + " " + GetLocalVersion() + Environment.NewLine + GetDescription());
                    break;
                case 17:
                    OpenPage(Directory.CreateDirectory(GetDataFolder()).FullName);
                    break;
            }
        }

        /// <summary>
        /// The update check of the start, telling also when this copy is up to date or the server
        /// cannot be reached.
        /// </summary>
        public async Task CheckForUpdatesNowAsync()
        {
            RendaVik.UpdateInfo update = await RunAsync();
            if (update == null)
            {
                ShowMessage(GetResourceString("UpdateServerUnreachable"));
            }
            else if (!IsNewerVersion(update))
            {
                ShowMessage(GetResourceString("UpToDate"));
            }
        }

        public void RunCommand1() { RunCommand(1); }
        public void RunCommand2() { RunCommand(2); }
        public void RunCommand3() { RunCommand(3); }
        public void RunCommand4() { RunCommand(4); }
        public void RunCommand5() { RunCommand(5); }
        public void RunCommand6() { RunCommand(6); }
        public void RunCommand7() { RunCommand(7); }
        public void RunCommand8() { RunCommand(8); }
        public void RunCommand9() { RunCommand(9); }
        public void RunCommand10() { RunCommand(10); }
        public void RunCommand11() { RunCommand(11); }
        public void RunCommand12() { RunCommand(12); }
        public void RunCommand13() { RunCommand(13); }
        public void RunCommand14() { RunCommand(14); }
        public void RunCommand15() { RunCommand(15); }
        public void RunCommand16() { RunCommand(16); }
        public void RunCommand17() { RunCommand(17); }

        #endregion

        #region Options of the settings dialog

        public int DuplicatedOptionValue()
        {
            return ReadSetting("DuplicatedOption", 0);
        }

        public void SetDuplicatedOptionValue(int value)
        {
            WriteSetting("DuplicatedOption", value);
        }

        public bool ShowDemoAdvertisement()
        {
            return ReadSetting("ShowDemoAdvertisement", false);
        }

        public void SetShowDemoAdvertisement(bool value)
        {
            WriteSetting("ShowDemoAdvertisement", value);
        }

        public bool CaptureHandle()
        {
            return ReadSetting("CaptureHandle", true);
        }

        public void SetCaptureHandle(bool value)
        {
            WriteSetting("CaptureHandle", value);
        }

        public bool CaptureNvidia()
        {
            return ReadSetting("CaptureNvidia", true);
        }

        public void SetCaptureNvidia(bool value)
        {
            WriteSetting("CaptureNvidia", value);
        }

        public bool CaptureRemote()
        {
            return ReadSetting("CaptureRemote", false);
        }

        public void SetCaptureRemote(bool value)
        {
            WriteSetting("CaptureRemote", value);
        }

        public bool CaptureTrimming()
        {
            return ReadSetting("CaptureTrimming", false);
        }

        public void SetCaptureTrimming(bool value)
        {
            WriteSetting("CaptureTrimming", value);
        }

        #endregion
    }
}
