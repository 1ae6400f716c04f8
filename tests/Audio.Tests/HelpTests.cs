/*
 * Covers the help and exit actions: the about box text, the update check against a local server
 * and against an unreachable port, closing the main window, and the profile store's check for
 * whether a file exists.
 */
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class HelpTests
{
    [Fact]
    public void AboutShowsTitleVersionAndDescription()
    {
        Reset();
        using FormMain main = ShowMain();
        // Exactly one message is shown: the title, a space, the local version, a new line, then
        // the description.
        List<string> said = WhileModal(() => Call(main, "menuCommand10_Click", main, EventArgs.Empty), form => DialogResult.OK);
        AudioSettings settings = AudioSettings.GetInstance();
        Assert.Equal(new[] { settings.GetTitle() + " " + settings.GetLocalVersion() + Environment.NewLine + settings.GetDescription() }, said);
        Assert.Contains("1.0.0", said[0]);
    }

    [Fact]
    public void CheckForUpdatesSaysUpToDateOrUnreachable()
    {
        Reset();
        // Work that resumes through the current synchronization context is posted to this thread's
        // message loop, which the DoEvents loop below pumps.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        AudioSettings settings = AudioSettings.GetInstance();
        using LocalServer server = new LocalServer(settings.GetLocalVersion() + "\nhttp://127.0.0.1:9/a.bin\nhttp://127.0.0.1:9/\n");
        foreach ((string address, string expected) in new[] { (server.Address + "m", "UpToDate"), ("http://127.0.0.1:9/m", "UpdateServerUnreachable") })
        {
            Setting("UpdateAddress", address);
            bool answered = false;
            List<string> said = WhileModal(() =>
            {
                settings.RunCommand6();
                // Messages are pumped until a box has been answered or 10 seconds have passed.
                for (DateTime end = DateTime.Now.AddSeconds(10); !answered && DateTime.Now < end;)
                {
                    Application.DoEvents();
                }
            }, form => (answered = true) ? DialogResult.OK : null);
            Assert.Equal(new[] { settings.GetResourceString(expected) }, said);
        }
    }

    [Fact]
    public void ExitClosesTheWindow()
    {
        Reset();
        FormMain main = ShowMain();
        Call(main, "menuExit_Click", main, EventArgs.Empty);
        // Exiting disposes the main window.
        Assert.True(main.IsDisposed);
    }

    [Fact]
    public void ProfileCheckTellsWhetherTheFileExists()
    {
        string existing = Path.GetTempFileName();
        // Result blocks until the check finishes. A deleted file and a null path both give false.
        Assert.True(ProfileStore.GetInstance().CheckExistsAsync(existing).Result);
        File.Delete(existing);
        Assert.False(ProfileStore.GetInstance().CheckExistsAsync(existing).Result);
        Assert.False(ProfileStore.GetInstance().CheckExistsAsync(null).Result);
    }
}
