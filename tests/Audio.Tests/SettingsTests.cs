/*
 * Drives the settings dialog through the main window. It checks that accepted changes are stored
 * in AudioSettings and shown again when the dialog reopens, and that the Defaults button changes
 * only some boxes while Cancel stores nothing. It also checks that the crop height is held to its
 * range. Each test calls Reset first, so it starts from an empty settings key. It then opens the
 * main window and runs one or more Settings rounds, reading the stored values through
 * AudioSettings between rounds.
 */
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class SettingsTests
{
    /// <summary>
    /// Opens the settings dialog from the main window, lets work change it, and presses the named
    /// button; returns nothing, the dialog's effect is read from the settings.
    /// </summary>
    private static void Settings(FormMain main, string handler, Action<FormSettings> work, string button = "m_cButtonAccept")
    {
        // Returning null means WhileModal never closes the dialog itself: the pressed button must
        // do it, so the dialog's own Accept or Cancel handling runs just as for a user.
        WhileModal(() => Call(main, handler, main, EventArgs.Empty), form =>
        {
            work((FormSettings)form);
            Get<Button>(form, button).PerformClick();
            return null;
        });
    }

    /// <summary>
    /// OnClick is invoked instead of setting Checked so the box's Click handlers run; with
    /// AutoCheck on, CheckBox.OnClick also flips the box, while setting Checked alone raises only
    /// CheckedChanged.
    /// </summary>
    private static void ClickBox(FormSettings dialog, string name)
    {
        Call(Get<CheckBox>(dialog, name), "OnClick", EventArgs.Empty);
    }

    [Fact]
    public void ChangedOptionsAreSavedAndShownAgain()
    {
        Reset();
        using FormMain main = ShowMain();
        Settings(main, "menuSettings_Click", dialog =>
        {
            // After Reset no duplicated option is stored, so the dialog opens on index 0.
            Assert.Equal(0, Get<ComboBox>(dialog, "m_cDuplicatedOption").SelectedIndex);
            Get<ComboBox>(dialog, "m_cDuplicatedOption").SelectedIndex = 1;
            Get<CheckBox>(dialog, "m_cCheckDemoAds").Checked = true;
            Get<CheckBox>(dialog, "m_cCheckCaptureHandle").Checked = false;
            // Clicked rather than set, so the stored value changes; the first click turns the box
            // on, and the asserts below expect IsRegistered to follow these clicks.
            ClickBox(dialog, "m_cCheckCaptureScreen");
            Get<CheckBox>(dialog, "m_cCheckCaptureNvidia").Checked = false;
            Get<CheckBox>(dialog, "m_cCheckCaptureRemote").Checked = true;
            Get<CheckBox>(dialog, "m_cCheckTrimmimg").Checked = true;
            Get<ComboBox>(dialog, "m_cCropDirection").SelectedIndex = 1;
            Get<NumericUpDown>(dialog, "m_cCropHeight").Value = 120;
        });
        Assert.True(AudioSettings.GetInstance().IsRegistered());
        // Direction index 1 with height 120 is stored as -120, so the direction goes into the
        // sign; the dialog shows 120 and index 1 again when reopened.
        Assert.Equal(-120, AudioSettings.GetInstance().GetCropHeight());

        // The tool entry opens the same dialog as the menu entry, so every value set above must
        // come back.
        Settings(main, "toolSettings_Click", dialog =>
        {
            Assert.Equal(1, Get<ComboBox>(dialog, "m_cDuplicatedOption").SelectedIndex);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckDemoAds").Checked);
            Assert.False(Get<CheckBox>(dialog, "m_cCheckCaptureHandle").Checked);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckCaptureScreen").Checked);
            Assert.False(Get<CheckBox>(dialog, "m_cCheckCaptureNvidia").Checked);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckCaptureRemote").Checked);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckTrimmimg").Checked);
            Assert.Equal(1, Get<ComboBox>(dialog, "m_cCropDirection").SelectedIndex);
            Assert.Equal(120, Get<NumericUpDown>(dialog, "m_cCropHeight").Value);
            // Not clicked: the screen value is left as it is, whatever the box shows.
            Get<CheckBox>(dialog, "m_cCheckCaptureScreen").Checked = false;
            Get<ComboBox>(dialog, "m_cCropDirection").SelectedIndex = 0;
        });
        Assert.True(AudioSettings.GetInstance().IsRegistered());
        // Direction index 0 stores the same height positive, 120.
        Assert.Equal(120, AudioSettings.GetInstance().GetCropHeight());

        // A second click turns the box back off, and IsRegistered now reads false.
        Settings(main, "menuSettings_Click", dialog => ClickBox(dialog, "m_cCheckCaptureScreen"));
        Assert.False(AudioSettings.GetInstance().IsRegistered());
    }

    [Fact]
    public void DefaultsResetCaptureAndCropOnlyAndCancelSavesNothing()
    {
        Reset();
        // These values differ from the defaults, so the Defaults button has something to change
        // and Cancel has something to keep.
        AudioSettings.GetInstance().SetCropHeight(-300);
        AudioSettings.GetInstance().SetCaptureTrimming(true);
        AudioSettings.GetInstance().SetCaptureHandle(false);
        using FormMain main = ShowMain();
        Settings(main, "menuSettings_Click", dialog =>
        {
            Get<ComboBox>(dialog, "m_cDuplicatedOption").SelectedIndex = 1;
            // Defaults is expected to reset the capture boxes and the crop to 0 in the dialog, but
            // to leave trimming checked and the duplicated option at 1.
            Get<Button>(dialog, "m_cButtonDefaults").PerformClick();
            Assert.True(Get<CheckBox>(dialog, "m_cCheckCaptureHandle").Checked);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckCaptureNvidia").Checked);
            Assert.False(Get<CheckBox>(dialog, "m_cCheckCaptureRemote").Checked);
            Assert.Equal(0, Get<ComboBox>(dialog, "m_cCropDirection").SelectedIndex);
            Assert.Equal(0, Get<NumericUpDown>(dialog, "m_cCropHeight").Value);
            Assert.True(Get<CheckBox>(dialog, "m_cCheckTrimmimg").Checked);
            Assert.Equal(1, Get<ComboBox>(dialog, "m_cDuplicatedOption").SelectedIndex);
        }, "m_cButtonCancel");
        // Cancel was pressed, so the stored crop, handle and duplicated option still hold what was
        // set before the dialog opened.
        Assert.Equal(-300, AudioSettings.GetInstance().GetCropHeight());
        Assert.False(AudioSettings.GetInstance().CaptureHandle());
        Assert.Equal(0, AudioSettings.GetInstance().DuplicatedOptionValue());
    }

    [Fact]
    public void CropHeightIsHeldInRange()
    {
        Reset();
        AudioSettings.GetInstance().SetCropHeight(0);
        using FormMain main = ShowMain();
        Settings(main, "menuSettings_Click", dialog =>
        {
            NumericUpDown height = Get<NumericUpDown>(dialog, "m_cCropHeight");
            // 5000 is above the allowed range; the test expects the control to read back 3000 and
            // Accept to store 3000.
            height.Value = 5000;
            Assert.Equal(3000, height.Value);
        });
        Assert.Equal(3000, AudioSettings.GetInstance().GetCropHeight());
    }
}
