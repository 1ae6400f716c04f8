/*
 * Presents an available update described by an UpdateInfo the caller sets before showing the
 * dialog. The user can download it through FormDownloadDialog, open its page, or cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using App;
using Audio;

namespace RendaVik;

/// <summary>
/// What the update manifest offers.
/// </summary>
public class UpdateInfo
{
	public string Version;

	public string ReleaseNote;

	public string DownloadUrl;

	public string Page;
}

public partial class FormUpdateDialog : Form
{
	/// <summary>
	/// Load skips filling the text when this is null, but the Download and page buttons read it
	/// directly.
	/// </summary>
	public UpdateInfo updateInfo;

	private IContainer components;

	private Label lblInfo;

	private RichTextBox tbReleaseNote;

	private Label label1;

	private Label lblDoClarify;

	private Button btnDownload;

	private Button btnCancel;

	private Button btnUrlUpdate;

	public FormUpdateDialog()
	{
		InitializeComponent();
	}

	private void FormUpdateDialog_Load(object sender, EventArgs e)
	{
		if (updateInfo != null)
		{
			string newVersion = updateInfo.Version;
			string releaseNote = updateInfo.ReleaseNote;
			string localVersion = AudioSettings.GetInstance().GetLocalVersion();
			// The format string receives the new version as argument 0 and the local version as
			// argument 1.
			string text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString18()), newVersion, localVersion);
			lblInfo.Text = text;
			tbReleaseNote.Text = releaseNote;
		}
	}

	private void BtnDownload_Click(object sender, EventArgs e)
	{
		using FormDownloadDialog download = new FormDownloadDialog
		{
			DownloadUrl = updateInfo.DownloadUrl
		};
		// Only a finished download closes this dialog; if the download dialog is stopped, control
		// returns here with this dialog still open.
		if (download.ShowDialog() == DialogResult.OK)
		{
			Close();
		}
	}

	private void BtnUrlUpdate_Click(object sender, EventArgs e)
	{
		// The page is opened and the dialog closes with no result check.
		AudioSettings.GetInstance().OpenPage(updateInfo.Page);
		Close();
	}

	private void BtnCancel_Click(object sender, EventArgs e)
	{
		Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormUpdateDialog));
		lblInfo = new Label();
		tbReleaseNote = new RichTextBox();
		label1 = new Label();
		lblDoClarify = new Label();
		btnDownload = new Button();
		btnCancel = new Button();
		btnUrlUpdate = new Button();
		SuspendLayout();
		componentResourceManager.ApplyResources(lblInfo, StringTable.GetString81());
		lblInfo.Name = StringTable.GetString81();
		tbReleaseNote.BorderStyle = BorderStyle.None;
		componentResourceManager.ApplyResources(tbReleaseNote, StringTable.GetString82());
		tbReleaseNote.Name = StringTable.GetString82();
		tbReleaseNote.ReadOnly = true;
		componentResourceManager.ApplyResources(label1, StringTable.GetString83());
		label1.Name = StringTable.GetString83();
		componentResourceManager.ApplyResources(lblDoClarify, StringTable.GetString84());
		lblDoClarify.Name = StringTable.GetString84();
		componentResourceManager.ApplyResources(btnDownload, StringTable.GetString85());
		btnDownload.Name = StringTable.GetString85();
		btnDownload.UseVisualStyleBackColor = true;
		btnDownload.Click += new EventHandler(BtnDownload_Click);
		btnCancel.DialogResult = DialogResult.Cancel;
		componentResourceManager.ApplyResources(btnCancel, StringTable.GetString86());
		btnCancel.Name = StringTable.GetString86();
		btnCancel.UseVisualStyleBackColor = true;
		btnCancel.Click += new EventHandler(BtnCancel_Click);
		btnUrlUpdate.DialogResult = DialogResult.Ignore;
		componentResourceManager.ApplyResources(btnUrlUpdate, StringTable.GetString87());
		btnUrlUpdate.Name = StringTable.GetString87();
		btnUrlUpdate.UseVisualStyleBackColor = true;
		btnUrlUpdate.Click += new EventHandler(BtnUrlUpdate_Click);
		AcceptButton = btnDownload;
		componentResourceManager.ApplyResources(this, StringTable.GetString75());
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btnCancel;
		Controls.Add(btnUrlUpdate);
		Controls.Add(btnCancel);
		Controls.Add(btnDownload);
		Controls.Add(lblDoClarify);
		Controls.Add(label1);
		Controls.Add(tbReleaseNote);
		Controls.Add(lblInfo);
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.GetString88();
		Load += new EventHandler(FormUpdateDialog_Load);
		ResumeLayout(false);
		PerformLayout();
	}
}
