using App.Forms;
using VirtualCameraApplication.Properties;

namespace VirtualCameraApplication
{
    partial class FormMain
    {
        private BitmapViewer m_videoPreviewView;
        private BitmapViewer m_audioLevelView;
        private Button m_btnRefreshAudio;
        private ToolStripButton m_toolUserGuide;

        private static T Place<T>(T control, Control parent, string text, int x, int y, int width, int height) where T : Control
        {
            control.Text = text;
            control.SetBounds(x, y, width, height);
            parent.Controls.Add(control);
            return control;
        }

        private static ToolStripMenuItem MenuItem(ToolStripMenuItem item, string text, EventHandler click)
        {
            item.Text = text;
            item.Click += click;
            return item;
        }

        private ImageList Images(int size, params Func<Bitmap>[] assets)
        {
            ImageList list = new ImageList(components);
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            foreach (Func<Bitmap> asset in assets)
            {
                list.Images.Add(asset());
            }
            return list;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();

            // Image lists, from the placeholder art.
            Func<Bitmap>[] menuArt = { Resources.BitmapAsset01, Resources.BitmapAsset02, Resources.BitmapAsset03, Resources.BitmapAsset04, Resources.BitmapAsset05, Resources.BitmapAsset06, Resources.BitmapAsset07 };
            Func<Bitmap>[] toolArt = { Resources.BitmapAsset01, Resources.BitmapAsset02, Resources.BitmapAsset03, Resources.BitmapAsset04, Resources.BitmapAsset05, Resources.BitmapAsset08 };
            m_menuImagesSmall = Images(16, menuArt);
            m_menuImagesMedium = Images(24, menuArt);
            m_menuImagesLarge = Images(32, menuArt);
            m_helpMenuImagesSmall = Images(16, menuArt);
            m_helpMenuImagesMedium = Images(24, menuArt);
            m_helpMenuImagesLarge = Images(32, menuArt);
            m_moreMenuImagesSmall = Images(16, menuArt);
            m_moreMenuImagesMedium = Images(24, menuArt);
            m_moreMenuImagesLarge = Images(32, menuArt);
            m_toolImagesSmall = Images(32, toolArt);
            m_toolImagesMedium = Images(48, toolArt);
            m_toolImagesLarge = Images(64, toolArt);
            m_monitorImagesSmall = Images(16, Resources.BitmapAsset09);
            m_monitorImagesMedium = Images(24, Resources.BitmapAsset09);
            m_monitorImagesLarge = Images(32, Resources.BitmapAsset09);

            // Menu.
            m_menu = new MenuStrip();
            m_menuCamera = MenuItem(new ToolStripMenuItem(), "&Camera", NoOp_Click);
            m_menuStart = MenuItem(new ToolStripMenuItem(), "&Start", menuStart_Click);
            m_menuStop = MenuItem(new ToolStripMenuItem(), "S&top", menuStop_Click);
            m_menuStartNow = MenuItem(new ToolStripMenuItem(), "Start &now", menuStartNow_Click);
            m_menuSeparator1 = new ToolStripSeparator();
            m_menuSettings = MenuItem(new ToolStripMenuItem(), "S&ettings...", menuSettings_Click);
            m_menuExit = MenuItem(new ToolStripMenuItem(), "E&xit", menuExit_Click);
            m_menuShutdown = MenuItem(new ToolStripMenuItem(), "Shut &down", menuShutdown_Click);
            m_menuCamera.DropDownItems.AddRange(new ToolStripItem[] { m_menuStart, m_menuStop, m_menuStartNow, m_menuSeparator1, m_menuSettings, m_menuExit, m_menuShutdown });

            m_menuTools = MenuItem(new ToolStripMenuItem(), "&Tools", NoOp_Click);
            m_menuInstallAudio = MenuItem(new ToolStripMenuItem(), "Install virtual &microphone...", menuInstallAudio_Click);
            m_menuInstallVideo = MenuItem(new ToolStripMenuItem(), "Install virtual &camera...", menuInstallVideo_Click);
            m_menuRefreshAudio = MenuItem(new ToolStripMenuItem(), "&Refresh microphones", m_btnRefreshAudio_Click);
            m_menuVideoEffects = MenuItem(new ToolStripMenuItem(), "&Video effects...", EditVideoEffects_Click);
            m_menuSoundEffects = MenuItem(new ToolStripMenuItem(), "&Sound effects...", EditSoundEffects_Click);
            m_menuTools.DropDownItems.AddRange(new ToolStripItem[] { m_menuInstallAudio, m_menuInstallVideo, m_menuRefreshAudio, m_menuVideoEffects, m_menuSoundEffects });

            m_menuLicence = MenuItem(new ToolStripMenuItem(), "&Licence", NoOp_Click);
            m_menuRegister = MenuItem(new ToolStripMenuItem(), "&Register...", menuRegister_Click);
            m_menuPurchase = MenuItem(new ToolStripMenuItem(), "&Buy...", menuPurchase_Click);
            m_menuUpgrade = MenuItem(new ToolStripMenuItem(), "&Upgrade...", menuCommand9_Click);
            m_menuWebsite = MenuItem(new ToolStripMenuItem(), "&Website", menuWebsite_Click);
            m_menuLicence.DropDownItems.AddRange(new ToolStripItem[] { m_menuRegister, m_menuPurchase, m_menuUpgrade, m_menuWebsite });

            // The help items get their texts from UpdateSkin.
            m_menuHelp = MenuItem(new ToolStripMenuItem(), "&Help", NoOp_Click);
            m_menuHelpTopics = MenuItem(new ToolStripMenuItem(), "", menuCommand1_Click);
            m_menuHomePage = MenuItem(new ToolStripMenuItem(), "", menuCommand2_Click);
            m_menuFaq = MenuItem(new ToolStripMenuItem(), "", menuCommand3_Click);
            m_menuSupport = MenuItem(new ToolStripMenuItem(), "", menuCommand4_Click);
            m_menuFeedback = MenuItem(new ToolStripMenuItem(), "", menuCommand5_Click);
            m_menuCheckUpdates = MenuItem(new ToolStripMenuItem(), "", menuCommand6_Click);
            m_menuValidate = MenuItem(new ToolStripMenuItem(), "", menuCommand7_Click);
            m_menuRefreshLicense = MenuItem(new ToolStripMenuItem(), "", menuCommand8_Click);
            m_menuAbout = MenuItem(new ToolStripMenuItem(), "", menuCommand10_Click);
            m_menuTutorials = MenuItem(new ToolStripMenuItem(), "", menuCommand11_Click);
            m_menuOtherProducts = MenuItem(new ToolStripMenuItem(), "", menuCommand12_Click);
            m_menuPrivacy = MenuItem(new ToolStripMenuItem(), "", menuCommand13_Click);
            m_menuLicenseAgreement = MenuItem(new ToolStripMenuItem(), "", menuCommand14_Click);
            m_menuUserGuide = MenuItem(new ToolStripMenuItem(), "", menuCommand15_Click);
            m_menuNews = MenuItem(new ToolStripMenuItem(), "", menuCommand16_Click);
            m_menuDataFolder = MenuItem(new ToolStripMenuItem(), "", menuCommand17_Click);
            m_menuSeparator2 = new ToolStripSeparator();
            m_menuSeparator3 = new ToolStripSeparator();
            m_menuSeparator4 = new ToolStripSeparator();
            m_menuSeparator5 = new ToolStripSeparator();
            m_menuSeparator6 = new ToolStripSeparator();
            m_menuHelp.DropDownItems.AddRange(new ToolStripItem[] {
                m_menuHelpTopics, m_menuUserGuide, m_menuSupport, m_menuFeedback, m_menuFaq, m_menuSeparator2,
                m_menuHomePage, m_menuTutorials, m_menuNews, m_menuOtherProducts, m_menuSeparator3,
                m_menuCheckUpdates, m_menuSeparator4,
                m_menuValidate, m_menuRefreshLicense, m_menuLicenseAgreement, m_menuPrivacy, m_menuSeparator5,
                m_menuDataFolder, m_menuSeparator6,
                m_menuAbout });
            m_menu.Items.AddRange(new ToolStripItem[] { m_menuCamera, m_menuTools, m_menuLicence, m_menuHelp });

            // Toolbar.
            m_tool = new ToolStrip();
            m_toolStart = new ToolStripButton("Start", null, toolStart_Click);
            m_toolStop = new ToolStripButton("Stop", null, toolStop_Click);
            m_toolSeparator1 = new ToolStripSeparator();
            m_toolSettings = new ToolStripButton("Settings", null, toolSettings_Click);
            m_toolRegister = new ToolStripButton("Register", null, toolRegister_Click);
            m_toolPurchase = new ToolStripButton("Buy", null, toolPurchase_Click);
            m_toolSeparator2 = new ToolStripSeparator();
            m_toolHelp = new ToolStripButton("Help", null, toolCommand1_Click);
            m_toolUserGuide = new ToolStripButton("User guide", Resources.BitmapAsset08(), toolCommand15_Click);
            foreach (ToolStripButton button in new[] { m_toolStart, m_toolStop, m_toolSettings, m_toolRegister, m_toolPurchase, m_toolHelp, m_toolUserGuide })
            {
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            m_tool.Items.AddRange(new ToolStripItem[] { m_toolStart, m_toolStop, m_toolSeparator1, m_toolSettings, m_toolRegister, m_toolPurchase, m_toolSeparator2, m_toolHelp, m_toolUserGuide });

            m_statusStrip = new StatusStrip();
            m_labelStatus = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft };

            // Sources, on the left.
            m_groupBoxMain = Place(new GroupBox(), this, "Source", 8, 120, 440, 470);
            m_groupBoxAudioSource = Place(new GroupBox(), m_groupBoxMain, "What is sent", 10, 20, 420, 80);
            m_labelSend = Place(new Label(), m_groupBoxAudioSource, "Send:", 10, 22, 90, 20);
            m_audioDeviceList = Place(new ComboBox(), m_groupBoxAudioSource, "", 100, 20, 310, 24);
            m_labelAudioOption = Place(new Label(), m_groupBoxAudioSource, "Source:", 10, 50, 90, 20);
            m_audioOption = Place(new ComboBox(), m_groupBoxAudioSource, "", 100, 48, 310, 24);
            m_audioDeviceList.DropDownStyle = ComboBoxStyle.DropDownList;
            m_audioOption.DropDownStyle = ComboBoxStyle.DropDownList;
            m_audioDeviceList.SelectedIndexChanged += m_audioDeviceList_SelectedIndexChanged;
            m_audioOption.SelectedIndexChanged += m_audioOption_SelectedIndexChanged;

            // The four option panels share one place; one of them shows at a time.
            m_audioOptionGroupBox = Place(new GroupBox(), m_groupBoxMain, "Screen", 10, 105, 420, 130);
            m_labelScreen = Place(new Label(), m_audioOptionGroupBox, "The desktop screen is sent as the camera picture.", 10, 25, 400, 40);
            m_audioDeviceMode = Place(new GroupBox(), m_groupBoxMain, "Default microphone", 10, 105, 420, 130);
            m_labelDefaultMicrophone = Place(new Label(), m_audioDeviceMode, "The system's default microphone is sent.", 10, 25, 400, 40);
            m_groupBoxCapture = Place(new GroupBox(), m_groupBoxMain, "Video file", 10, 105, 420, 130);
            m_labelVideoFile = Place(new Label(), m_groupBoxCapture, "File:", 10, 25, 60, 20);
            m_textVideoFile = Place(new TextBox(), m_groupBoxCapture, "", 70, 22, 250, 24);
            m_btnBrowseVideo = Place(new Button(), m_groupBoxCapture, "Browse...", 325, 21, 85, 26);
            m_btnBrowseVideo.Click += m_btnBrowseVideo_Click;
            m_labelSyncOffset = Place(new Label(), m_groupBoxCapture, "Sound offset:", 10, 62, 90, 20);
            m_tbSyncOffset = Place(new TrackBar(), m_groupBoxCapture, "", 100, 55, 240, 45);
            m_tbSyncOffset.SetRange(-1000, 1000);
            m_tbSyncOffset.TickFrequency = 100;
            m_labelSyncRange = Place(new Label(), m_groupBoxCapture, "-1 s ... +1 s", 345, 62, 70, 20);
            m_groupBoxControl = Place(new GroupBox(), m_groupBoxMain, "Microphone", 10, 105, 420, 130);
            m_labelInput = Place(new Label(), m_groupBoxControl, "Input:", 10, 25, 60, 20);
            m_audioInputList = Place(new ComboBox(), m_groupBoxControl, "", 70, 22, 250, 24);
            m_audioInputList.DropDownStyle = ComboBoxStyle.DropDownList;
            m_btnRefreshAudio = Place(new Button(), m_groupBoxControl, "Refresh", 325, 21, 85, 26);
            m_btnRefreshAudio.Click += m_btnRefreshAudio_Click;
            m_labelInputNote = Place(new Label(), m_groupBoxControl, "The virtual microphone itself is not listed.", 10, 60, 400, 40);

            // The panel of the "what is sent" choice.
            m_groupAudioControl = Place(new GroupBox(), m_groupBoxMain, "Sound file", 10, 240, 420, 130);
            m_labelSoundFile = Place(new Label(), m_groupAudioControl, "File:", 10, 25, 60, 20);
            m_textSoundFile = Place(new TextBox(), m_groupAudioControl, "", 70, 22, 250, 24);
            m_btnBrowseSound = Place(new Button(), m_groupAudioControl, "Browse...", 325, 21, 85, 26);
            m_btnBrowseSound.Click += m_btnBrowseSound_Click;
            m_labelVolume = Place(new Label(), m_groupAudioControl, "Volume:", 10, 62, 90, 20);
            m_tbVolume = Place(new TrackBar(), m_groupAudioControl, "", 100, 55, 240, 45);
            m_tbVolume.SetRange(0, 100);
            m_tbVolume.Value = 100;
            m_tbVolume.TickFrequency = 10;
            m_labelSoundFileNote = Place(new Label(), m_groupAudioControl, "Used when no microphone is chosen.", 10, 100, 400, 20);
            m_groupSoundControl = Place(new GroupBox(), m_groupBoxMain, "Sound only", 10, 240, 420, 130);
            m_labelSoundOnly = Place(new Label(), m_groupSoundControl, "Only sound is sent; the camera shows no picture.", 10, 25, 400, 40);

            m_btnStartStop = Place(new Button(), m_groupBoxMain, "", 10, 380, 200, 40);
            m_btnStartStop.Click += m_btnStartStop_Click;
            btnMonitor = Place(new Button(), m_groupBoxMain, "Monitor: off", 220, 380, 210, 40);
            btnMonitor.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnMonitor.Click += btnMonitor_Click;

            // Devices, preview and effects, on the right.
            m_groupBoxDevices = Place(new GroupBox(), this, "Virtual devices", 456, 120, 480, 110);
            m_labelAudioDevice = Place(new Label(), m_groupBoxDevices, "Microphone:", 10, 25, 90, 20);
            m_audioDevice = Place(new Label(), m_groupBoxDevices, "", 100, 25, 250, 20);
            m_audioInstall = Place(new Button(), m_groupBoxDevices, "Install...", 360, 20, 110, 26);
            m_audioInstall.Click += m_audioInstall_Click;
            m_labelVideoDevice = Place(new Label(), m_groupBoxDevices, "Camera:", 10, 55, 90, 20);
            m_videoDevice = Place(new Label(), m_groupBoxDevices, "", 100, 55, 250, 20);
            m_videoInstall = Place(new Button(), m_groupBoxDevices, "Install...", 360, 50, 110, 26);
            m_videoInstall.Click += m_videoInstall_Click;
            m_linkLabel = Place(new LinkLabel(), m_groupBoxDevices, "How do I install the virtual devices?", 10, 82, 300, 20);
            m_linkLabel.LinkClicked += menuCommand15_Click;

            m_groupBoxPreview = Place(new GroupBox(), this, "Preview", 456, 235, 480, 235);
            m_videoPreviewView = Place(new BitmapViewer(), m_groupBoxPreview, "", 10, 20, 340, 205);
            m_audioLevelView = Place(new BitmapViewer(), m_groupBoxPreview, "", 360, 20, 110, 205);

            m_groupBoxEffects = Place(new GroupBox(), this, "Effects", 456, 475, 480, 115);
            m_checkBoxVideoEffects = Place(new CheckBox(), m_groupBoxEffects, "Video effects", 10, 22, 120, 24);
            m_btnVideoEffects = Place(new Button(), m_groupBoxEffects, "Edit...", 380, 20, 90, 26);
            m_labelVideoEffects = Place(new Label(), m_groupBoxEffects, "", 10, 48, 460, 18);
            m_checkBoxSoundEffects = Place(new CheckBox(), m_groupBoxEffects, "Sound effects", 10, 68, 120, 24);
            m_btnSoundEffects = Place(new Button(), m_groupBoxEffects, "Edit...", 380, 66, 90, 26);
            m_labelSoundEffects = Place(new Label(), m_groupBoxEffects, "", 10, 94, 460, 18);
            m_checkBoxVideoEffects.CheckedChanged += m_checkBoxVideoEffects_CheckStateChanged;
            m_checkBoxSoundEffects.CheckedChanged += m_checkBoxSoundEffects_CheckStateChanged;
            m_btnVideoEffects.Click += EditVideoEffects_Click;
            m_btnSoundEffects.Click += EditSoundEffects_Click;

            m_openVideoFileDialog = new OpenFileDialog { Filter = "Video files|*.mp4;*.avi;*.mkv;*.mov;*.wmv|All files|*.*" };
            m_openSoundFileDialog = new OpenFileDialog { Filter = "Sound files|*.wav;*.mp3;*.aac;*.m4a;*.wma|All files|*.*" };

            m_timerPreview = new System.Windows.Forms.Timer(components) { Interval = 40 };
            m_timerPreview.Tick += m_timerPreview_Tick;
            m_timerMonitor = new System.Windows.Forms.Timer(components) { Interval = 500 };
            m_timerMonitor.Tick += m_timerMonitor_Tick;
            m_timer2 = new System.Windows.Forms.Timer(components);

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(944, 640);
            Controls.Add(m_labelStatus);
            Controls.Add(m_statusStrip);
            Controls.Add(m_tool);
            Controls.Add(m_menu);
            MainMenuStrip = m_menu;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Icon = Resources.IconAsset01();
            Name = "FormMain";
            StartPosition = FormStartPosition.CenterScreen;
            Load += FormMain_Load;
            Paint += FormMain_Paint;
            FormClosed += FormMain_FormClosed;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
