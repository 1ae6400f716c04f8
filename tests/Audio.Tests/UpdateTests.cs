/*
 * Tests the update check and the download windows against LocalServer instances. RunUpdateCheck
 * points the UpdateAddress setting at a manifest and runs AudioSettings.RunAsync while pumping
 * messages, letting WhileModal answer each window it opens. The manifest's lines are a version, a
 * download address, a notes page and then the release note text. The tests cover four cases: a
 * newer version offered and downloaded into the temp folder; no window for an equal, older,
 * unreadable or unreachable manifest; a 404 that keeps the update dialog open; and Stop during a
 * slow download.
 */
using Audio;
using RendaVik;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class UpdateTests
{
    /// <summary>
    /// Runs the start's update check on a UI thread and returns the windows it showed.
    /// </summary>
    private static List<string> RunUpdateCheck(string manifestAddress, Func<Form, DialogResult?> answer, out UpdateInfo offered)
    {
        Setting("UpdateAddress", manifestAddress);
        // With this context, code after each await in RunAsync is posted to this thread's message
        // queue and runs in the DoEvents loop below, as on the program's UI thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        Task<UpdateInfo> check = null;
        List<string> shown = WhileModal(() =>
        {
            check = AudioSettings.GetInstance().RunAsync();
            // DoEvents pumps both those continuations and the WhileModal timer; the modal loop of
            // any window that RunAsync shows does the same.
            while (!check.IsCompleted)
            {
                Application.DoEvents();
            }
        }, answer);
        // Result is read only after the loop saw completion; a faulted task throws here.
        offered = check.Result;
        return shown;
    }

    [Fact]
    public void NewerVersionIsShownAndDownloaded()
    {
        Reset();
        // i * 7 wraps at 256, so the bytes vary, and 300000 of them span several 64 KiB pieces,
        // letting the comparison catch pieces out of order.
        byte[] file = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
        string name = "update-" + Guid.NewGuid().ToString("N") + ".bin";
        // The test expects the download to be saved in the temp folder under the file name from
        // its address.
        string saved = Path.Combine(Path.GetTempPath(), name);
        using LocalServer files = new LocalServer(path => (200, file));
        // The manifest names the file on the same server.
        using LocalServer update = new LocalServer(path => (200, System.Text.Encoding.UTF8.GetBytes("99.0.0.0\n" + files.Address + name + "\n" + files.Address + "notes\nFaster start.\n")));
        string info = null, note = null;
        RunUpdateCheck(update.Address + "manifest.txt", form =>
        {
            if (form is FormUpdateDialog)
            {
                info = Get<Label>(form, "lblInfo").Text;
                note = Get<RichTextBox>(form, "tbReleaseNote").Text;
                Call(form, "BtnDownload_Click", form, EventArgs.Empty);
            }
            // Null means the download click, not WhileModal, must close the dialog, which the last
            // assert checks.
            return null;
        }, out UpdateInfo offered);
        Assert.Equal(string.Format(AudioSettings.GetInstance().GetResourceString("UpdateAvailableFormat"), "99.0.0.0", AudioSettings.GetInstance().GetLocalVersion()), info);
        // Everything after the third manifest line is taken as the release note, line end
        // included.
        Assert.Equal("Faster start.\n", note);
        Assert.Equal(file, File.ReadAllBytes(saved));
        File.Delete(saved);
        Assert.Empty(Application.OpenForms.OfType<FormUpdateDialog>());
    }

    [Fact]
    public void NoDialogWithoutANewerVersion()
    {
        Reset();
        string local = AudioSettings.GetInstance().GetLocalVersion();
        using (LocalServer same = new LocalServer(local + "\nhttp://127.0.0.1:9/a.bin\nhttp://127.0.0.1:9/\n"))
        {
            // Cancel would close and record any window shown, so an empty list proves that none
            // opened for an equal version.
            Assert.Empty(RunUpdateCheck(same.Address + "m", form => DialogResult.Cancel, out UpdateInfo offered));
            Assert.Equal(local, offered.Version);
        }
        using (LocalServer older = new LocalServer("0.9\nhttp://127.0.0.1:9/a.bin\nhttp://127.0.0.1:9/\n"))
        {
            Assert.Empty(RunUpdateCheck(older.Address + "m", form => DialogResult.Cancel, out UpdateInfo offered));
            Assert.False(AudioSettings.GetInstance().IsNewerVersion(offered));
        }
        using (LocalServer unreadable = new LocalServer("<html>not a manifest</html>"))
        {
            Assert.Empty(RunUpdateCheck(unreadable.Address + "m", form => DialogResult.Cancel, out UpdateInfo offered));
            Assert.Null(offered);
        }
        // The test expects nothing from this address: no window and a null result.
        Assert.Empty(RunUpdateCheck("http://127.0.0.1:9/m", form => DialogResult.Cancel, out UpdateInfo unreachable));
        Assert.Null(unreachable);
    }

    [Fact]
    public void MissingFileKeepsTheUpdateDialogOpenWithTheReason()
    {
        Reset();
        using LocalServer server = new LocalServer(path => (404, new byte[0]));
        // The dialog gets its update data directly, so no manifest is needed; every request to
        // this server gets 404.
        FormUpdateDialog dialog = new FormUpdateDialog { updateInfo = new UpdateInfo { Version = "99.0.0.0", ReleaseNote = "", DownloadUrl = server.Address + "missing.bin", Page = server.Address } };
        string reason = null;
        bool stillOpen = false;
        // The outer answer starts the download on its first tick; while the nested WhileModal
        // runs, the outer timer's busy flag holds the outer answer back.
        WhileModal(() => dialog.ShowDialog(), form =>
        {
            if (reason == null)
            {
                // Download, as the user clicks it; Stop once the download dialog shows the reason.
                WhileModal(() => Get<Button>(form, "btnDownload").PerformClick(), download =>
                {
                    if (download is FormDownloadDialog)
                    {
                        reason = Get<Label>(download, "lblMessage").Text;
                    }
                    // The download window is cancelled only once its message names the 404, so the
                    // reason is read first.
                    return reason != null && reason.Contains("404") ? DialogResult.Cancel : null;
                });
                return null;
            }
            // On the next outer tick, the newest modal window should still be the update dialog,
            // which is then cancelled.
            stillOpen = form == dialog;
            return DialogResult.Cancel;
        });
        Assert.Contains("404", reason);
        Assert.True(stillOpen);
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "missing.bin")));
    }

    [Fact]
    public void StopInterruptsTheDownload()
    {
        Reset();
        string name = "big-" + Guid.NewGuid().ToString("N") + ".bin";
        using LocalServer server = new LocalServer(path => (200, new byte[8 * 1024 * 1024]));
        FormDownloadDialog download = new FormDownloadDialog { DownloadUrl = server.Address + name };
        string message = null;
        DialogResult result = DialogResult.None;
        WhileModal(() => result = download.ShowDialog(), form =>
        {
            // Stop is pressed only after some progress, and only once; setting message makes later
            // ticks do nothing.
            if (Get<ProgressBar>(form, "prgbarProgress").Value > 0 && message == null)
            {
                Call(form, "BtnStopDownload_Click", form, EventArgs.Empty);
                message = Get<Label>(form, "lblMessage").Text;
            }
            return null;
        });
        // Any result but OK is accepted, as long as no partial file is left in the temp folder.
        Assert.NotEqual(DialogResult.OK, result);
        Assert.NotNull(message);
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), name)));
    }
}
