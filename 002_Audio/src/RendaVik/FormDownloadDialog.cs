using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using App;

namespace RendaVik;

public partial class FormDownloadDialog : Form
{
	public string DownloadUrl;

	private HttpWebRequest request;

	private HttpWebResponse response;

	/// <summary>
	/// The download starts on the first Paint of the stop button rather than in Load, so the dialog
	/// is already visible while the transfer runs.
	/// </summary>
	private bool startPending;

	private IContainer components;

	private Label lblMessage;

	private ProgressBar prgbarProgress;

	private Label lblClickStop;

	private Button btnStopDownload;

	public FormDownloadDialog()
	{
		InitializeComponent();
	}

	private void FormDownloadDialog_Load(object sender, EventArgs e)
	{
		lblMessage.Text = StringTable.GetString62();
		prgbarProgress.Value = 0;
		startPending = true;
	}

	private void BtnStopDownload_Paint(object sender, PaintEventArgs e)
	{
		if (startPending)
		{
			// Cleared before downloading so that repaints during the download cannot start it a
			// second time.
			startPending = false;
			// A null URL, or one equal to the default string, skips the download, and the dialog
			// result is left unchanged.
			if (DownloadUrl != null && DownloadUrl.CompareTo(StringTable.GetString62()) != 0 && DownloadFile(DownloadUrl) == 0)
			{
				base.DialogResult = DialogResult.OK;
			}
		}
	}

	private void BtnStopDownload_Click(object sender, EventArgs e)
	{
		// Closing the response interrupts a transfer that is in progress before the form closes.
		if (response != null)
		{
			response.Close();
		}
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
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormDownloadDialog));
		lblMessage = new Label();
		prgbarProgress = new ProgressBar();
		lblClickStop = new Label();
		btnStopDownload = new Button();
		SuspendLayout();
		componentResourceManager.ApplyResources(lblMessage, StringTable.GetString71());
		lblMessage.Name = StringTable.GetString71();
		componentResourceManager.ApplyResources(prgbarProgress, StringTable.GetString72());
		prgbarProgress.Name = StringTable.GetString72();
		componentResourceManager.ApplyResources(lblClickStop, StringTable.GetString73());
		lblClickStop.Name = StringTable.GetString73();
		btnStopDownload.DialogResult = DialogResult.Cancel;
		componentResourceManager.ApplyResources(btnStopDownload, StringTable.GetString74());
		btnStopDownload.Name = StringTable.GetString74();
		btnStopDownload.UseVisualStyleBackColor = true;
		btnStopDownload.Click += new EventHandler(BtnStopDownload_Click);
		btnStopDownload.Paint += new PaintEventHandler(BtnStopDownload_Paint);
		componentResourceManager.ApplyResources(this, StringTable.GetString75());
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btnStopDownload;
		Controls.Add(btnStopDownload);
		Controls.Add(lblClickStop);
		Controls.Add(prgbarProgress);
		Controls.Add(lblMessage);
		FormBorderStyle = FormBorderStyle.Fixed3D;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.GetString76();
		Load += new EventHandler(FormDownloadDialog_Load);
		ResumeLayout(false);
		PerformLayout();
	}
}
