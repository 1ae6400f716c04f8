/*
 * Drives the main window's camera start and stop through its private handlers, which Call, Get and
 * Set reach by name, and then reads back its private fields and control states. Reset is given key
 * and text pairs, such as the microphone list, before ShowMain opens the window. Click runs a
 * handler while WhileModal answers every box with OK, and returns the texts the boxes showed. An
 * empty list therefore means the handler raised no message. The tests cover the preview frame, the
 * status text, the order in which the camera manager handle is released, and the codes shown when
 * a start is refused.
 */
using App.Forms;
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class CameraTests
{
    /// <summary>
    /// Reads one stored pixel, at (10,10), from the viewer's bitmap field. The tests compare it
    /// with opaque black to tell a drawn frame from a cleared view.
    /// </summary>
    private static Color Pixel(BitmapViewer view)
    {
        return Get<Bitmap>(view, "bitmap").GetPixel(10, 10);
    }

    /// <summary>
    /// Passes the window as the sender and answers each modal box with OK. The returned list holds
    /// what those boxes said.
    /// </summary>
    private static List<string> Click(FormMain main, string handler)
    {
        return WhileModal(() => Call(main, handler, main, EventArgs.Empty), form => DialogResult.OK);
    }

    [Fact]
    public void StartSendsFramesAndStopReleases()
    {
        // One microphone is listed so the start can succeed. The refusal test shows that with
        // none, starting reports code 3.
        Reset(("microphones", "Built-in Microphone\n"));
        using FormMain main = ShowMain();
        BitmapViewer preview = Get<BitmapViewer>(main, "m_videoPreviewView");
        // The views draw only once their name check is passed (see shared/DESIGN.md).
        Set(preview, "enabled", true);

        // A successful start raises no message. It sets m_bStarting, disables the start menu item
        // and the input list, enables the stop button, changes the button text to "Stop" and
        // starts the preview timer.
        Assert.Empty(Click(main, "m_btnStartStop_Click"));
        Assert.True(Get<bool>(main, "m_bStarting"));
        Assert.False(Get<ToolStripMenuItem>(main, "m_menuStart").Enabled);
        Assert.True(Get<ToolStripButton>(main, "m_toolStop").Enabled);
        Assert.False(Get<ComboBox>(main, "m_audioInputList").Enabled);
        Assert.Equal("Stop", Get<Button>(main, "m_btnStartStop").Text);
        Assert.True(Get<System.Windows.Forms.Timer>(main, "m_timerPreview").Enabled);

        // Ticking the timer by hand pulls one frame. DoEvents lets the posted updates run, so the
        // bitmap is 1280 wide, not black at (10,10), and the status text begins with "Sending".
        Call(main, "m_timerPreview_Tick", main, EventArgs.Empty);
        Application.DoEvents();
        Assert.Equal(1280, Get<Bitmap>(preview, "bitmap").Width);
        Assert.NotEqual(Color.FromArgb(255, 0, 0, 0), Pixel(preview));
        Assert.StartsWith("Sending", Get<Label>(main, "m_labelStatus").Text);

        // The monitor button starts the monitor timer, and one monitor tick is run by hand before
        // the next preview tick.
        Call(main, "btnMonitor_Click", main, EventArgs.Empty);
        Assert.True(Get<System.Windows.Forms.Timer>(main, "m_timerMonitor").Enabled);
        Call(main, "m_timerMonitor_Tick", main, EventArgs.Empty);
        // The progress texts that the next preview tick posts leave the monitor's reading.
        Call(main, "m_timerPreview_Tick", main, EventArgs.Empty);
        Application.DoEvents();
        // After one monitor reading, the status reports picture 1 and sound 1.
        Assert.StartsWith("Transfer status: picture 1, sound 1", Get<Label>(main, "m_labelStatus").Text);

        // The handle is read before stopping so it can be passed straight to the API afterwards.
        // There, -1 from FreeCameraManager shows the stop already freed it.
        IntPtr handle = Get<IntPtr>(main, "m_hCameraManager");
        Assert.Empty(Click(main, "menuStop_Click"));
        Assert.False(Get<bool>(main, "m_bStarting"));
        Assert.True(Get<ToolStripButton>(main, "m_toolStart").Enabled);
        Assert.False(Get<System.Windows.Forms.Timer>(main, "m_timerMonitor").Enabled);
        // Stopping also turns the monitor off: its timer stops, its button shows the MonitorOff
        // resource text, and the preview is cleared to black.
        Assert.Equal(AudioSettings.GetInstance().GetResourceString("MonitorOff"), Get<Button>(main, "btnMonitor").Text);
        Assert.Equal(Color.FromArgb(255, 0, 0, 0), Pixel(preview));
        // The manager was freed.
        Assert.Equal(-1, VirtualCameraApi.FreeCameraManager(handle));

        // Started again from the toolbar, with a chosen video file.
        string video = Path.GetTempFileName();
        // Option index 2 takes a video file. The refusal test shows a missing file fails with code
        // 2, so an existing temp file is given here and the start succeeds.
        Get<ComboBox>(main, "m_audioOption").SelectedIndex = 2;
        Get<TextBox>(main, "m_textVideoFile").Text = video;
        Assert.Empty(Click(main, "toolStart_Click"));
        Assert.True(Get<bool>(main, "m_bStarting"));
        Assert.Empty(Click(main, "toolStop_Click"));
        File.Delete(video);
    }

    /// <summary>
    /// Unlike Pixel, which reads the stored frame, this paints the view into a new bitmap of the
    /// control's size. The result therefore includes scaling and bars, and the method returns the
    /// ARGB value at (x, y).
    /// </summary>
    private static int Shown(BitmapViewer view, int x, int y)
    {
        using Bitmap shown = new Bitmap(view.Width, view.Height);
        using (Graphics graphics = Graphics.FromImage(shown))
        {
            view.RenderTo(graphics);
        }
        return shown.GetPixel(x, y).ToArgb();
    }

    [Fact]
    public void ViewFollowsItsSizeAndBlacksTheBars()
    {
        using Form host = new Form { ClientSize = new Size(300, 300) };
        // The view is shown at 100x100 first and resized afterwards, to check that it follows a
        // size change made after display.
        BitmapViewer view = new BitmapViewer { Size = new Size(100, 100) };
        host.Controls.Add(view);
        host.Show();
        Set(view, "enabled", true);

        // Grown after it was shown: a square frame fills the new size.
        view.Size = new Size(200, 200);
        // A 20x20 frame at 4 bytes a pixel, all 255, is opaque white. Stretched over the square
        // 200x200 view, it still covers (190,190).
        byte[] white = Enumerable.Repeat((byte)255, 20 * 20 * 4).ToArray();
        view.UpdateFrame(20, 20, 0, white, white.Length);
        Assert.Equal(Color.White.ToArgb(), Shown(view, 190, 190));

        // A narrower frame next: the bars beside it are black, not the earlier frame.
        byte[] red = Enumerable.Range(0, 10 * 20 * 4).Select(i => (byte)(i % 4 >= 2 ? 255 : 0)).ToArray();
        // A byte is 255 only where i % 4 is 2 or 3, so each pixel is 0,0,255,255, which the
        // assertion reads as red. A 10x20 frame fitted to the 200-pixel height is 100 wide. The
        // centre x=100 is therefore red, while x=20 lies in a side bar that must be black rather
        // than left-over white.
        view.UpdateFrame(10, 20, 0, red, red.Length);
        Assert.Equal(Color.Red.ToArgb(), Shown(view, 100, 100));
        Assert.Equal(Color.Black.ToArgb(), Shown(view, 20, 100));
    }

    [Fact]
    public void RefusedStartShowsTheCodeAndStaysStopped()
    {
        // Reset with no pairs lists no microphone.
        Reset();
        using FormMain main = ShowMain();
        string format = AudioSettings.GetInstance().GetResourceString("CameraErrorFormat");
        // No microphone at all.
        Assert.Equal(new[] { string.Format(format, 3) }, Click(main, "menuStart_Click"));
        Assert.False(Get<bool>(main, "m_bStarting"));
        Assert.Equal(IntPtr.Zero, Get<IntPtr>(main, "m_hCameraManager"));
        Assert.True(Get<ToolStripMenuItem>(main, "m_menuStart").Enabled);

        // A video file that is not there.
        Reset(("microphones", "Built-in Microphone\n"));
        // The input list is reloaded so the window sees the newly listed microphone before the
        // second try.
        Call(main, "LoadAudioInputs", "");
        Get<ComboBox>(main, "m_audioOption").SelectedIndex = 2;
        Get<TextBox>(main, "m_textVideoFile").Text = "/nonexistent/video.mp4";
        // With the microphone present, only the missing video file is wrong, and it is reported as
        // code 2.
        Assert.Equal(new[] { string.Format(format, 2) }, Click(main, "m_btnStartStop_Click"));
        Assert.False(Get<bool>(main, "m_bStarting"));
    }

    [Fact]
    public void StopWithNothingStartedReportsMinusOne()
    {
        Reset();
        using FormMain main = ShowMain();
        // Stopping with no manager gives one message carrying -1, through the same error format.
        Assert.Equal(new[] { string.Format(AudioSettings.GetInstance().GetResourceString("CameraErrorFormat"), -1) }, Click(main, "menuStop_Click"));
    }

    [Fact]
    public void EffectStringsAndSyncOffsetAreHandedOn()
    {
        Reset();
        using FormMain main = ShowMain();
        List<UpdateItem> items = new List<UpdateItem>();
        // Items are joined by commas using their Label, and a Note is added after a colon. With no
        // items the result is "", one item gives "grayscale", and two give
        // "grayscale,color:burn=0.5;".
        Assert.Equal("", Call(main, "PackageEffectPath", items));
        items.Add(new UpdateItem { Label = "grayscale" });
        Assert.Equal("grayscale", Call(main, "PackageEffectPath", items));
        items.Add(new UpdateItem { Label = "color", Note = "burn=0.5;" });
        Assert.Equal("grayscale,color:burn=0.5;", Call(main, "PackageEffectPath", items));

        Reset(("microphones", "Built-in Microphone\n"));
        Call(main, "LoadAudioInputs", "");
        // The offset is multiplied by 10,000 on start, so -250 becomes -2,500,000. The second
        // click stops the camera again.
        Get<TrackBar>(main, "m_tbSyncOffset").Value = -250;
        Assert.Empty(Click(main, "m_btnStartStop_Click"));
        Assert.Equal(-2500000L, Get<long>(main, "m_lAdjustmentPts"));
        Assert.Empty(Click(main, "m_btnStartStop_Click"));
    }

    [Fact]
    public void ReleaseStopsAtTheFirstFailure()
    {
        Reset(("microphones", "Built-in Microphone\n"));
        using FormMain main = ShowMain();
        // The test builds and opens a manager itself and hands it to the window, so ReleaseCamera
        // can be run on a camera in a known state.
        IntPtr handle = VirtualCameraApi.CreateCameraManager(VirtualCameraApi.DefaultDeviceType, VirtualCameraApi.DefaultCameraType);
        Assert.Equal(0, VirtualCameraApi.InitializeCamera(handle));
        Assert.Equal(0, VirtualCameraApi.OpenCamera(handle, "", 0, "in:Built-in Microphone", 1));
        Set(main, "m_hCameraManager", handle);
        // Not started: Stop fails first, and nothing after it is tried.
        Assert.Equal(1, Call(main, "ReleaseCamera"));
        Assert.Equal(0, VirtualCameraApi.CloseCamera(handle));

        // Opened again and started: everything is released in order.
        Assert.Equal(0, VirtualCameraApi.OpenCamera(handle, "", 0, "in:Built-in Microphone", 1));
        Assert.Equal(0, VirtualCameraApi.StartCamera(handle, 0, 0, 64, 48));
        // ReleaseCamera returns 0 once every step succeeds. StopCamera then gives -1 because the
        // camera is already stopped.
        Assert.Equal(0, Call(main, "ReleaseCamera"));
        Assert.Equal(-1, VirtualCameraApi.StopCamera(handle));
    }
}
