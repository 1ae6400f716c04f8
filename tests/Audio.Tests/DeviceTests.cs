/*
 * Installs and removes the virtual audio and video drivers through the install dialogs opened from
 * the main window. The tests check the dialog's state text, and the colour and text of the
 * window's device label and whether its install button is visible. A second test hides the
 * microphone driver package to show that a failed install leaves the device uninstalled.
 */
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class DeviceTests
{
    /// <summary>
    /// Opens an install dialog from the main window and presses one of its buttons; returns what
    /// the dialog said then.
    /// </summary>
    private static string InDialog(FormMain main, string opener, string button)
    {
        // The label is read right after the button is pressed, while the dialog is still open. If
        // no dialog opens, the result stays null.
        string said = null;
        WhileModal(() => Call(main, opener, main, EventArgs.Empty), form =>
        {
            Call(form, button, form, EventArgs.Empty);
            said = Get<Label>(form, "m_labelState").Text;
            return DialogResult.OK;
        });
        return said;
    }

    /// <summary>
    /// Each row gives the main window's install button handler, the menu handler used for removal,
    /// the label and button that show the state, and the device name shown once it is installed.
    /// </summary>
    [Theory]
    [InlineData("m_audioInstall_Click", "menuInstallAudio_Click", "m_audioDevice", "m_audioInstall", "Audio Virtual Microphone")]
    [InlineData("m_videoInstall_Click", "menuInstallVideo_Click", "m_videoDevice", "m_videoInstall", "Audio Virtual Camera")]
    public void InstallThenUninstall(string button, string menu, string label, string install, string device)
    {
        Reset(("microphones", "Built-in Microphone\n"));
        using FormMain main = ShowMain();
        // After installing, the label shows the device name in ControlText colour and the install
        // button is hidden.
        Assert.Equal("Installed. The driver is installed.", InDialog(main, button, "m_btnInstall_Click"));
        Assert.Equal(device, Get<Label>(main, label).Text);
        Assert.Equal(SystemColors.ControlText, Get<Label>(main, label).ForeColor);
        Assert.False(Get<Button>(main, install).Visible);
        // The virtual microphone is an input now, but the list leaves it out.
        Call(main, "m_btnRefreshAudio_Click", main, EventArgs.Empty);
        // Refreshing the inputs lists only the real microphone, not the installed virtual one.
        Assert.Equal(new[] { "Built-in Microphone" }, Get<ComboBox>(main, "m_audioInputList").Items.Cast<string>());

        // Removal turns the label red and shows the install button again.
        Assert.Equal("Uninstalled. The driver is not installed.", InDialog(main, menu, "m_btnRemove_Click"));
        Assert.Equal(Color.Red, Get<Label>(main, label).ForeColor);
        Assert.True(Get<Button>(main, install).Visible);
    }

    [Fact]
    public void MissingDriverPackageFailsAndChangesNothing()
    {
        Reset();
        // The package next to the test binaries is renamed away. The finally block renames it
        // back, so later tests find it even when an assertion fails.
        string inf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AudioVirtualMicrophone.inf");
        File.Move(inf, inf + ".away");
        try
        {
            using FormMain main = ShowMain();
            // The failure is reported with code 2, the label stays red, and no device of that
            // driver is counted.
            Assert.Equal("The installation failed (code 2). The driver is not installed.", InDialog(main, "m_audioInstall_Click", "m_btnInstall_Click"));
            Assert.Equal(Color.Red, Get<Label>(main, "m_audioDevice").ForeColor);
            Assert.Equal(0, DriverInstaller.GetInstalledDeviceCount(AudioSettings.AudioDriverName));
        }
        finally
        {
            File.Move(inf + ".away", inf);
        }
    }
}
