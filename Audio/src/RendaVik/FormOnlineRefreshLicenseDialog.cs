/*
 * Dialog that asks the license server for a refresh on its first paint after loading and shows the
 * reply in a text box. The Close button returns OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using App;
using Audio;

namespace RendaVik;

public partial class FormOnlineRefreshLicenseDialog : Form
{
	private IContainer components;

	private RichTextBox txtContent;

	private Button btnClose;

	/// <summary>
	/// Cleared before the request, so repaints don't repeat it. The call blocks the UI thread
	/// during Paint.
	/// </summary>
	private bool refreshPending = true;

	public FormOnlineRefreshLicenseDialog()
	{
		InitializeComponent();
	}

	private void BtnClose_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.OK;
		Close();
	}

	private void FormOnlineRefreshLicenseDialog_Paint(object sender, PaintEventArgs e)
	{
		if (refreshPending)
		{
			refreshPending = false;
			// The reply text is shown as returned, with no check made here.
			txtContent.Text = AudioSettings.GetInstance().AskLicenseServer("refresh");
		}
	}

	private void FormOnlineRefreshLicenseDialog_Load(object sender, EventArgs e)
	{
		refreshPending = true;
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
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormOnlineRefreshLicenseDialog));
		txtContent = new RichTextBox();
		btnClose = new Button();
		SuspendLayout();
		componentResourceManager.ApplyResources(txtContent, StringTable.GetString77());
		txtContent.Name = StringTable.GetString77();
		btnClose.DialogResult = DialogResult.Cancel;
		componentResourceManager.ApplyResources(btnClose, StringTable.GetString78());
		btnClose.Name = StringTable.GetString78();
		btnClose.UseVisualStyleBackColor = true;
		btnClose.Click += new EventHandler(BtnClose_Click);
		componentResourceManager.ApplyResources(this, StringTable.GetString75());
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btnClose;
		Controls.Add(btnClose);
		Controls.Add(txtContent);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.GetString79();
		Load += new EventHandler(FormOnlineRefreshLicenseDialog_Load);
		Paint += new PaintEventHandler(FormOnlineRefreshLicenseDialog_Paint);
		ResumeLayout(false);
	}
}
