/*
 * Modal dialog that downloads one URL into the temporary folder and shows its progress. Load arms
 * a flag, and the first paint of the Stop button runs the whole download on the UI thread, pumping
 * messages between reads. A successful download sets DialogResult to OK, which closes the modal
 * dialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using App;
using Audio;

namespace RendaVik;

public partial class FormDownloadDialog : Form
{
	public string DownloadUrl;

	private HttpWebRequest request;

	private HttpWebResponse response;

	/// <summary>
	/// Set on Load and cleared on the first paint, so the download starts once, after the dialog is
	/// visible.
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
			startPending = false;
			// A null URL, a URL equal to the GetString62 value, or a failed download leaves
			// DialogResult unset, so the dialog stays open showing the message.
			if (DownloadUrl != null && DownloadUrl.CompareTo(StringTable.GetString62()) != 0 && DownloadFile(DownloadUrl) == 0)
			{
				base.DialogResult = DialogResult.OK;
			}
		}
	}

	/// <summary>
	/// Downloads the address into a file of the same name in the temporary folder, moving the
	/// progress bar and the message as bytes arrive. Returns 0 once the whole file is written;
	/// otherwise the reason stays in the message and the partial file is removed.
	/// </summary>
	private int DownloadFile(string url)
	{
		// Uri.LocalPath excludes the query string, so only the path's last segment names the file,
		// and File.Create overwrites any existing file of that name.
		string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
		long done = 0;
		// -1 stands for an unknown length; ContentLength is also -1 when the server sends none,
		// and then the bar never moves.
		long total = -1;
		try
		{
			request = (HttpWebRequest)WebRequest.Create(url);
			response = (HttpWebResponse)request.GetResponse();
			total = response.ContentLength;
			byte[] buffer = new byte[AudioSettings.GetInstance().GetDefaultBufferSize()];
			using (Stream input = response.GetResponseStream())
			using (FileStream output = File.Create(file))
			{
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					output.Write(buffer, 0, read);
					done += read;
					if (total > 0)
					{
						// The percentage is done*100/total, capped at 100; for example, 512 of
						// 2048 bytes gives 25.
						prgbarProgress.Value = (int)Math.Min(100, done * 100 / total);
					}
					lblMessage.Text = string.Format(AudioSettings.GetInstance().GetResourceString("DownloadProgress"), done, total);
					// Lets the Stop button be clicked while the transfer runs.
					Application.DoEvents();
				}
			}
			// A known length that was not matched throws IOException, which the handler below
			// treats like a network error.
			if (total >= 0 && done != total)
			{
				throw new IOException(AudioSettings.GetInstance().GetResourceString("DownloadIncomplete"));
			}
			lblMessage.Text = string.Format(AudioSettings.GetInstance().GetResourceString("DownloadComplete"), file);
			return 0;
		}
		catch (Exception ex) when (ex is WebException || ex is IOException || ex is ObjectDisposedException)
		{
			// Only these three exception types are caught; any other type propagates out of the
			// Paint handler.
			if (File.Exists(file))
			{
				File.Delete(file);
			}
			lblMessage.Text = ex.Message;
			return 1;
		}
		finally
		{
			// The response is released on every path and then cleared, so a later Stop click does
			// not close it again.
			response?.Close();
			response = null;
		}
	}

	private void BtnStopDownload_Click(object sender, EventArgs e)
	{
		if (response != null)
		{
			// Closing the response can make the pending read in DownloadFile fail with one of the
			// caught exceptions.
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
