/*
 * Shared helpers for the UI tests. Reset wipes the program's registry settings and points the
 * process at a new state folder, ShowMain opens the main window, and Call, Get and Set reach
 * private members by reflection. WhileModal runs code that blocks in a modal window while a timer
 * answers each window as it appears. LocalServer serves fixed HTTP answers for the update and
 * download tests. All of this touches process-wide state: a registry key, an environment variable,
 * the open forms and the console.
 */
using System.Net;
using System.Reflection;
using Microsoft.Win32;
using VirtualCameraApplication;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Audio.Tests;

internal static class TestHelpers
{
    /// <summary>
    /// Private and public, instance and static, so reflection reaches the windows' private controls
    /// and handlers.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Fresh settings, and a fresh state folder for the native stand-ins holding the given files.
    /// </summary>
    public static string Reset(params (string File, string Text)[] files)
    {
        // False makes a missing key no error, so Reset also works when nothing is stored yet.
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\AudioVirtualCamera", false);
        // Each call gets a new GUID-named folder, so files from an earlier test are never seen;
        // the path is returned so a test can change files while the window runs.
        string folder = Path.Combine(Path.GetTempPath(), "audio-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // Set for the whole process, so a window that is already open reads the new folder on its
        // next lookup.
        Environment.SetEnvironmentVariable("AUDIO_STUB_STATE", folder);
        foreach ((string file, string text) in files)
        {
            File.WriteAllText(Path.Combine(folder, file), text);
        }
        return folder;
    }

    private static MemberInfo Find(Type type, string name)
    {
        // Walks up the base types because GetField and GetMethod do not return private members
        // declared on a base class. A field wins over a method of the same name, and looking up a
        // method by name alone throws AmbiguousMatchException if that level has overloads.
        for (; type != null; type = type.BaseType)
        {
            MemberInfo member = (MemberInfo)type.GetField(name, Members) ?? type.GetMethod(name, Members);
            if (member != null)
            {
                return member;
            }
        }
        throw new MissingMemberException(name);
    }

    public static object Call(object target, string method, params object[] args)
    {
        try
        {
            // Invoke wraps whatever the method throws in TargetInvocationException; the inner
            // exception is rethrown so test failures and Assert.Throws see the real type.
            return ((MethodInfo)Find(target.GetType(), method)).Invoke(target, args);
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException;
        }
    }

    public static T Get<T>(object target, string field)
    {
        // A name that resolves to a method makes the FieldInfo cast throw InvalidCastException.
        return (T)((FieldInfo)Find(target.GetType(), field)).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        ((FieldInfo)Find(target.GetType(), field)).SetValue(target, value);
    }

    /// <summary>
    /// Runs open (which shows a modal window) while a timer hands each newest modal window to
    /// answer: a non-null answer becomes that window's result and closes it. Returns the text of
    /// each window answered (a message box's message, else the window's own text).
    /// </summary>
    public static List<string> WhileModal(Action open, Func<Form, DialogResult?> answer)
    {
        List<string> seen = new List<string>();
        // A Windows Forms timer ticks on the UI thread only while messages are pumped, which the
        // modal loop inside open does, here every 100 ms.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        // After 20 seconds every window found gets Cancel, so a test whose answer never closes its
        // window ends instead of hanging.
        DateTime deadline = DateTime.Now.AddSeconds(20);
        bool busy = false;
        timer.Tick += (sender, e) =>
        {
            // Answer can pump messages itself, through a nested WhileModal or a click that opens a
            // dialog; during that, this flag makes ticks return at once, so only the inner timer
            // answers.
            if (busy)
            {
                return;
            }
            busy = true;
            try
            {
                Answer();
            }
            finally
            {
                busy = false;
            }
        };
        void Answer()
        {
            // The last modal, visible entry in OpenForms is taken as the window the current modal
            // loop is waiting on.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null)
            {
                return;
            }
            DialogResult? result = DateTime.Now > deadline ? DialogResult.Cancel : answer(form);
            if (result != null)
            {
                // A message box form keeps its text in this field; other forms report their
                // caption.
                FieldInfo message = form.GetType().GetField("msgbox_text", Members);
                seen.Add(message != null ? (string)message.GetValue(form) : form.Text);
                // Clicking the button with the wanted result runs its handlers as a user's click
                // would; with no such button, the result is set and the window is closed directly.
                Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == result.Value);
                if (button != null)
                {
                    button.PerformClick();
                }
                else
                {
                    form.DialogResult = result.Value;
                    form.Close();
                }
            }
        }
        timer.Start();
        try
        {
            open();
        }
        finally
        {
            // Disposed even when open throws, so no tick fires into a later test.
            timer.Dispose();
        }
        return seen;
    }

    /// <summary>
    /// A server on 127.0.0.1 that answers every request with the given status and body.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public string Address { get; private set; }
        public readonly List<string> Requests = new List<string>();

        public LocalServer(Func<string, (int Status, byte[] Body)> respond)
        {
            // Tries random ports from 20000 to 39999 until one starts; a port in use raises
            // HttpListenerException, which is swallowed so the loop picks another.
            for (Random random = new Random(); !listener.IsListening;)
            {
                Address = "http://127.0.0.1:" + random.Next(20000, 40000) + "/";
                listener.Prefixes.Clear();
                listener.Prefixes.Add(Address);
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                }
            }
            // Requests are served one at a time on a pool thread; GetContext throws once Dispose
            // closes the listener, which ends the loop.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // Locked because the test thread may read Requests while this thread adds to
                    // it.
                    lock (Requests)
                    {
                        Requests.Add(context.Request.Url.AbsolutePath);
                    }
                    (int status, byte[] body) = respond(context.Request.Url.AbsolutePath);
                    context.Response.StatusCode = status;
                    // The length is set before writing so the client knows the total size up
                    // front.
                    context.Response.ContentLength64 = body.Length;
                    // Long bodies go out in pieces, as from a slow line.
                    try
                    {
                        // The body goes out in 64 KiB pieces, with 20 ms after each when the body
                        // is larger than one piece. For example, 300000 bytes go out in five
                        // pieces over about 100 ms, and 8 MiB in 128 pieces over about 2.6 s.
                        for (int sent = 0; sent < body.Length; sent += 65536)
                        {
                            context.Response.OutputStream.Write(body, sent, Math.Min(65536, body.Length - sent));
                            if (body.Length > 65536)
                            {
                                Thread.Sleep(20);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Reached after a failed write too, so a client that stopped reading does not
                    // end the loop.
                    context.Response.Close();
                }
            });
        }

        public LocalServer(string text) : this(path => (200, System.Text.Encoding.UTF8.GetBytes(text)))
        {
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// Writes one of the program's settings.
    /// </summary>
    public static void Setting(string name, object value)
    {
        // Registry.SetValue creates the key if it is missing, so this works right after Reset
        // deleted it.
        Registry.SetValue(@"HKEY_CURRENT_USER\Software\AudioVirtualCamera", name, value);
    }

    /// <summary>
    /// Shows the main window as the program does, but without its first-paint work (licence
    /// prompt, update check), which later tests run on their own.
    /// </summary>
    public static FormMain ShowMain()
    {
        FormMain form = new FormMain();
        form.Show();
        // Written through reflection after Show returns, so the window runs no start work when its
        // messages are pumped later, such as inside WhileModal.
        Set(form, "m_bStarted", false);
        return form;
    }
}
