using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
using RendaVik;

namespace LorsaTec.CommonCode.CSharp;

/// <summary>
/// The settings store of the program: every setting is a value under
/// HKEY_CURRENT_USER\Software\&lt;product name&gt;, with its default given in code where it is read.
/// </summary>
public class GTAppConfiguration
{
    private static GTAppConfiguration current;

    protected GTAppConfiguration()
    {
        current = this;
    }

    public static GTAppConfiguration GetInstance()
    {
        return current;
    }

    public virtual int GetDefaultBufferSize()
    {
        return GTAppUtility.GetDefaultBufferSize();
    }

    public virtual string GetTitle()
    {
        return GetConfiguredTitle();
    }

    public virtual string GetDescription()
    {
        return GetConfiguredDescription();
    }

    public string GetApplicationName()
    {
        return GetType().Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? GetType().Assembly.GetName().Name;
    }

    public string GetConfiguredTitle()
    {
        return GetType().Assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
    }

    public string GetConfiguredDescription()
    {
        return GetType().Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;
    }

    public string GetLocalVersion()
    {
        return GetType().Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// Texts come from the program's string resource; a missing key gives the empty string.
    /// </summary>
    public string GetLocalizedText(string key)
    {
        return new ResourceManager(App.StringTable.GetString89(), GetType().Assembly).GetString(key) ?? App.StringTable.GetString62();
    }

    public string GetConfiguredFolder()
    {
        return ReadSetting("OutputFolder", App.StringTable.GetString62());
    }

    public string GetDefaultFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), GetApplicationName());
    }

    /// <summary>
    /// The folder where the program keeps its own data (licence file and the like).
    /// </summary>
    public string GetDataFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetApplicationName());
    }

    public int GetQualityIndex()
    {
        return ReadSetting("QualityIndex", 0);
    }

    public bool IsAutoStartEnabled()
    {
        return ReadSetting("AutoStart", false);
    }

    public bool IsProfileSyncEnabled()
    {
        return ReadSetting("ProfileSync", false);
    }

    /// <summary>
    /// Hands an address to the shell; a shell that cannot open it is ignored.
    /// </summary>
    public void OpenPage(string address)
    {
        try
        {
            Process.Start(address);
        }
        catch (Win32Exception)
        {
        }
    }

    /// <summary>
    /// Reads the update manifest at the update address: the version on its first line, the
    /// download address on the second, the page about the update on the third and the release
    /// note on the lines after. Returns null when the server cannot be reached or the manifest
    /// cannot be read.
    /// </summary>
    public UpdateInfo ReadUpdateManifest()
    {
        try
        {
            using WebClient client = new WebClient();
            string[] lines = client.DownloadString(ReadSetting("UpdateAddress", "https://www.example.com/update/manifest.txt")).Replace("\r", "").Split(new[] { '\n' }, 4);
            if (lines.Length >= 3 && Version.TryParse(lines[0].Trim(), out Version version))
            {
                return new UpdateInfo { Version = version.ToString(), DownloadUrl = lines[1].Trim(), Page = lines[2].Trim(), ReleaseNote = lines.Length > 3 ? lines[3] : "" };
            }
        }
        catch (WebException)
        {
        }
        return null;
    }

    public bool IsNewerVersion(UpdateInfo update)
    {
        return update != null && new Version(update.Version) > new Version(GetLocalVersion());
    }

    /// <summary>
    /// Reads the manifest in the background and, when it offers a newer version, shows the update
    /// dialog on the calling (UI) thread. Returns what the manifest offered, or null.
    /// </summary>
    public async Task<UpdateInfo> RunAsync()
    {
        UpdateInfo update = await Task.Run(ReadUpdateManifest);
        if (IsNewerVersion(update))
        {
            new FormUpdateDialog { updateInfo = update }.ShowDialog();
        }
        return update;
    }

    private RegistryKey OpenSettings()
    {
        return Registry.CurrentUser.CreateSubKey(@"Software\" + GetApplicationName());
    }

    protected string ReadSetting(string name, string defaultValue)
    {
        using RegistryKey key = OpenSettings();
        return key.GetValue(name) as string ?? defaultValue;
    }

    protected int ReadSetting(string name, int defaultValue)
    {
        using RegistryKey key = OpenSettings();
        return key.GetValue(name) is int value ? value : defaultValue;
    }

    protected bool ReadSetting(string name, bool defaultValue)
    {
        return ReadSetting(name, defaultValue ? 1 : 0) != 0;
    }

    protected void WriteSetting(string name, object value)
    {
        using RegistryKey key = OpenSettings();
        key.SetValue(name, value is bool flag ? (flag ? 1 : 0) : value);
    }
}

public class GTAppUtility
{
    public static int GetDefaultBufferSize()
    {
        return 4096;
    }
}

public class GTAppNetworkHelpCenter
{
    public virtual string GetTitle()
    {
        return App.StringTable.GetString62();
    }

    /// <summary>
    /// Tells in the background whether the file exists; no file name gives false.
    /// </summary>
    public Task<bool> CheckExistsAsync(string file)
    {
        return Task.Run(() => !string.IsNullOrEmpty(file) && File.Exists(file));
    }
}
