/*
 * Checks what the main window shows at start and as its source choices change, using device lists
 * read from files in the state folder that Reset creates. The microphones, speakers and cameras
 * files hold one device name per line, and the drivers file holds installed driver lines. The
 * tests check several things against those files: the device labels, install buttons and input
 * list; the endpoint counts printed to the console; the panels each source and option shows; and
 * how AudioSettings finds the virtual device names.
 */
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class StartTests
{
    /// <summary>
    /// Each line is a driver id, a class and a friendly name separated by tabs; there is one line
    /// for the microphone driver and one for the camera driver.
    /// </summary>
    private const string VirtualDevices = "Root\\AudioVirtualMicrophone\tMEDIA\tAudio Virtual Microphone\nRoot\\AudioVirtualCamera\tCamera\tAudio Virtual Camera\n";

    [Fact]
    public void StartShowsInputsAndDeviceStates()
    {
        // There is no drivers file, so both device labels turn red and both install buttons show.
        Reset(("microphones", "Built-in Microphone\nUSB Headset\n"));
        using (FormMain form = ShowMain())
        {
            ComboBox inputs = Get<ComboBox>(form, "m_audioInputList");
            Assert.Equal(new[] { "Built-in Microphone", "USB Headset" }, inputs.Items.Cast<string>());
            Assert.Equal(Color.Red, Get<Label>(form, "m_audioDevice").ForeColor);
            Assert.Equal(Color.Red, Get<Label>(form, "m_videoDevice").ForeColor);
            Assert.True(Get<Button>(form, "m_audioInstall").Visible);
            Assert.True(Get<Button>(form, "m_videoInstall").Visible);
            Assert.Equal(0, Get<ComboBox>(form, "m_audioDeviceList").SelectedIndex);
            Assert.Equal("", Get<Label>(form, "m_labelVideoEffects").Text);
            Assert.False(string.IsNullOrEmpty(form.Text));
        }

        // Reset returns the state folder so the microphones file can be extended below while the
        // window is open.
        string state = Reset(("microphones", "Built-in Microphone\n"), ("drivers", VirtualDevices));
        using (FormMain form = ShowMain())
        {
            Assert.Equal("Audio Virtual Microphone", Get<Label>(form, "m_audioDevice").Text);
            Assert.Equal("Audio Virtual Camera", Get<Label>(form, "m_videoDevice").Text);
            Assert.False(Get<Button>(form, "m_audioInstall").Visible);
            Assert.False(Get<Button>(form, "m_videoInstall").Visible);
            ComboBox inputs = Get<ComboBox>(form, "m_audioInputList");
            Assert.Equal(new[] { "Built-in Microphone" }, inputs.Items.Cast<string>());

            // A device is added after start; the list is expected to change once the refresh
            // button is pressed, with option 3 selected first.
            File.AppendAllText(Path.Combine(state, "microphones"), "Studio Mic\n");
            Get<ComboBox>(form, "m_audioOption").SelectedIndex = 3;
            Get<Button>(form, "m_btnRefreshAudio").PerformClick();
            Assert.Equal(new[] { "Built-in Microphone", "Studio Mic" }, inputs.Items.Cast<string>());
        }
    }

    [Fact]
    public void EndPointSummaryCountsEachSide()
    {
        Reset(("microphones", "Built-in Microphone\n"), ("speakers", "Speakers\nHeadphones\n"));
        Assert.Equal(new[] { "Speakers", "Headphones" }, AudioMixer.Instance().GetOutputEndPoints(AudioMixer.ModeOutput).Select(p => p.Value));
        // Console.Out is put back in finally, so a failing print does not leave later tests
        // writing into this StringWriter.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            AudioMixer.PrintEndPointSummary();
        }
        finally
        {
            Console.SetOut(console);
        }
        // One microphone line and two speaker lines give the counts 1 and 2, each line ended by
        // Environment.NewLine.
        Assert.Equal("Input endpoints: 1" + Environment.NewLine + "Output endpoints: 2" + Environment.NewLine, printed.ToString());
    }

    [Fact]
    public void SourceChoiceShowsItsPanels()
    {
        Reset();
        using FormMain form = ShowMain();
        ComboBox choice = Get<ComboBox>(form, "m_audioDeviceList");
        ComboBox option = Get<ComboBox>(form, "m_audioOption");
        // Source 0 offers four options; source 1 offers three, as asserted below.
        Assert.Equal(4, option.Items.Count);
        Assert.True(Get<GroupBox>(form, "m_audioOptionGroupBox").Visible);
        Assert.True(Get<GroupBox>(form, "m_groupAudioControl").Visible);

        // Option 3 of source 0 shows the control group and hides the option group.
        option.SelectedIndex = 3;
        Call(form, "m_audioOption_SelectedIndexChanged", option, EventArgs.Empty);
        Assert.True(Get<GroupBox>(form, "m_groupBoxControl").Visible);
        Assert.False(Get<GroupBox>(form, "m_audioOptionGroupBox").Visible);

        // Source 1 swaps the audio control group for the sound control group and shows the device
        // mode group.
        choice.SelectedIndex = 1;
        Call(form, "m_audioDeviceList_SelectedIndexChanged", choice, EventArgs.Empty);
        Assert.Equal(3, option.Items.Count);
        Assert.True(Get<GroupBox>(form, "m_groupSoundControl").Visible);
        Assert.False(Get<GroupBox>(form, "m_groupAudioControl").Visible);
        Assert.True(Get<GroupBox>(form, "m_audioDeviceMode").Visible);

        option.SelectedIndex = 1;
        Call(form, "m_audioOption_SelectedIndexChanged", option, EventArgs.Empty);
        Assert.True(Get<GroupBox>(form, "m_groupBoxCapture").Visible);
    }

    [Fact]
    public void InputListLeavesOutTheVirtualDeviceAndKeepsTheSelection()
    {
        // The middle line names a virtual microphone; the list is expected to leave it out, so USB
        // Headset moves from index 2 to index 1.
        Reset(("microphones", "Built-in Microphone\nVirtual Microphone (USB)\nUSB Headset\n"));
        using FormMain form = ShowMain();
        ComboBox inputs = Get<ComboBox>(form, "m_audioInputList");
        Assert.Equal(new[] { "Built-in Microphone", "USB Headset" }, inputs.Items.Cast<string>());

        // LoadAudioInputs takes the name to select after the in: prefix; a known name selects its
        // entry, and an unknown one falls back to index 0.
        Call(form, "LoadAudioInputs", "in:USB Headset");
        Assert.Equal(1, inputs.SelectedIndex);
        Call(form, "LoadAudioInputs", "in:Gone");
        Assert.Equal(0, inputs.SelectedIndex);

        // A fresh state folder has no microphones file, so the reloaded list is empty and nothing
        // can be selected, giving -1.
        Reset();
        Call(form, "LoadAudioInputs", "in:USB Headset");
        Assert.Equal(-1, inputs.SelectedIndex);
    }

    [Fact]
    public void DeviceNamesFollowTheInstalledDrivers()
    {
        // Only the microphone driver id is listed, and its friendly name matches no endpoint.
        Reset(("drivers", "Root\\AudioVirtualMicrophone\tOther\tNo endpoint\n"), ("cameras", "Virtual Camera A\nWebcam\nVirtual Camera B\n"));
        string name = "unchanged";
        // The driver is installed but no endpoint matches: true, and the name stays.
        Assert.True(AudioSettings.GetInstance().TryGetDeviceName(ref name));
        Assert.Equal("unchanged", name);
        // Without the camera driver the cameras are not looked at.
        Assert.False(AudioSettings.GetInstance().TryGetName(ref name));
        Assert.Equal("unchanged", name);

        // Now only the camera driver is listed, so TryGetName reads the cameras file; Webcam is
        // passed over.
        Reset(("drivers", "Root\\AudioVirtualCamera\tOther\tNo camera\n"), ("cameras", "Virtual Camera A\nWebcam\nVirtual Camera B\n"));
        // The last camera that matches wins.
        Assert.True(AudioSettings.GetInstance().TryGetName(ref name));
        Assert.Equal("Virtual Camera B", name);
    }
}
