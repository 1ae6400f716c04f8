/*
 * Shows whether a virtual device's driver is installed and lets the user install or remove it. On
 * load and after each install or removal, ShowState asks DriverInstaller how many devices use
 * DriverName, writes that into the label after the outcome of the last action, and enables only
 * the button that fits. A subclass changes the device by overriding DriverName, which the INF path
 * follows.
 */
using Audio;

namespace VirtualCameraApplication;

/// <summary>
/// Shows whether the virtual microphone's driver is installed, installs it from its driver
/// package (the INF beside the program) and removes it. FormInstallVideoDevice does the same for
/// the virtual camera.
/// </summary>
public class FormInstallAudioDevice : Form
{
    private readonly Label m_labelState = new Label { AutoSize = false };
    private readonly Button m_btnInstall = new Button { Text = "Install" };
    private readonly Button m_btnRemove = new Button { Text = "Uninstall" };
    private readonly Button m_btnClose = new Button { Text = "Close", DialogResult = DialogResult.OK };

    public FormInstallAudioDevice()
    {
        Text = "Virtual microphone";
        ClientSize = new Size(420, 130);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        m_labelState.SetBounds(12, 12, 396, 60);
        m_btnInstall.SetBounds(12, 88, 120, 28);
        m_btnRemove.SetBounds(144, 88, 120, 28);
        m_btnClose.SetBounds(288, 88, 120, 28);
        Controls.AddRange(new Control[] { m_labelState, m_btnInstall, m_btnRemove, m_btnClose });
        CancelButton = m_btnClose;
        m_btnInstall.Click += m_btnInstall_Click;
        m_btnRemove.Click += m_btnRemove_Click;
        // On first display there is no outcome yet, so only the installed state is shown.
        Load += (sender, e) => ShowState(App.StringTable.GetString62());
    }

    /// <summary>
    /// InfFile is built from this property, so an override also changes which INF file is used.
    /// </summary>
    protected virtual string DriverName => AudioSettings.AudioDriverName;

    /// <summary>
    /// The driver package is named after the last part of the hardware id.
    /// </summary>
    private string InfFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DriverName.Substring(DriverName.LastIndexOf('\\') + 1) + ".inf");

    /// <summary>
    /// The installed state is read from the system again rather than taken from the action's
    /// result, so the buttons match the devices actually present.
    /// </summary>
    private void ShowState(string outcome)
    {
        bool installed = DriverInstaller.GetInstalledDeviceCount(DriverName) > 0;
        m_labelState.Text = outcome + (installed ? "The driver is installed." : "The driver is not installed.");
        m_btnInstall.Enabled = !installed;
        m_btnRemove.Enabled = installed;
    }

    private void m_btnInstall_Click(object sender, EventArgs e)
    {
        // Zero means success; any other value is shown as the failure code. A hardware id ending
        // in "\X" uses "X.inf" in the program folder.
        int result = DriverInstaller.InstallDriver(DriverName, InfFile);
        ShowState(result == 0 ? "Installed. " : string.Format("The installation failed (code {0}). ", result));
    }

    private void m_btnRemove_Click(object sender, EventArgs e)
    {
        int result = DriverInstaller.RemoveDriver(DriverName);
        ShowState(result == 0 ? "Uninstalled. " : string.Format("The removal failed (code {0}). ", result));
    }
}

/// <summary>
/// Only the title and the driver name differ from the microphone dialog.
/// </summary>
public class FormInstallVideoDevice : FormInstallAudioDevice
{
    public FormInstallVideoDevice()
    {
        Text = "Virtual camera";
    }

    protected override string DriverName => AudioSettings.CameraDriverName;
}
