using App.Forms;
using VirtualCameraApplication.Properties;

namespace VirtualCameraApplication
{
    partial class FormMain
    {
        private BitmapViewer m_videoPreviewView;
        private BitmapViewer m_audioLevelView;
        private Button m_btnRefreshAudio;
        private ToolStripButton m_toolButton6;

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
            m_menuImages2Small = Images(16, menuArt);
            m_menuImages2Medium = Images(24, menuArt);
            m_menuImages2Large = Images(32, menuArt);
            m_menuImages3Small = Images(16, menuArt);
            m_menuImages3Medium = Images(24, menuArt);
            m_menuImages3Large = Images(32, menuArt);
            m_toolImagesSmall = Images(32, toolArt);
            m_toolImagesMedium = Images(48, toolArt);
            m_toolImagesLarge = Images(64, toolArt);
            m_imageListSmall = Images(16, Resources.BitmapAsset09);
            m_imageListMedium = Images(24, Resources.BitmapAsset09);
            m_imageListLarge = Images(32, Resources.BitmapAsset09);

            // Menu.
            m_menu = new MenuStrip();
            m_menuItem1 = MenuItem(new ToolStripMenuItem(), "&Camera", NoOp_Click);
            m_menuStart = MenuItem(new ToolStripMenuItem(), "&Start", menuStart_Click);
            m_menuStop = MenuItem(new ToolStripMenuItem(), "S&top", menuStop_Click);
            m_menuItem24 = MenuItem(new ToolStripMenuItem(), "Start &now", CheckAndUpdateProduct);
            m_menuSeparator1 = new ToolStripSeparator();
            m_menuItem2 = MenuItem(new ToolStripMenuItem(), "S&ettings...", menuSettings_Click);
            m_menuItem5 = MenuItem(new ToolStripMenuItem(), "E&xit", menuExit_Click);
            m_menuItem26 = MenuItem(new ToolStripMenuItem(), "Shut &down", menuShutdown_Click);
            m_menuItem1.DropDownItems.AddRange(new ToolStripItem[] { m_menuStart, m_menuStop, m_menuItem24, m_menuSeparator1, m_menuItem2, m_menuItem5, m_menuItem26 });

            m_menuItem3 = MenuItem(new ToolStripMenuItem(), "&Tools", NoOp_Click);
            m_menuItem30 = MenuItem(new ToolStripMenuItem(), "Install virtual &microphone...", menuInstallAudio_Click);
            m_menuItem32 = MenuItem(new ToolStripMenuItem(), "Install virtual &camera...", menuInstallVideo_Click);
            m_menuItem27 = MenuItem(new ToolStripMenuItem(), "&Refresh microphones", m_btnRefreshAudio_Click);
            m_menuItem28 = MenuItem(new ToolStripMenuItem(), "&Video effects...", EditEffectsA_Click);
            m_menuItem29 = MenuItem(new ToolStripMenuItem(), "&Sound effects...", EditEffectsB_Click);
            m_menuItem3.DropDownItems.AddRange(new ToolStripItem[] { m_menuItem30, m_menuItem32, m_menuItem27, m_menuItem28, m_menuItem29 });

            m_menuItem21 = MenuItem(new ToolStripMenuItem(), "&Licence", NoOp_Click);
            m_menuItem4 = MenuItem(new ToolStripMenuItem(), "&Register...", menuRegister_Click);
            m_menuItem22 = MenuItem(new ToolStripMenuItem(), "&Buy...", menuPurchase_Click);
            m_menuItem23 = MenuItem(new ToolStripMenuItem(), "&Upgrade...", menuCommand9_Click);
            m_menuItem25 = MenuItem(new ToolStripMenuItem(), "&Website", menuWebsite_Click);
            m_menuItem21.DropDownItems.AddRange(new ToolStripItem[] { m_menuItem4, m_menuItem22, m_menuItem23, m_menuItem25 });

            // The help items get their texts from UpdateSkin.
            m_menuItem6 = MenuItem(new ToolStripMenuItem(), "&Help", NoOp_Click);
            m_menuItem11 = MenuItem(new ToolStripMenuItem(), "", menuCommand1_Click);
            m_menuItem12 = MenuItem(new ToolStripMenuItem(), "", menuCommand2_Click);
            m_menuItem13 = MenuItem(new ToolStripMenuItem(), "", menuCommand3_Click);
            m_menuItem15 = MenuItem(new ToolStripMenuItem(), "", menuCommand4_Click);
            m_menuItem16 = MenuItem(new ToolStripMenuItem(), "", menuCommand5_Click);
            m_menuItem7 = MenuItem(new ToolStripMenuItem(), "", menuCommand6_Click);
            m_menuItem8 = MenuItem(new ToolStripMenuItem(), "", menuCommand7_Click);
            m_menuItem9 = MenuItem(new ToolStripMenuItem(), "", menuCommand8_Click);
            m_menuItem10 = MenuItem(new ToolStripMenuItem(), "", menuCommand10_Click);
            m_menuItem18 = MenuItem(new ToolStripMenuItem(), "", menuCommand11_Click);
            m_menuItem19 = MenuItem(new ToolStripMenuItem(), "", menuCommand12_Click);
            m_menuItem20 = MenuItem(new ToolStripMenuItem(), "", menuCommand13_Click);
            m_menuItem17 = MenuItem(new ToolStripMenuItem(), "", menuCommand14_Click);
            m_menuItem14 = MenuItem(new ToolStripMenuItem(), "", menuCommand15_Click);
            m_menuItem31 = MenuItem(new ToolStripMenuItem(), "", menuCommand16_Click);
            m_menuItem33 = MenuItem(new ToolStripMenuItem(), "", menuCommand17_Click);
            m_menuSeparator2 = new ToolStripSeparator();
            m_menuSeparator3 = new ToolStripSeparator();
            m_menuSeparator4 = new ToolStripSeparator();
            m_menuSeparator5 = new ToolStripSeparator();
            m_menuSeparator6 = new ToolStripSeparator();
            m_menuItem6.DropDownItems.AddRange(new ToolStripItem[] {
                m_menuItem11, m_menuItem14, m_menuItem15, m_menuItem16, m_menuItem13, m_menuSeparator2,
                m_menuItem12, m_menuItem18, m_menuItem31, m_menuItem19, m_menuSeparator3,
                m_menuItem7, m_menuSeparator4,
                m_menuItem8, m_menuItem9, m_menuItem17, m_menuItem20, m_menuSeparator5,
                m_menuItem33, m_menuSeparator6,
                m_menuItem10 });
            m_menu.Items.AddRange(new ToolStripItem[] { m_menuItem1, m_menuItem3, m_menuItem21, m_menuItem6 });

            // Toolbar.
            m_tool = new ToolStrip();
            m_toolStart = new ToolStripButton("Start", null, toolStart_Click);
            m_toolStop = new ToolStripButton("Stop", null, toolStop_Click);
            m_toolSeparator1 = new ToolStripSeparator();
            m_toolButton2 = new ToolStripButton("Settings", null, toolSettings_Click);
            m_toolButton3 = new ToolStripButton("Register", null, toolRegister_Click);
            m_toolButton4 = new ToolStripButton("Buy", null, toolPurchase_Click);
            m_toolSeparator2 = new ToolStripSeparator();
            m_toolButton5 = new ToolStripButton("Help", null, toolCommand1_Click);
            m_toolButton6 = new ToolStripButton("User guide", Resources.BitmapAsset08(), toolCommand15_Click);
            foreach (ToolStripButton button in new[] { m_toolStart, m_toolStop, m_toolButton2, m_toolButton3, m_toolButton4, m_toolButton5, m_toolButton6 })
            {
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            m_tool.Items.AddRange(new ToolStripItem[] { m_toolStart, m_toolStop, m_toolSeparator1, m_toolButton2, m_toolButton3, m_toolButton4, m_toolSeparator2, m_toolButton5, m_toolButton6 });

            m_statusStrip = new StatusStrip();
            m_labelStatus = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft };

            // Sources, on the left.
            m_groupBoxMain = Place(new GroupBox(), this, "Source", 8, 120, 440, 470);
            m_groupBoxAudioSource = Place(new GroupBox(), m_groupBoxMain, "What is sent", 10, 20, 420, 80);
            m_label9 = Place(new Label(), m_groupBoxAudioSource, "Send:", 10, 22, 90, 20);
            m_audioDeviceList = Place(new ComboBox(), m_groupBoxAudioSource, "", 100, 20, 310, 24);
            m_labelAudioOption = Place(new Label(), m_groupBoxAudioSource, "Source:", 10, 50, 90, 20);
            m_audioOption = Place(new ComboBox(), m_groupBoxAudioSource, "", 100, 48, 310, 24);
            m_audioDeviceList.DropDownStyle = ComboBoxStyle.DropDownList;
            m_audioOption.DropDownStyle = ComboBoxStyle.DropDownList;
            m_audioDeviceList.SelectedIndexChanged += AudioDeviceList_Click;
            m_audioOption.SelectedIndexChanged += m_audioOption_SelectedIndexChanged;

            // The four option panels share one place; one of them shows at a time.
            m_audioOptionGroupBox = Place(new GroupBox(), m_groupBoxMain, "Screen", 10, 105, 420, 130);
            m_label14 = Place(new Label(), m_audioOptionGroupBox, "The desktop screen is sent as the camera picture.", 10, 25, 400, 40);
            m_audioDeviceMode = Place(new GroupBox(), m_groupBoxMain, "Default microphone", 10, 105, 420, 130);
            m_label1 = Place(new Label(), m_audioDeviceMode, "The system's default microphone is sent.", 10, 25, 400, 40);
            m_groupBoxCapture = Place(new GroupBox(), m_groupBoxMain, "Video file", 10, 105, 420, 130);
            m_label4 = Place(new Label(), m_groupBoxCapture, "File:", 10, 25, 60, 20);
            m_textBox1 = Place(new TextBox(), m_groupBoxCapture, "", 70, 22, 250, 24);
            m_btnBrowse1 = Place(new Button(), m_groupBoxCapture, "Browse...", 325, 21, 85, 26);
            m_btnBrowse1.Click += m_btnBrowse1_Click;
            m_label5 = Place(new Label(), m_groupBoxCapture, "Sound offset:", 10, 62, 90, 20);
            m_tbSyncOffset = Place(new TrackBar(), m_groupBoxCapture, "", 100, 55, 240, 45);
            m_tbSyncOffset.SetRange(-1000, 1000);
            m_tbSyncOffset.TickFrequency = 100;
            m_label6 = Place(new Label(), m_groupBoxCapture, "-1 s ... +1 s", 345, 62, 70, 20);
            m_groupBoxControl = Place(new GroupBox(), m_groupBoxMain, "Microphone", 10, 105, 420, 130);
            m_label2 = Place(new Label(), m_groupBoxControl, "Input:", 10, 25, 60, 20);
            m_audioInputList = Place(new ComboBox(), m_groupBoxControl, "", 70, 22, 250, 24);
            m_audioInputList.DropDownStyle = ComboBoxStyle.DropDownList;
            m_btnRefreshAudio = Place(new Button(), m_groupBoxControl, "Refresh", 325, 21, 85, 26);
            m_btnRefreshAudio.Click += m_btnRefreshAudio_Click;
            m_label3 = Place(new Label(), m_groupBoxControl, "The virtual microphone itself is not listed.", 10, 60, 400, 40);

            // The panel of the "what is sent" choice.
            m_groupAudioControl = Place(new GroupBox(), m_groupBoxMain, "Sound file", 10, 240, 420, 130);
            m_label10 = Place(new Label(), m_groupAudioControl, "File:", 10, 25, 60, 20);
            m_textBox2 = Place(new TextBox(), m_groupAudioControl, "", 70, 22, 250, 24);
            m_btnBrowse2 = Place(new Button(), m_groupAudioControl, "Browse...", 325, 21, 85, 26);
            m_btnBrowse2.Click += m_btnBrowse2_Click;
            m_label11 = Place(new Label(), m_groupAudioControl, "Volume:", 10, 62, 90, 20);
            m_trackBar2 = Place(new TrackBar(), m_groupAudioControl, "", 100, 55, 240, 45);
            m_trackBar2.SetRange(0, 100);
            m_trackBar2.Value = 100;
            m_trackBar2.TickFrequency = 10;
            m_label12 = Place(new Label(), m_groupAudioControl, "Used when no microphone is chosen.", 10, 100, 400, 20);
            m_groupSoundControl = Place(new GroupBox(), m_groupBoxMain, "Sound only", 10, 240, 420, 130);
            m_label13 = Place(new Label(), m_groupSoundControl, "Only sound is sent; the camera shows no picture.", 10, 25, 400, 40);

            m_btnSetting = Place(new Button(), m_groupBoxMain, "", 10, 380, 200, 40);
            m_btnSetting.Click += m_btnSetting_Click;
            btnMonitor = Place(new Button(), m_groupBoxMain, "Monitor: off", 220, 380, 210, 40);
            btnMonitor.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnMonitor.Click += btnMonitor_Click;

            // Devices, preview and effects, on the right.
            m_groupBox1 = Place(new GroupBox(), this, "Virtual devices", 456, 120, 480, 110);
            m_label7 = Place(new Label(), m_groupBox1, "Microphone:", 10, 25, 90, 20);
            m_audioDevice = Place(new Label(), m_groupBox1, "", 100, 25, 250, 20);
            m_audioInstall = Place(new Button(), m_groupBox1, "Install...", 360, 20, 110, 26);
            m_audioInstall.Click += m_audioInstall_Click;
            m_label8 = Place(new Label(), m_groupBox1, "Camera:", 10, 55, 90, 20);
            m_videoDevice = Place(new Label(), m_groupBox1, "", 100, 55, 250, 20);
            m_videoInstall = Place(new Button(), m_groupBox1, "Install...", 360, 50, 110, 26);
            m_videoInstall.Click += m_videoInstall_Click;
            m_linkLabel = Place(new LinkLabel(), m_groupBox1, "How do I install the virtual devices?", 10, 82, 300, 20);
            m_linkLabel.LinkClicked += menuCommand15_Click;

            m_groupBox2 = Place(new GroupBox(), this, "Preview", 456, 235, 480, 235);
            m_videoPreviewView = Place(new BitmapViewer(), m_groupBox2, "", 10, 20, 340, 205);
            m_audioLevelView = Place(new BitmapViewer(), m_groupBox2, "", 360, 20, 110, 205);

            m_groupBox3 = Place(new GroupBox(), this, "Effects", 456, 475, 480, 115);
            m_checkBoxEffectsA = Place(new CheckBox(), m_groupBox3, "Video effects", 10, 22, 120, 24);
            m_btnEffectsA = Place(new Button(), m_groupBox3, "Edit...", 380, 20, 90, 26);
            m_labelEffectsA = Place(new Label(), m_groupBox3, "", 10, 48, 460, 18);
            m_checkBoxEffectsB = Place(new CheckBox(), m_groupBox3, "Sound effects", 10, 68, 120, 24);
            m_btnEffectsB = Place(new Button(), m_groupBox3, "Edit...", 380, 66, 90, 26);
            m_labelEffectsB = Place(new Label(), m_groupBox3, "", 10, 94, 460, 18);
            m_checkBoxEffectsA.CheckedChanged += m_checkBoxEffectsA_CheckStateChanged;
            m_checkBoxEffectsB.CheckedChanged += m_checkBoxEffectsB_CheckStateChanged;
            m_btnEffectsA.Click += EditEffectsA_Click;
            m_btnEffectsB.Click += EditEffectsB_Click;

            m_openFileDialog1 = new OpenFileDialog { Filter = "Video files|*.mp4;*.avi;*.mkv;*.mov;*.wmv|All files|*.*" };
            m_openFileDialog2 = new OpenFileDialog { Filter = "Sound files|*.wav;*.mp3;*.aac;*.m4a;*.wma|All files|*.*" };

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
