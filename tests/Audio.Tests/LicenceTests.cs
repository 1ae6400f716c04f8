/*
 * Tests licensing and the trial: a server refusal shown after start, an expired trial, the
 * purchase page, and codes that LicenseChecker rejects. They also cover how the current mode comes
 * from a licence file or from a stored activation, the count of trial seconds, and the online
 * validate and refresh dialogs. Settings are written with Setting, and LocalServer answers with
 * fixed text and records the request paths it was asked for.
 */
using System.Globalization;
using Audio;
using RendaVik;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class LicenceTests
{
    private static string Text(string key)
    {
        return AudioSettings.GetInstance().GetResourceString(key);
    }

    /// <summary>
    /// Shows the dialog and returns what it says once it has asked the server.
    /// </summary>
    private static string AskThroughDialog(Form dialog)
    {
        // The dialog is answered with null while its text box is still empty, and with OK once the
        // server's answer is shown there.
        string shown = null;
        WhileModal(() => dialog.ShowDialog(), form =>
        {
            shown = Get<RichTextBox>(form, "txtContent").Text;
            return shown.Length > 0 ? DialogResult.OK : null;
        });
        return shown;
    }

    [Fact]
    public void StartShowsTheRefusalOfTheLicenceServer()
    {
        Reset();
        using LocalServer server = new LocalServer("REFUSED\nThis copy has no licence.\n");
        Setting("LicenseServer", server.Address + "license");
        Setting("UpdateAddress", server.Address + "none");
        using FormMain main = ShowMain();
        // With m_bStarted set, calling the paint handler by hand leads to the online validate
        // dialog. Every other form gets null.
        Set(main, "m_bStarted", true);
        string shown = null;
        WhileModal(() => Call(main, "FormMain_Paint", main, null), form =>
        {
            if (form is not FormOnlineValidateDialog)
            {
                return null;
            }
            shown = Get<RichTextBox>(form, "txtContent").Text;
            return shown.Length > 0 ? DialogResult.OK : null;
        });
        Assert.Equal(string.Format(Text("LicenseRefused"), "This copy has no licence."), shown);
        // The validate request goes to the LicenseServer setting's path plus "/validate".
        Assert.Contains("/license/validate", server.Requests);
        Assert.False(AudioSettings.GetInstance().IsLicensed());
        Assert.True(main.Visible);
    }

    [Fact]
    public void ExpiredTrialRefusesToStartAndYesEndsTheProgram()
    {
        Reset();
        // The first start is one day past the trial length, written as round-trip "o" text in the
        // invariant culture.
        Setting("FirstStart", DateTime.UtcNow.AddDays(-AudioSettings.TrialDays - 1).ToString("o", CultureInfo.InvariantCulture));
        using FormMain main = ShowMain();
        // Answering No leaves a single message starting with the TrialExpired text, and nothing
        // starts. The start menu shows the same message.
        List<string> said = WhileModal(() => Call(main, "m_btnStartStop_Click", main, EventArgs.Empty), form => DialogResult.No);
        Assert.Single(said);
        Assert.StartsWith(Text("TrialExpired"), said[0]);
        Assert.False(Get<bool>(main, "m_bStarting"));
        Assert.Equal(said, WhileModal(() => Call(main, "menuStart_Click", main, EventArgs.Empty), form => DialogResult.No));
        Assert.False(Get<bool>(main, "m_bStarting"));

        // Answering Yes ends the program, and the main window is disposed.
        WhileModal(() => Call(main, "m_btnStartStop_Click", main, EventArgs.Empty), form => DialogResult.Yes);
        bool ended = main.IsDisposed;
        // Takes up the quit message that ending the program left for the next message loop.
        WhileModal(() => new Form().ShowDialog(), form => DialogResult.OK);
        Assert.True(ended);
    }

    [Fact]
    public void PurchaseOnlyHandsThePageToTheShell()
    {
        Reset();
        Setting("PurchasePage", "http://127.0.0.1:9/buy");
        using FormMain main = ShowMain();
        // Both purchase actions open no form in this process, and the copy stays unlicensed.
        int forms = Application.OpenForms.Count;
        Call(main, "menuPurchase_Click", main, EventArgs.Empty);
        Call(main, "toolPurchase_Click", main, EventArgs.Empty);
        Assert.Equal(forms, Application.OpenForms.Count);
        Assert.False(AudioSettings.GetInstance().IsLicensed());
    }

    [Fact]
    public void LicenceCheckerRejectsWhatIsNotALicence()
    {
        Reset();
        // Every rejection sets type to -1. A null or empty name or code is refused.
        Assert.False(LicenseChecker.TryGetLicenseType(null, "x", out int type));
        Assert.Equal(-1, type);
        Assert.False(LicenseChecker.TryGetLicenseType("name", null, out type));
        Assert.False(LicenseChecker.TryGetLicenseType("", "x", out type));
        Assert.False(LicenseChecker.TryGetLicenseType("name", "", out type));
        Assert.False(LicenseChecker.TryGetLicenseType(App.StringTable.GetString65(), "x", out type));
        // A code made with a public key does not decrypt to the name.
        string name = "/home/user/licence";
        System.Text.StringBuilder code = new System.Text.StringBuilder(512);
        string key = App.StringTable.GetString61();
        // The string table key and an output buffer of 512 characters are passed to
        // EncodeNoPadding, which returns 0 here.
        Assert.Equal(0, RsaCipher.EncodeNoPadding(key, key.Length, name, name.Length, code, 512));
        Assert.False(LicenseChecker.TryGetLicenseType(name, code.ToString(), out type));
        Assert.Equal(-1, type);
    }

    [Fact]
    public void CurrentModeReadsTheLicenceFileFirstThenTheStoredActivation()
    {
        Reset();
        AudioSettings settings = AudioSettings.GetInstance();
        // Codes 65 and 67 map to modes 1 and 3, and 68 maps to no mode.
        Assert.Equal(1, settings.MapCodeToIndex(65));
        Assert.Equal(3, settings.MapCodeToIndex(67));
        Assert.Equal(AudioSettings.ModeIndexNone, settings.MapCodeToIndex(68));

        // After Reset there is no licence file and no stored activation, so there is no mode.
        Assert.False(settings.IsLicenseFileMode());
        Assert.False(settings.IsStoredModeEnabled());
        Assert.Equal(AudioSettings.ModeIndexNone, settings.GetCurrentMode());

        // A stored activation that does not decrypt gives no mode.
        Setting("Activation", Convert.ToBase64String(new byte[128]));
        // The Activation setting alone turns stored mode on. Because it does not decrypt to a
        // valid code, the code is 0 and no seconds remain.
        Assert.True(settings.IsStoredModeEnabled());
        Assert.Equal(0, settings.GetStoredModeCode());
        Assert.Equal(0, settings.GetLicenseSecondsLeft());
        Assert.Equal(AudioSettings.ModeIndexNone, settings.GetCurrentMode());

        // With a licence file, only the file decides.
        Directory.CreateDirectory(settings.GetLicenseDirectory());
        // The licence file is license.key in the licence directory. Its first line, without the
        // new line, is returned as the file name.
        string file = Path.Combine(settings.GetLicenseDirectory(), "license.key");
        File.WriteAllText(file, "not a licence code\n");
        try
        {
            Assert.True(settings.IsLicenseFileMode());
            Assert.Equal("not a licence code", settings.GetLicenseFileName());
            Assert.Equal(AudioSettings.ModeIndexNone, settings.GetCurrentMode());
            Assert.False(settings.IsLicensed());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TrialCountsFromTheFirstStart()
    {
        Reset();
        AudioSettings settings = AudioSettings.GetInstance();
        // The full trial is TrialDays times 86,400 seconds. It is asked twice, and both answers
        // stay within 5 seconds of full.
        long full = AudioSettings.TrialDays * 24L * 60 * 60;
        Assert.InRange(settings.GetTrialSecondsLeft(), full - 5, full);
        Assert.InRange(settings.GetTrialSecondsLeft(), full - 5, full);

        Setting("FirstStart", DateTime.UtcNow.AddDays(-AudioSettings.TrialDays).AddHours(1).ToString("o", CultureInfo.InvariantCulture));
        // A first start one hour inside the trial leaves between 3590 and 3600 seconds.
        Assert.InRange(settings.GetTrialSecondsLeft(), 3590, 3600);
        Assert.False(settings.IsTrialExpired());

        Setting("FirstStart", DateTime.UtcNow.AddDays(-AudioSettings.TrialDays).AddSeconds(-1).ToString("o", CultureInfo.InvariantCulture));
        // One second past the trial gives 0 rather than a negative count, and the trial reads as
        // expired.
        Assert.Equal(0, settings.GetTrialSecondsLeft());
        Assert.True(settings.IsTrialExpired());
    }

    [Fact]
    public void OnlineDialogsLeaveTheCopyUnlicensedUnlessThePayloadIsRead()
    {
        Reset();
        Setting("LicenseServer", "http://127.0.0.1:9/license");
        // Nothing answers on port 9, so the dialog shows LicenseServerUnreachable.
        Assert.Equal(Text("LicenseServerUnreachable"), AskThroughDialog(new FormOnlineValidateDialog()));

        using (LocalServer server = new LocalServer("OK\n" + Convert.ToBase64String(new byte[128])))
        {
            Setting("LicenseServer", server.Address + "license");
            // An OK answer whose payload cannot be read shows LicenseAnswerUnreadable. The refresh
            // dialog requests "/refresh" under the server path.
            Assert.Equal(Text("LicenseAnswerUnreadable"), AskThroughDialog(new FormOnlineRefreshLicenseDialog()));
            Assert.Contains("/license/refresh", server.Requests);
        }
        using (LocalServer server = new LocalServer("REFUSED\nExpired."))
        {
            Setting("LicenseServer", server.Address + "license");
            Assert.Equal(string.Format(Text("LicenseRefused"), "Expired."), AskThroughDialog(new FormOnlineValidateDialog()));
        }
        // None of these answers stored an activation or licensed the copy.
        Assert.False(AudioSettings.GetInstance().IsStoredModeEnabled());
        Assert.False(AudioSettings.GetInstance().IsLicensed());
    }
}
