using System.Reflection;
using Microsoft.Win32;
using VirtualCameraApplication;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Audio.Tests;

internal static class TestHelpers
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Fresh settings, and a fresh state folder for the native stand-ins holding the given files.
    /// </summary>
    public static string Reset(params (string File, string Text)[] files)
    {
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\AudioVirtualCamera", false);
        string folder = Path.Combine(Path.GetTempPath(), "audio-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("AUDIO_STUB_STATE", folder);
        foreach ((string file, string text) in files)
        {
            File.WriteAllText(Path.Combine(folder, file), text);
        }
        return folder;
    }

    private static MemberInfo Find(Type type, string name)
    {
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
            return ((MethodInfo)Find(target.GetType(), method)).Invoke(target, args);
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException;
        }
    }

    public static T Get<T>(object target, string field)
    {
        return (T)((FieldInfo)Find(target.GetType(), field)).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        ((FieldInfo)Find(target.GetType(), field)).SetValue(target, value);
    }

    /// <summary>
    /// Shows the main window as the program does, but without its first-paint work (licence
    /// prompt, update check), which later tests run on their own.
    /// </summary>
    public static FormMain ShowMain()
    {
        FormMain form = new FormMain();
        form.Show();
        Set(form, "m_bStarted", false);
        return form;
    }
}
