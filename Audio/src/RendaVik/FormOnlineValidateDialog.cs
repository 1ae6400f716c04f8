/*
 * Dialog that asks the license server to validate on its first paint after loading and shows the
 * reply in a text box. The Close button returns OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using App;
using Audio;

namespace RendaVik;

public partial class FormOnlineValidateDialog : Form
{
	private IContainer components;

	private RichTextBox txtContent;

	private Button btnClose;

	private bool validatePending = true;

	public FormOnlineValidateDialog()
	{
		InitializeComponent();
	}

	private void FormOnlineValidateDialog_Load(object sender, EventArgs e)
	{
		validatePending = true;
	}

	private void FormOnlineValidateDialog_Paint(object sender, PaintEventArgs e)
	{
		if (validatePending)
		{
			// Cleared before the request, so later repaints don't ask again. The call runs on the
			// UI thread inside Paint.
			validatePending = false;
			txtContent.Text = AudioSettings.GetInstance().AskLicenseServer("validate");
		}
	}

	private void BtnClose_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.OK;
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
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormOnlineValidateDialog));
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
		FormBorderStyle = FormBorderStyle.Fixed3D;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.GetString80();
		Load += new EventHandler(FormOnlineValidateDialog_Load);
		Paint += new PaintEventHandler(FormOnlineValidateDialog_Paint);
		ResumeLayout(false);
	}
}
