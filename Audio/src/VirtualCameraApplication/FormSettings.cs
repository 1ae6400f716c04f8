/*
 * Settings dialog that copies values from the AudioSettings singleton into its controls on Load
 * and writes them back on Accept. The capture-screen option is read through IsRegistered and
 * written straight to a registry value, and only after the user clicked that box. Crop height is
 * shown as an amount plus a direction and stored as one signed integer. Defaults only resets
 * controls, and Cancel closes without saving.
 */
using Audio;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VirtualCameraApplication
{
    public partial class FormSettings : Form
    {
        /// <summary>
        /// Set only by a user click on the capture-screen box; programmatic Checked changes in
        /// LoadSettings and SetupDefaults raise no Click.
        /// </summary>
        private bool m_bAccept;

        private IContainer m_cComponents;

        private BackgroundWorker m_cLoader;

        private CheckBox m_cCheckCaptureHandle;
        private CheckBox m_cCheckCaptureScreen;
        private CheckBox m_cCheckCaptureRemote;
        private CheckBox m_cCheckCaptureNvidia;
        private Button m_cButtonAccept;
        private Button m_cButtonCancel;
        private Button m_cButtonDefaults;
        private Button m_cButtonHotKey;
        private CheckBox m_cCheckTrimmimg;
        private GroupBox m_cGroupBoxDuplicated;
        private ComboBox m_cDuplicatedOption;
        private Label m_cLabel;
        private CheckBox m_cCheckDemoAds;
        private GroupBox m_cGroupBoxCrop;
        private ComboBox m_cCropDirection;
        private Label m_cLabel2;
        private Label m_cLabel1;
        private NumericUpDown m_cCropHeight;
        private Label m_cLabel3;

        public FormSettings()
        {
            InitializeComponent();
        }
        [EventBinding(1)]
        private void FormSettings_Load(object sender, EventArgs e)
        {
            LoadSettings();
        }
        [EventBinding(1)]
        private void m_cButtonAccept_Click(object sender, EventArgs e)
        {
            SaveSettings();
            Close();
        }
        [EventBinding(1)]
        private void m_cButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        [EventBinding(1)]
        private void m_cButtonDefaults_Click(object sender, EventArgs e)
        {
            SetupDefaults();
        }

        /// <summary>
        /// Writes every control back to the settings. The screen value is written or removed only
        /// when the user clicked its box; the crop is stored negative for the second direction.
        /// </summary>
        private void SaveSettings()
        {
            AudioSettings settings = AudioSettings.GetInstance();
            settings.SetDuplicatedOptionValue(m_cDuplicatedOption.SelectedIndex);
            settings.SetShowDemoAdvertisement(m_cCheckDemoAds.Checked);
            settings.SetCaptureHandle(m_cCheckCaptureHandle.Checked);
            settings.SetCaptureNvidia(m_cCheckCaptureNvidia.Checked);
            settings.SetCaptureRemote(m_cCheckCaptureRemote.Checked);
            settings.SetCaptureTrimming(m_cCheckTrimmimg.Checked);
            // Without a click the registry is left as it was, so opening and accepting the dialog
            // never adds or removes the value by itself.
            if (m_bAccept)
            {
                if (m_cCheckCaptureScreen.Checked)
                {
                    Microsoft.Win32.Registry.SetValue(App.StringTable.GetString102(), App.StringTable.GetString103(), 1);
                }
                else
                {
                    // Registry.SetValue takes a key name that includes its root, while OpenSubKey
                    // on CurrentUser needs a path relative to it, so everything up to and
                    // including the first backslash is dropped.
                    string path = App.StringTable.GetString102().Substring(App.StringTable.GetString102().IndexOf('\\') + 1);
                    using Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
                    // A missing key yields null and the call is skipped; passing false means an
                    // absent value raises no exception.
                    key?.DeleteValue(App.StringTable.GetString103(), false);
                }
            }
            int crop = (int)m_cCropHeight.Value;
            // Example: direction index 1 with height 250 stores -250, index 0 stores 250; zero
            // loads back as index 0 whichever direction was chosen.
            settings.SetCropHeight(m_cCropDirection.SelectedIndex == 1 ? -crop : crop);
        }

        private void UpdateCropState()
        {
        }

        private void LoadSettings()
        {
            var iDuplicatedOption = AudioSettings.GetInstance().DuplicatedOptionValue();
            m_cDuplicatedOption.SelectedIndex = iDuplicatedOption;

            var bCheckDemoAds = AudioSettings.GetInstance().ShowDemoAdvertisement();
            m_cCheckDemoAds.Checked = bCheckDemoAds;

            var bCheckCaptureHandle = AudioSettings.GetInstance().CaptureHandle();
            m_cCheckCaptureHandle.Checked = bCheckCaptureHandle;

            var bCheckCaptureScreen = AudioSettings.GetInstance().IsRegistered();
            m_cCheckCaptureScreen.Checked = bCheckCaptureScreen;

            var bCheckCaptureNvidia = AudioSettings.GetInstance().CaptureNvidia();
            m_cCheckCaptureNvidia.Checked = bCheckCaptureNvidia;

            var bCheckCaptureRemote = AudioSettings.GetInstance().CaptureRemote();
            m_cCheckCaptureRemote.Checked = bCheckCaptureRemote;

            var bCheckTrimming = AudioSettings.GetInstance().CaptureTrimming();
            m_cCheckTrimmimg.Checked = bCheckTrimming;

            var iCropHeight = AudioSettings.GetInstance().GetCropHeight();
            // The sign picks the direction and the magnitude goes to the spin box, so -250 becomes
            // index 1 and 250; a magnitude above the control's Maximum of 10000 makes the
            // assignment throw.
            if (iCropHeight >= 0)
            {
                m_cCropDirection.SelectedIndex = 0;
                m_cCropHeight.Value = iCropHeight;
                UpdateCropState();
            }
            else
            {
                m_cCropDirection.SelectedIndex = 1;
                m_cCropHeight.Value = -iCropHeight;
                UpdateCropState();
            }
        }
        private void SetupDefaults()
        {
            // Trimming, demo ads and the duplicated option keep their current values.
            m_cCheckCaptureHandle.Checked = true;
            m_cCheckCaptureScreen.Checked = false;
            m_cCheckCaptureNvidia.Checked = true;
            m_cCheckCaptureRemote.Checked = false;
            m_cCropHeight.Value = 0m;
            // Setting SelectedIndex to 0 throws on an empty item list, so the direction is reset
            // only when items exist.
            if (m_cCropDirection.Items.Count > 0)
            {
                m_cCropDirection.SelectedIndex = 0;
                UpdateCropState();
            }
        }
        [EventBinding(1)]
        private void m_cCheckCaptureScreen_Click(object sender, EventArgs e)
        {
            m_bAccept = true;
        }
        [EventBinding(1)]
        private void m_cCropHeight_ValueChanged(object sender, EventArgs e)
        {
            // Clamps to 0..3000, tighter than the Maximum of 10000, so typing 5000 becomes 3000;
            // the assignment raises ValueChanged once more, but the value is then in range and
            // nothing changes.
            if (m_cCropHeight.Value > 3000m)
            {
                m_cCropHeight.Value = 3000m;
            }
            if (m_cCropHeight.Value < 0m)
            {
                m_cCropHeight.Value = 0m;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_cComponents != null))
            {
                m_cComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the Load, button Click, capture-screen Click and crop ValueChanged handlers;
        /// layout stays suspended while controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSettings));
            m_cLoader = new BackgroundWorker();
            m_cCheckCaptureHandle = new CheckBox();
            m_cCheckCaptureScreen = new CheckBox();
            m_cCheckCaptureRemote = new CheckBox();
            m_cCheckCaptureNvidia = new CheckBox();
            m_cButtonAccept = new Button();
            m_cButtonCancel = new Button();
            m_cButtonDefaults = new Button();
            m_cButtonHotKey= new Button();
            m_cCheckTrimmimg = new CheckBox();
            m_cGroupBoxDuplicated = new GroupBox();
            m_cCheckDemoAds = new CheckBox();
            m_cDuplicatedOption= new ComboBox();
            m_cLabel = new Label();
            m_cGroupBoxCrop = new GroupBox();
            m_cLabel2 = new Label();
            m_cLabel1 = new Label();
            m_cCropHeight= new NumericUpDown();
            m_cCropDirection= new ComboBox();
            m_cLabel3 = new Label();
            m_cGroupBoxDuplicated.SuspendLayout();
            m_cGroupBoxCrop.SuspendLayout();
            (m_cCropHeight).BeginInit();
            SuspendLayout();
            resources.ApplyResources(m_cCheckCaptureHandle, "m_cCheckCaptureHandle");
            m_cCheckCaptureHandle.Name = "m_cCheckCaptureHandle";
            m_cCheckCaptureHandle.UseVisualStyleBackColor = true;
            resources.ApplyResources(m_cCheckCaptureScreen, "m_cCheckCaptureScreen");
            m_cCheckCaptureScreen.Name = "m_cCheckCaptureScreen";
            m_cCheckCaptureScreen.UseVisualStyleBackColor = true;
            m_cCheckCaptureScreen.Click += new EventHandler(m_cCheckCaptureScreen_Click);
            resources.ApplyResources(m_cCheckCaptureRemote, "m_cCheckCaptureRemote");
            m_cCheckCaptureRemote.Name = "m_cCheckCaptureRemote";
            m_cCheckCaptureRemote.UseVisualStyleBackColor = true;
            resources.ApplyResources(m_cCheckCaptureNvidia, "m_cCheckCaptureNvidia");
            m_cCheckCaptureNvidia.Name = "m_cCheckCaptureNvidia";
            m_cCheckCaptureNvidia.UseVisualStyleBackColor = true;
            resources.ApplyResources(m_cButtonAccept, "m_cButtonAccept");
            m_cButtonAccept.Name = "m_cButtonAccept";
            m_cButtonAccept.UseVisualStyleBackColor = true;
            m_cButtonAccept.Click += new EventHandler(this.m_cButtonAccept_Click);
            m_cButtonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(m_cButtonCancel, "m_cButtonCancel");
            m_cButtonCancel.Name = "m_cButtonCancel";
            m_cButtonCancel.UseVisualStyleBackColor = true;
            m_cButtonCancel.Click += new EventHandler(m_cButtonCancel_Click);
            resources.ApplyResources(m_cButtonDefaults, "m_cButtonDefaults");
            m_cButtonDefaults.Name = "m_cButtonDefaults";
            m_cButtonDefaults.UseVisualStyleBackColor = true;
            m_cButtonDefaults.Click += new EventHandler(m_cButtonDefaults_Click);
            resources.ApplyResources(m_cButtonHotKey, "m_cButtonHotKey");
            m_cButtonHotKey.Name = "m_cButtonHotKey";
            m_cButtonHotKey.UseVisualStyleBackColor = true;
            resources.ApplyResources(m_cCheckTrimmimg, "m_cCheckTrimmimg");
            m_cCheckTrimmimg.Name = "m_cCheckTrimmimg";
            m_cCheckTrimmimg.UseVisualStyleBackColor = true;
            m_cGroupBoxDuplicated.Controls.Add(m_cCheckDemoAds);
            m_cGroupBoxDuplicated.Controls.Add(m_cDuplicatedOption);
            m_cGroupBoxDuplicated.Controls.Add(m_cLabel);
            resources.ApplyResources(m_cGroupBoxDuplicated, "m_cGroupBoxDuplicated");
            m_cGroupBoxDuplicated.Name = "m_cGroupBoxDuplicated";
            m_cGroupBoxDuplicated.TabStop = false;
            resources.ApplyResources(m_cCheckDemoAds, "m_cCheckDemoAds");
            m_cCheckDemoAds.Name = "m_cCheckDemoAds";
            m_cCheckDemoAds.UseVisualStyleBackColor = true;

            m_cDuplicatedOption.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cDuplicatedOption.FormattingEnabled = true;
            m_cDuplicatedOption.Items.AddRange(new object[] {
            resources.GetString("m_cDuplicatedOption.Items"),
            resources.GetString("m_cDuplicatedOption.Items1"),
            });
            resources.ApplyResources(m_cDuplicatedOption, "m_cDuplicatedOption");
            m_cDuplicatedOption.Name = "m_cDuplicatedOption";
            resources.ApplyResources(m_cLabel, "m_cLabel");
            m_cLabel.Name = "m_cLabel";
            m_cGroupBoxCrop.Controls.Add(m_cLabel2);
            m_cGroupBoxCrop.Controls.Add(m_cLabel1);
            m_cGroupBoxCrop.Controls.Add(m_cCropHeight);
            m_cGroupBoxCrop.Controls.Add(m_cCropDirection);
            m_cGroupBoxCrop.Controls.Add(m_cLabel3);
            resources.ApplyResources(m_cGroupBoxCrop, "m_cGroupBoxCrop");
            m_cGroupBoxCrop.Name = "m_cGroupBoxCrop";
            m_cGroupBoxCrop.TabStop = false;
            resources.ApplyResources(m_cLabel2, "m_cLabel2");
            m_cLabel2.Name = "m_cLabel2";

            resources.ApplyResources(m_cLabel1, "m_cLabel1");
            m_cLabel1.Name = "m_cLabel1";
            m_cCropHeight.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(m_cCropHeight, "m_cCropHeight");
            m_cCropHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            m_cCropHeight.Name = "m_cCropHeight";
            m_cCropHeight.ValueChanged += new EventHandler(m_cCropHeight_ValueChanged);
            m_cCropDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cCropDirection.FormattingEnabled = true;
            m_cCropDirection.Items.AddRange(new object[] {
            resources.GetString("m_cCropDirection.Items"),
            resources.GetString("m_cCropDirection.Items1")});
            resources.ApplyResources(m_cCropDirection, "m_cCropDirection");
            m_cCropDirection.Name = "m_cCropDirection";
            resources.ApplyResources(m_cLabel3, "m_cLabel3");
            m_cLabel3.Name = "m_cLabel3";
            AcceptButton = m_cButtonAccept;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_cButtonCancel;
            Controls.Add(m_cGroupBoxCrop);
            Controls.Add(m_cCheckTrimmimg);
            Controls.Add(m_cButtonHotKey);
            Controls.Add(m_cButtonDefaults);
            Controls.Add(m_cButtonCancel);
            Controls.Add(m_cButtonAccept);
            Controls.Add(m_cCheckCaptureNvidia);
            Controls.Add(m_cCheckCaptureRemote);
            Controls.Add(m_cCheckCaptureScreen);
            Controls.Add(m_cCheckCaptureHandle);
            Controls.Add(m_cGroupBoxDuplicated);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSettings";
            Load += new EventHandler(FormSettings_Load);
            m_cGroupBoxDuplicated.ResumeLayout(false);
            m_cGroupBoxDuplicated.PerformLayout();
            m_cGroupBoxCrop.ResumeLayout(false);
            m_cGroupBoxCrop.PerformLayout();
            (m_cCropHeight).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
