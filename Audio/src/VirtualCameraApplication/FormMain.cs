/*
 * Lets the user pick a picture source (the screen, a video file or none) and a sound source (a
 * microphone or a sound file), then drives a native virtual camera through a handle from
 * VirtualCameraApi. StartProduct creates that handle, registers the transfer callbacks, applies
 * the settings and runs Initialize, Open and Start in that order. StopProduct tears it down
 * through ReleaseCamera. The panel chosen in the two combo boxes is recorded in m_sourceState and
 * m_optionLevel, and StartProduct reads those two fields to pick its capture modes. Load captures
 * the UI synchronization context and builds the controls, and the first Paint does a one-time
 * licence check and optional auto start. While the camera runs, timers poll its preview frame,
 * sound levels and transfer status.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using App;
using Audio;



namespace VirtualCameraApplication
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Set true in Load and cleared by the first Paint, so the startup work in FormMain_Paint
        /// runs once per form.
        /// </summary>
        private bool m_bStarted;
        private string m_sTitle;
        private string m_sAvatarFile;
        /// <summary>
        /// The sound offset last sent to the camera, in 100 ns units; StartProduct computes it from
        /// the sync slider.
        /// </summary>
        private long m_lAdjustmentPts;
        /// <summary>
        /// Passed unchanged to SetCaptureType on each start.
        /// </summary>
        private int m_nCaptureType;
        /// <summary>
        /// This and m_dOffsetY are passed to StartCamera together with the default width and
        /// height.
        /// </summary>
        private double m_dOffsetX;
        private double m_dOffsetY;
        /// <summary>
        /// Written only by AudioControlVisible. StartProduct uses the sound file only while this is
        /// Off.
        /// </summary>
        private ToggleState m_sourceState;
        /// <summary>
        /// Written only by AudioOptionVisible. StartProduct maps it to a video capture mode: Ultra
        /// is the primary mode with no file, Medium is the secondary mode with the chosen video
        /// file, and any other level is no capture.
        /// </summary>
        private QualityLevel m_optionLevel;
        /// <summary>
        /// Native camera manager handle. StartProduct stores it only after Initialize, Open and
        /// Start have all returned 0, and stores zero after a failed start. ReleaseCamera treats
        /// zero as "no camera".
        /// </summary>
        private nint m_hCameraManager;
        /// <summary>
        /// True between a successful StartProduct and a successful StopProduct. The start/stop
        /// button and RunCaptureAsync branch on it.
        /// </summary>
        private bool m_bStarting;
        private bool m_bBusy;
        /// <summary>
        /// Level values filled by GetAudioDisplayData. The preview tick allocates it on first use
        /// with m_nAudioDataCount entries, and ClearPreview zeroes it on stop.
        /// </summary>
        private double[] m_audioDisplayData;
        private bool m_bRecordMouse;
        private int m_nPreviewWidth;
        private int m_nPreviewHeight;
        private int m_nPreviewFormat;
        /// <summary>
        /// Number of level values requested per tick. It is also the width, in pixels, of the level
        /// image drawn from them.
        /// </summary>
        private int m_nAudioDataCount = 32;
        /// <summary>
        /// Reused buffer for preview pixels, sized once from the default width and height at four
        /// bytes a pixel.
        /// </summary>
        private byte[] m_previewBuffer;
        private List<DefaultUpdateItem> m_defaultItems;
        private List<ExtendedUpdateItem> m_extendedItems;
        /// <summary>
        /// Holds one entry per item in m_audioInputList, in the same order: PrimaryText is the
        /// endpoint id and SecondaryText is the name shown. GetSelectedInputId indexes it with the
        /// combo box's index, so both must be rebuilt together.
        /// </summary>
        private List<SessionInfo> m_audioEndPoints = new List<SessionInfo>();
        /// <summary>
        /// This list and m_soundEffects are replaced by whatever FormEffectsManager hands back.
        /// They are turned into strings for the label and for the camera.
        /// </summary>
        private List<UpdateItem> m_videoEffects = new List<UpdateItem>();
        private List<UpdateItem> m_soundEffects = new List<UpdateItem>();
        /// <summary>
        /// UI-thread context taken in Load. The four transfer callbacks post to it.
        /// </summary>
        private SynchronizationContext m_syncContext;
        private VirtualCameraApi.TransferProgressCallback m_audioProgressCallback;
        private VirtualCameraApi.TransferCompleteCallback m_audioCompleteCallback;
        private VirtualCameraApi.TransferProgressCallback m_videoProgressCallback;
        private VirtualCameraApi.TransferCompleteCallback m_videoCompleteCallback;

        /// <summary>
        /// Designer container, disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox m_groupBoxMain;
        private GroupBox m_groupBoxAudioSource;
        private ComboBox m_audioOption;
        private Label m_labelAudioOption;
        private Button m_btnStartStop;
        private MenuStrip m_menu;
        private ToolStripMenuItem m_menuCamera;
        private ToolStripMenuItem m_menuStart;
        private ToolStripMenuItem m_menuStop;
        private ToolStripSeparator m_menuSeparator1;
        private ToolStripMenuItem m_menuSettings;
        private ToolStripMenuItem m_menuTools;
        private ToolStripMenuItem m_menuRegister;
        private ToolStripMenuItem m_menuExit;
        private ToolStripMenuItem m_menuHelp;
        private ToolStripMenuItem m_menuCheckUpdates;
        private ToolStripMenuItem m_menuValidate;
        private ToolStripMenuItem m_menuRefreshLicense;
        private ToolStripSeparator m_menuSeparator2;
        private ToolStripMenuItem m_menuAbout;
        private ToolStripSeparator m_menuSeparator3;
        private ToolStripMenuItem m_menuHelpTopics;
        private ToolStripMenuItem m_menuHomePage;
        private ToolStripMenuItem m_menuFaq;
        private ToolStripSeparator m_menuSeparator4;
        private ToolStripMenuItem m_menuUserGuide;
        private ToolStripMenuItem m_menuSupport;
        private ToolStripMenuItem m_menuFeedback;
        private ToolStripSeparator m_menuSeparator5;
        private ToolStripMenuItem m_menuLicenseAgreement;
        private ToolStripMenuItem m_menuTutorials;
        private ToolStripMenuItem m_menuOtherProducts;
        private ToolStripMenuItem m_menuPrivacy;
        private ToolStripMenuItem m_menuLicence;
        private ToolStripMenuItem m_menuPurchase;
        private ToolStripMenuItem m_menuUpgrade;
        private ToolStripMenuItem m_menuStartNow;
        private ToolStripMenuItem m_menuWebsite;
        private ToolStripMenuItem m_menuShutdown;
        private ToolStripMenuItem m_menuRefreshAudio;
        private ToolStripMenuItem m_menuVideoEffects;
        private ToolStripMenuItem m_menuSoundEffects;
        private ToolStrip m_tool;
        private ToolStripButton m_toolStart;
        private ToolStripButton m_toolStop;
        private ToolStripSeparator m_toolSeparator1;
        private ToolStripButton m_toolRegister;
        private ToolStripButton m_toolPurchase;
        private ToolStripButton m_toolHelp;
        private StatusStrip m_statusStrip;
        private Label m_labelStatus;
        private ImageList m_menuImagesSmall;
        private ImageList m_menuImagesMedium;
        private ImageList m_menuImagesLarge;
        private ImageList m_helpMenuImagesSmall;
        private ImageList m_helpMenuImagesMedium;
        private ImageList m_helpMenuImagesLarge;
        private ImageList m_toolImagesSmall;
        private ImageList m_toolImagesMedium;
        private ImageList m_toolImagesLarge;
        private ImageList m_moreMenuImagesSmall;
        private ImageList m_moreMenuImagesMedium;
        private ImageList m_moreMenuImagesLarge;
        private ToolStripButton m_toolSettings;
        private ToolStripSeparator m_toolSeparator2;
        private OpenFileDialog m_openVideoFileDialog;
        /// <summary>
        /// Enabled by a successful start and disabled by a successful stop. Each tick pulls a
        /// preview frame and level data from the camera.
        /// </summary>
        private System.Windows.Forms.Timer m_timerPreview;
        private GroupBox m_audioDeviceMode;
        private Label m_labelDefaultMicrophone;
        private GroupBox m_groupBoxControl;
        private ComboBox m_audioInputList;
        private Label m_labelInput;
        private Label m_labelInputNote;
        private GroupBox m_groupBoxCapture;
        private Button m_btnBrowseVideo;
        private TextBox m_textVideoFile;
        private Label m_labelVideoFile;
        private Label m_labelSyncOffset;
        private Label m_labelSyncRange;
        private TrackBar m_tbSyncOffset;
        private LinkLabel m_linkLabel;
        private ToolStripMenuItem m_menuInstallAudio;
        private GroupBox m_groupBoxDevices;
        private Label m_labelAudioDevice;
        private Label m_audioDevice;
        private Button m_audioInstall;
        private System.Windows.Forms.Timer m_timer2;
        private ToolStripSeparator m_menuSeparator6;
        private ToolStripMenuItem m_menuNews;
        private Button m_videoInstall;
        private Label m_videoDevice;
        private Label m_labelVideoDevice;
        private ComboBox m_audioDeviceList;
        private Label m_labelSend;
        private GroupBox m_groupAudioControl;
        private Button m_btnBrowseSound;
        private TextBox m_textSoundFile;
        private Label m_labelSoundFile;
        private Label m_labelVolume;
        private Label m_labelSoundFileNote;
        private TrackBar m_tbVolume;
        private GroupBox m_groupSoundControl;
        private Label m_labelSoundOnly;
        private GroupBox m_audioOptionGroupBox;
        private Label m_labelScreen;
        private OpenFileDialog m_openSoundFileDialog;
        private GroupBox m_groupBoxPreview;
        private ToolStripMenuItem m_menuInstallVideo;
        private GroupBox m_groupBoxEffects;
        private CheckBox m_checkBoxSoundEffects;
        private CheckBox m_checkBoxVideoEffects;
        private Label m_labelSoundEffects;
        private Label m_labelVideoEffects;
        private Button m_btnSoundEffects;
        private Button m_btnVideoEffects;
        /// <summary>
        /// Toggled by the monitor button. While it runs, its tick owns the status label and the
        /// progress handlers leave it alone.
        /// </summary>
        private System.Windows.Forms.Timer m_timerMonitor;
        private ToolStripMenuItem m_menuDataFolder;
        private Button btnMonitor;
        private ImageList m_monitorImagesSmall;
        private ImageList m_monitorImagesMedium;
        private ImageList m_monitorImagesLarge;

        private static int s_nBufferSize = 1024;


        /// <summary>
        /// Only builds the designer controls. All state that depends on settings or devices is set
        /// up in FormMain_Load.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
        }



        #region 窗口事件

        /// <summary>
        /// Sets up the window once its handle exists. The order matters: the sync context must
        /// exist before any callback can fire, and the device labels must be filled before
        /// SwitchGuideChange reads their colours.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // This is captured on the UI thread during Load. The transfer callbacks post through it
            // and do nothing while it is still null.
            m_syncContext = SynchronizationContext.Current;

            // These delegates are kept in fields so they stay referenced for the life of the form.
            // Each one only posts its status to the UI thread through the captured
            // context.
            m_audioProgressCallback = new VirtualCameraApi.TransferProgressCallback(OnAudioTransferProgress);
            m_audioCompleteCallback = new VirtualCameraApi.TransferCompleteCallback(OnAudioTransferComplete);
            m_videoProgressCallback = new VirtualCameraApi.TransferProgressCallback(OnVideoTransferProgress);
            m_videoCompleteCallback = new VirtualCameraApi.TransferCompleteCallback(OnVideoTransferComplete);

            m_bBusy = false;

            // Both views are given their names from the string table and start out black until the
            // first preview tick.
            m_audioLevelView.VerifyNames(StringTable.GetString54(), StringTable.GetString255());
            m_audioLevelView.FillBlack();

            m_videoPreviewView.VerifyNames(StringTable.GetString54(), StringTable.GetString256());
            m_videoPreviewView.FillBlack();

            // Arms the one-time startup block in FormMain_Paint.
            m_bStarted = true;

            // The title is kept in m_sTitle as well as shown in the caption.
            Text = m_sTitle = GetTitle();


            // Picks the icon size for the current DPI before the text and device state are filled
            // in.
            AdjustDpi();
            UpdateAudioDevice();
            UpdateVideoDevice();
            // Builds the device list and the option list, and leaves the controls in the stopped
            // state.
            UpdateAudioArg();
            // Fills the input list, passing the GetString62 value as the wanted endpoint id. When
            // no endpoint id equals it, FillAudioInputList selects the first input, if there is
            // one.
            LoadAudioInputs(StringTable.GetString62());
            UpdateSkin();
            // Must follow UpdateAudioDevice and UpdateVideoDevice, because it decides from the red
            // colour those two set.
            SwitchGuideChange();
            UpdateEffectListName();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every repaint, but the m_bStarted gate lets the body through only once.
        /// Unlicensed copies get the registration dialog; licensed copies with auto start enabled
        /// queue a start. The trial reminder and AudioSettings.RunAsync follow in both cases, and
        /// the profile check runs last, only when profile sync is enabled.
        /// </summary>
        private async void FormMain_Paint(object sender, PaintEventArgs e)
        {
            if (m_bStarted == false)
                return;

            // Cleared before any dialog is shown, because a modal dialog over the form can cause
            // another Paint that would otherwise repeat this block.
            m_bStarted = false;

            if (!AudioSettings.GetInstance().IsLicensed())
                ShowRegistration();
            else if (AudioSettings.GetInstance().IsAutoStartEnabled())
            {
                // Not awaited: RunCaptureAsync only queues the start with BeginInvoke, so this
                // handler goes on at once.
                RunCaptureAsync(false);
            }

            CheckTrialExpiry();
            AudioSettings.GetInstance().RunAsync();

            if (!AudioSettings.GetInstance().IsProfileSyncEnabled())
                return;

            // Awaited here, so the handler's remaining await point is this call. Its result is not
            // used by the form.
            await ProfileStore.GetInstance().CheckExistsAsync(m_sAvatarFile);
        }

        #endregion





        /// <summary>
        /// Replaces the captions of sixteen help-menu items with text that GetLocalizedText returns
        /// for the string-table keys. It is called from Load.
        /// </summary>
        private void UpdateSkin()
        {
            m_menuUserGuide.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString257());
            m_menuHelpTopics.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString258());
            m_menuTutorials.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString259());
            m_menuOtherProducts.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString260());
            m_menuPrivacy.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString261());
            m_menuHomePage.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString262());
            m_menuAbout.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString263());
            m_menuFeedback.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString264());
            m_menuSupport.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString265());
            m_menuValidate.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString266());
            m_menuRefreshLicense.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString267());
            m_menuFaq.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString268());
            m_menuLicenseAgreement.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString269());
            m_menuNews.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString270());
            m_menuDataFolder.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString271());
            m_menuCheckUpdates.Text = AudioSettings.GetInstance().GetLocalizedText(StringTable.GetString272());
        }




        // 更新当前输入设备
        private void UpdateAudioDevice()
        {
            // TryGetDeviceName writes the name into this variable when it returns true. The
            // starting value is only passed in.
            string sTempAudio = StringTable.GetString62();
            if (AudioSettings.GetInstance().TryGetDeviceName(ref sTempAudio))
            {
                // A device was found: its name is shown in the normal colour and the install
                // button is hidden.
                m_audioDevice.Text = sTempAudio;
                m_audioDevice.ForeColor = SystemColors.ControlText;
                m_audioInstall.Visible = false;
            }
            else
            {
                // No device was found. The red colour is also the state SwitchGuideChange tests,
                // so it must stay Color.Red for the guide link to show.
                m_audioDevice.ForeColor = Color.Red;
                m_audioDevice.Text = AudioSettings.GetInstance().GetResourceString(StringTable.GetString229());
                m_audioInstall.Visible = true;
            }
        }

        // 更新当前视频设备
        private void UpdateVideoDevice()
        {
            // Same pattern as UpdateAudioDevice, using TryGetName and the video label and button.
            string sTempVideo = StringTable.GetString62();
            if (AudioSettings.GetInstance().TryGetName(ref sTempVideo))
            {
                m_videoDevice.Text = sTempVideo;
                m_videoDevice.ForeColor = SystemColors.ControlText;
                m_videoInstall.Visible = false;
            }
            else
            {
                // Red marks the missing video device for SwitchGuideChange in the same way as for
                // audio.
                m_videoDevice.ForeColor = Color.Red;
                m_videoDevice.Text = AudioSettings.GetInstance().GetResourceString(StringTable.GetString245());
                m_videoInstall.Visible = true;
            }
        }





        /// <summary>
        /// Refills the device list with two entries. StartProduct treats index 1 as sound-only. The
        /// method then shows the sound file panel, rebuilds the option list for index 0 and puts
        /// the controls into the stopped state.
        /// </summary>
        private void UpdateAudioArg()
        {
            m_audioDeviceList.Items.Clear();
            string sItem0 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString273());
            string sItem1 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString274());
            m_audioDeviceList.Items.Add(sItem0);
            m_audioDeviceList.Items.Add(sItem1);
            // Index 0 is the default. The matching panel state is set explicitly on the next lines
            // instead of being left to the selection event.
            m_audioDeviceList.SelectedIndex = 0;

            AudioControlVisible(ToggleState.Off);

            UpdateAudioMode();
            UpdateUIEnableStatus(true);
        }

        /// <summary>
        /// Rebuilds the option list for the current device index. Index 0 gets four entries (the
        /// 275 string first, then 276, 277, 278); any other index gets only the last three. The
        /// same option index therefore means different levels in the two cases, and
        /// m_audioOption_SelectedIndexChanged maps it back.
        /// </summary>
        private void UpdateAudioMode()
        {
            m_audioOption.Items.Clear();

            var index = m_audioDeviceList.SelectedIndex;

            // Only the default device choice (index 0) offers the extra first option, which maps
            // to QualityLevel.Ultra.
            if (index == 0)
            {
                string sItem0 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString275());
                m_audioOption.Items.Add(sItem0);
            }


            string sItem1 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString276());
            string sItem2 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString277());
            string sItem3 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString278());

            m_audioOption.Items.Add(sItem1);
            m_audioOption.Items.Add(sItem2);
            m_audioOption.Items.Add(sItem3);

            // Because the list is rebuilt, any earlier choice is lost and the first entry is
            // selected again.
            m_audioOption.SelectedIndex = 0;

            // Shows the panel that matches option 0 in each mapping: Ultra with four entries, Low
            // with three.
            if (index == 0)
            {
                AudioOptionVisible(QualityLevel.Ultra);
            }
            else
            {
                AudioOptionVisible(QualityLevel.Low);
            }

            // Puts the start commands and source inputs back into the stopped state after the
            // rebuild.
            UpdateUIEnableStatus(true);
        }





        /// <summary>
        /// Swaps between the sound file group and the sound-only group. Off, and any value other
        /// than On, shows the sound file group; On shows the sound-only group. The value is stored
        /// in m_sourceState for StartProduct.
        /// </summary>
        private void AudioControlVisible(ToggleState Type)
        {
            if (Type == ToggleState.Off)
            {
                m_groupAudioControl.Visible = true;
                m_groupSoundControl.Visible = false;
            }
            else if (Type == ToggleState.On)
            {
                m_groupAudioControl.Visible = false;
                m_groupSoundControl.Visible = true;
            }
            else
            {
                m_groupAudioControl.Visible = true;
                m_groupSoundControl.Visible = false;
            }

            // Recorded after the panels change, so m_sourceState always matches what is visible.
            m_sourceState = Type;
        }

        /// <summary>
        /// Shows exactly one of four option groups for the given level and records the level in
        /// m_optionLevel. Ultra, and any unlisted value, shows the option group; Low shows the
        /// device mode group; Medium shows the video file group; High shows the control group.
        /// </summary>
        private void AudioOptionVisible(QualityLevel Type)
        {
            if (Type == QualityLevel.Ultra)
            {
                m_audioOptionGroupBox.Visible = true;
                m_audioDeviceMode.Visible = false;
                m_groupBoxCapture.Visible = false;
                m_groupBoxControl.Visible = false;
            }
            else if (Type == QualityLevel.Low)
            {
                m_audioOptionGroupBox.Visible = false;
                m_audioDeviceMode.Visible = true;
                m_groupBoxCapture.Visible = false;
                m_groupBoxControl.Visible = false;
            }
            else if (Type == QualityLevel.Medium)
            {
                m_audioOptionGroupBox.Visible = false;
                m_audioDeviceMode.Visible = false;
                m_groupBoxCapture.Visible = true;
                m_groupBoxControl.Visible = false;
            }
            else if (Type == QualityLevel.High)
            {
                m_audioOptionGroupBox.Visible = false;
                m_audioDeviceMode.Visible = false;
                m_groupBoxCapture.Visible = false;
                m_groupBoxControl.Visible = true;
            }
            else
            {
                m_audioOptionGroupBox.Visible = true;
                m_audioDeviceMode.Visible = false;
                m_groupBoxCapture.Visible = false;
                m_groupBoxControl.Visible = false;
            }

            // StartProduct reads this to choose the video capture mode, so the visible group and
            // the mode sent to the camera stay in step.
            m_optionLevel = Type;
        }




        /// <summary>
        /// Size comes from AdjustDpi: 1, 2 and 3 give 16, 24 and 32 pixel menu icons, each with its
        /// matching small, medium or large image lists for the main, help and more menus.
        /// </summary>
        void AdjustMenuSizeAndPlaceDPI(int size)
        {
            switch (size)
            {
                case 1:
                    m_menu.ImageScalingSize = new Size(16, 16);
                    UpdateMenuImages(m_menuImagesSmall);
                    UpdateHelpMenuImages(m_helpMenuImagesSmall);
                    UpdateMoreMenuImages(m_moreMenuImagesSmall);
                    break;

                case 2:
                    m_menu.ImageScalingSize = new Size(24, 24);
                    UpdateMenuImages(m_menuImagesMedium);
                    UpdateHelpMenuImages(m_helpMenuImagesMedium);
                    UpdateMoreMenuImages(m_moreMenuImagesMedium);
                    break;

                case 3:
                    m_menu.ImageScalingSize = new Size(32, 32);
                    UpdateMenuImages(m_menuImagesLarge);
                    UpdateHelpMenuImages(m_helpMenuImagesLarge);
                    UpdateMoreMenuImages(m_moreMenuImagesLarge);
                    break;

                default:
                    m_menu.ImageScalingSize = new Size(32, 32);
                    UpdateMenuImages(m_menuImagesSmall);
                    UpdateHelpMenuImages(m_helpMenuImagesSmall);
                    UpdateMoreMenuImages(m_moreMenuImagesSmall);
                    break;
            }
        }



        /// <summary>
        /// Assigns images by fixed position, so each list passed in must hold at least seven images
        /// in this order; a shorter list makes the indexer throw.
        /// </summary>
        void UpdateMenuImages(ImageList list)
        {
            m_menuStart.Image = list.Images[0];
            m_menuStop.Image = list.Images[1];
            m_menuSettings.Image = list.Images[2];
            m_menuRegister.Image = list.Images[3];
            m_menuInstallAudio.Image = list.Images[4];
            m_menuInstallVideo.Image = list.Images[5];
            m_menuExit.Image = list.Images[6];
        }

        /// <summary>
        /// Uses the same fixed-position scheme over a second set of seven menu items.
        /// </summary>
        void UpdateMoreMenuImages(ImageList list)
        {
            m_menuPurchase.Image = list.Images[0];
            m_menuUpgrade.Image = list.Images[1];
            m_menuWebsite.Image = list.Images[2];
            m_menuShutdown.Image = list.Images[3];
            m_menuRefreshAudio.Image = list.Images[4];
            m_menuVideoEffects.Image = list.Images[5];
            m_menuSoundEffects.Image = list.Images[6];
        }

        /// <summary>
        /// Toolbar icons are 32, 48 or 64 pixels for sizes 1, 2 and 3; any other size uses the
        /// large list.
        /// </summary>
        void AdjustToolBarSizeAndPlaceDPI(int size)
        {
            ImageList list = null;

            if (size == 1)
            {
                m_tool.ImageScalingSize = new Size(32, 32);
                list = m_toolImagesSmall;
            }
            else if (size == 2)
            {
                m_tool.ImageScalingSize = new Size(48, 48);
                list = m_toolImagesMedium;
            }
            else if (size == 3)
            {
                m_tool.ImageScalingSize = new Size(64, 64);
                list = m_toolImagesLarge;
            }
            else
            {
                m_tool.ImageScalingSize = new Size(64, 64);
                list = m_toolImagesLarge;
            }

            // Six toolbar buttons take images 0 to 5 of the chosen list, so each toolbar list
            // needs at least six.
            m_toolStart.Image = list.Images[0];
            m_toolStop.Image = list.Images[1];
            m_toolSettings.Image = list.Images[2];
            m_toolRegister.Image = list.Images[3];
            m_toolPurchase.Image = list.Images[4];
            m_toolHelp.Image = list.Images[5];
        }

        void AdjustAboutSizeAndPlaceDPI(int sizer)
        {
        }

        /// <summary>
        /// Only image 0 of the chosen list is used, on the monitor button.
        /// </summary>
        void AdjustMonitorControlSizeDPI(int size)
        {
            ImageList list;

            if (size == 1)
                list = m_monitorImagesSmall;
            else if (size == 2)
                list = m_monitorImagesMedium;
            else if (size == 3)
                list = m_monitorImagesLarge;
            else
                list = m_monitorImagesLarge;

            btnMonitor.Image = list.Images[0];
        }


        /// <summary>
        /// true puts the form into the stopped state and false into the running state. Running
        /// disables the start commands and locks the source inputs and effect choices, so the
        /// settings read by StartProduct cannot change until stopped. The button caption switches
        /// between the 284 and 285 strings.
        /// </summary>
        private void UpdateUIEnableStatus(bool status)
        {
            if (status == true)
            {
                m_menuStart.Enabled = true;
                m_menuStop.Enabled = false;

                m_toolStart.Enabled = true;
                m_toolStop.Enabled = false;

                m_textSoundFile.Enabled = true;
                m_btnBrowseSound.Enabled = true;
                m_textVideoFile.Enabled = true;
                m_audioInputList.Enabled = true;
                m_btnBrowseVideo.Enabled = true;
                m_groupBoxAudioSource.Enabled = true;

                string sTempPath = AudioSettings.GetInstance().GetResourceString(StringTable.GetString284());
                m_btnStartStop.Text = sTempPath;

                m_checkBoxVideoEffects.Enabled = true;
                m_checkBoxSoundEffects.Enabled = true;

                // When stopped, the effect label and edit button follow their check boxes again.
                UpdateVideoEffectsEnabled(m_checkBoxVideoEffects.Checked);
                UpdateSoundEffectsEnabled(m_checkBoxSoundEffects.Checked);
            }
            else
            {
                m_menuStart.Enabled = false;
                m_menuStop.Enabled = true;

                m_toolStart.Enabled = false;
                m_toolStop.Enabled = true;

                m_textSoundFile.Enabled = false;
                m_btnBrowseSound.Enabled = false;
                m_textVideoFile.Enabled = false;
                m_audioInputList.Enabled = false;
                m_btnBrowseVideo.Enabled = false;
                m_groupBoxAudioSource.Enabled = false;

                string sTempPath = AudioSettings.GetInstance().GetResourceString(StringTable.GetString285());
                m_btnStartStop.Text = sTempPath;

                m_checkBoxVideoEffects.Enabled = false;
                m_checkBoxSoundEffects.Enabled = false;

                // While running, both effect editors are disabled whatever the check boxes say.
                UpdateVideoEffectsEnabled(false);
                UpdateSoundEffectsEnabled(false);
            }

            // The sync slider stays enabled in both states, but StartProduct reads its value only
            // when it starts, so a change takes effect on the next start.
            m_tbSyncOffset.Enabled = true;
        }

        /// <summary>
        /// The label and the edit button of the video effects are enabled together, following
        /// bShow.
        /// </summary>
        private void UpdateVideoEffectsEnabled(bool bShow)
        {
            if (bShow == true)
            {
                m_labelVideoEffects.Enabled = true;
                m_btnVideoEffects.Enabled = true;
            }
            else
            {
                m_labelVideoEffects.Enabled = false;
                m_btnVideoEffects.Enabled = false;
            }
        }

        /// <summary>
        /// Same as UpdateVideoEffectsEnabled, for the sound effects label and button.
        /// </summary>
        private void UpdateSoundEffectsEnabled(bool bShow)
        {
            if (bShow == true)
            {
                m_labelSoundEffects.Enabled = true;
                m_btnSoundEffects.Enabled = true;
            }
            else
            {
                m_labelSoundEffects.Enabled = false;
                m_btnSoundEffects.Enabled = false;
            }
        }




        // 更新视频转场列表的名字
        private void UpdateEffectListName()
        {
            m_labelVideoEffects.Text = PackageBackgroundEffectPath(m_videoEffects);

            m_labelSoundEffects.Text = PackageBackgroundEffectPath(m_soundEffects);
        }

        /// <summary>
        /// Modal; the using declaration disposes the dialog when the method returns.
        /// </summary>
        private void ShowSettings()
        {
            using FormSettings settings = new FormSettings();
            settings.ShowDialog();
        }

        /// <summary>
        /// Always returns 0 once AudioSettings has been asked to shut down.
        /// </summary>
        public int ShutdownApp()
        {
            AudioSettings.GetInstance().Shutdown();
            return 0;
        }

        /// <summary>
        /// Returns true when the requested start or stop must be refused. A licensed copy returns
        /// false at once, and so does an unlicensed copy with trial time left. An unlicensed copy
        /// whose trial has ended gets a Yes/No prompt; Yes calls Shutdown, and the method returns
        /// true whichever button is pressed.
        /// </summary>
        private bool StopProductAuthorization()
        {
            if (AudioSettings.GetInstance().IsLicensed())
                return false;

            if (AudioSettings.GetInstance().IsTrialExpired())
            {
                string sCaption = AudioSettings.GetInstance().GetCaption();
                string sMessage1 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString286());
                string sMessage2 = AudioSettings.GetInstance().GetResourceString(StringTable.GetString287());

                if (MessageBox.Show(string.Concat(sMessage1, Environment.NewLine, Environment.NewLine, sMessage2), sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    AudioSettings.GetInstance().Shutdown();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// After the install dialog closes, the device label is re-read so a newly installed device
        /// shows in the normal colour.
        /// </summary>
        private void InstallAudioDevice()
        {
            using FormInstallAudioDevice install = new FormInstallAudioDevice();
            install.ShowDialog();
            UpdateAudioDevice();
        }

        /// <summary>
        /// Same as InstallAudioDevice, for the video device dialog and label.
        /// </summary>
        private void InstallVideoDevice()
        {
            using FormInstallVideoDevice install = new FormInstallVideoDevice();
            install.ShowDialog();
            UpdateVideoDevice();
        }

        /// <summary>
        /// Only for licensed copies. It takes the larger of the licence and trial seconds left and
        /// compares it with ReminderDays converted to seconds. For example, if ReminderDays were 7
        /// the limit would be 604800 seconds, and 3 days left (259200) would bring up the renewal
        /// prompt; Yes calls Renew.
        /// </summary>
        public void CheckTrialExpiry()
        {
            if (AudioSettings.GetInstance().IsLicensed())
            {
                long nLicenseLeft = AudioSettings.GetInstance().GetLicenseSecondsLeft();
                long nTrialLeft = AudioSettings.GetInstance().GetTrialSecondsLeft();
                long nLeft = nLicenseLeft;
                if (nTrialLeft > nLeft)
                    nLeft = nTrialLeft;

                if (nLeft < AudioSettings.ReminderDays * 24 * 60 * 60)
                {
                    string sCaption = AudioSettings.GetInstance().GetCaption();
                    if (MessageBox.Show(AudioSettings.GetInstance().GetResourceString(StringTable.GetString31()), sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        AudioSettings.GetInstance().Renew();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds m_audioEndPoints from the mixer's input endpoints, given as id and name pairs,
        /// then refills the combo box from it. Endpoints whose name contains VirtualDeviceTag,
        /// ignoring case, are left out of both.
        /// </summary>
        private void LoadAudioInputs(string sSelected)
        {
            m_audioEndPoints.Clear();
            foreach (KeyValuePair<string, string> pair in AudioMixer.Instance().GetInputEndPoints(AudioMixer.ModeInput))
            {
                string sId = pair.Key;
                string sName = pair.Value;
                // IndexOf returns -1 when the tag is absent, so only names without the tag are
                // kept.
                if (sName.IndexOf(AudioSettings.VirtualDeviceTag, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    SessionInfo info = new SessionInfo();
                    info.PrimaryText = sId;
                    info.SecondaryText = sName;
                    m_audioEndPoints.Add(info);
                }
            }

            FillAudioInputList(sSelected);
        }

        /// <summary>
        /// Adds the names in the same order as m_audioEndPoints, so list index i always refers to
        /// m_audioEndPoints[i]. Items.Clear leaves SelectedIndex at -1, which is also what remains
        /// when there are no endpoints.
        /// </summary>
        private void FillAudioInputList(string sSelected)
        {
            int nSelect = -1;
            m_audioInputList.Items.Clear();
            foreach (SessionInfo info in m_audioEndPoints)
            {
                int nIndex = m_audioInputList.Items.Add(info.SecondaryText);
                if (sSelected == info.PrimaryText)
                    nSelect = nIndex;
            }

            if (nSelect > 0)
            {
                m_audioInputList.SelectedIndex = nSelect;
                return;
            }

            // Fallback: when the wanted id did not pick an entry, the first input is chosen, if
            // there is one.
            if (m_audioInputList.Items.Count > 0)
                m_audioInputList.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the effect string given to the camera. Each item becomes format 95 with its Label
        /// when its Note equals the GetString62 value, or format 288 with Label and Note otherwise.
        /// Each piece is prefixed with the 289 string. Comma characters are then trimmed from both
        /// ends of the whole result.
        /// </summary>
        private string PackageEffectPath(List<UpdateItem> items)
        {
            string sAllEffect = StringTable.GetString62();
            foreach (var item in items)
            {
                string sEffect = item.Label;
                var Effect = item.Note;

                string szEffect = StringTable.GetString62();
                if (Effect == StringTable.GetString62())
                {
                    szEffect = string.Format(StringTable.GetString95(), sEffect);
                }
                else
                {
                    szEffect = string.Format(StringTable.GetString288(), sEffect, Effect);
                }

                sAllEffect += StringTable.GetString289() + szEffect;
            }

            // Trim removes commas only at the two ends; commas inside the joined text are kept.
            sAllEffect = sAllEffect.Trim(',');
            return sAllEffect;
        }

        /// <summary>
        /// Builds the text shown in the effect labels. Each item gives format 290 with its Heading
        /// and Note, prefixed with the 291 string.
        /// </summary>
        string PackageBackgroundEffectPath(List<UpdateItem> items)
        {
            string sAllEffect = StringTable.GetString62();
            foreach (var item in items)
            {
                string sEffect = item.Heading;

                string szEffect;
                szEffect = string.Format(StringTable.GetString290(), sEffect, item.Note);

                sAllEffect += StringTable.GetString291() + szEffect;
            }

            char[] replaceChars = new char[] { '-', '>', ' ' };
            // Trims every '-', '>' and space at either end of the joined text, including any such
            // characters at the start of the first heading or the end of the last note.
            sAllEffect = sAllEffect.Trim(replaceChars);
            return sAllEffect;
        }




        /// <summary>
        /// Releases the camera. On success it returns the form to the stopped state: start commands
        /// enabled, both timers off, both views black, monitor caption reset and preview buffers
        /// zeroed. On failure it shows the code and leaves the form as it is.
        /// </summary>
        private void StopProduct()
        {
            int result = ReleaseCamera();
            if (result == 0)
            {
                m_bStarting = false;

                UpdateUIEnableStatus(true);

                m_timerPreview.Enabled = false;

                m_audioLevelView.FillBlack();
                m_videoPreviewView.FillBlack();

                m_timerMonitor.Enabled = false;
                btnMonitor.Text = AudioSettings.GetInstance().GetResourceString("MonitorOff");

                // The buffers stay allocated and are only zeroed, so the next start reuses them.
                ClearPreview();
                return;
            }

            string sMessage = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString297()), result);
            AudioSettings.GetInstance().ShowMessage(sMessage);
        }

        /// <summary>
        /// Returns -1 when there is no handle. Otherwise it runs stop, close, uninitialize, free
        /// and clear-buffer in that order and returns the first nonzero code, skipping the steps
        /// after it. It returns 0 only when all five succeed.
        /// </summary>
        private int ReleaseCamera()
        {
            var hManager = m_hCameraManager;

            if (hManager == IntPtr.Zero)
                return -1;

            int result = 0;

            result = VirtualCameraApi.StopCamera(hManager);
            if (result != 0) return result;

            result = VirtualCameraApi.CloseCamera(hManager);
            if (result != 0) return result;

            result = VirtualCameraApi.UninitializeCamera(hManager);
            if (result != 0) return result;

            result = VirtualCameraApi.FreeCameraManager(hManager);
            if (result != 0) return result;

            result = VirtualCameraApi.ClearDeviceBuffer();
            if (result != 0) return result;

            return 0;
        }




        private void ApplyVideoTransferComplete(object state)
        {
        }





        #region 制作中广播接口
        /// <summary>
        /// Called through the delegate registered on the camera. Post queues the UI update and
        /// returns without waiting; only status is passed on, and current and total are not used.
        /// </summary>
        private void OnAudioTransferProgress(int status, long current, long total)
        {
            if (m_syncContext != null)
            {
                m_syncContext.Post(new SendOrPostCallback(ApplyAudioTransferProgress), status);
            }
        }

        /// <summary>
        /// Posts the completion status to the UI thread without waiting.
        /// </summary>
        private void OnAudioTransferComplete(int status)
        {
            if (m_syncContext != null)
            {
                m_syncContext.Post(new SendOrPostCallback(ApplyAudioTransferComplete), status);
            }
        }

        /// <summary>
        /// Same as the audio progress callback, but posts to the video progress handler.
        /// </summary>
        private void OnVideoTransferProgress(int status, long current, long total)
        {
            if (m_syncContext != null)
            {
                m_syncContext.Post(new SendOrPostCallback(ApplyVideoTransferProgress), status);
            }
        }

        /// <summary>
        /// Posts to ApplyVideoTransferComplete on the UI thread.
        /// </summary>
        private void OnVideoTransferComplete(int status)
        {
            if (m_syncContext != null)
            {
                m_syncContext.Post(new SendOrPostCallback(ApplyVideoTransferComplete), status);
            }
        }

        /// <summary>
        /// Turns the selected option back into a level, using the device index because
        /// UpdateAudioMode builds lists of different lengths. With device 0, options 0 to 3 give
        /// Ultra, Low, Medium and High. With device 1, options 0 to 2 give Low, Medium and High.
        /// For example, option 1 is Low with device 0 but Medium with device 1. Unknown indexes
        /// give Low.
        /// </summary>
        private void m_audioOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            QualityLevel option = QualityLevel.Low;


            int nIndex = m_audioDeviceList.SelectedIndex;

            if (nIndex == 0)
            {
                int nOption = m_audioOption.SelectedIndex;

                if (nOption == 0)
                    option = QualityLevel.Ultra;
                else if (nOption == 1)
                    option = QualityLevel.Low;
                else if (nOption == 2)
                    option = QualityLevel.Medium;
                else if (nOption == 3)
                    option = QualityLevel.High;
                else
                    option = QualityLevel.Low;
            }
            else if (nIndex == 1)
            {
                int nOption = m_audioOption.SelectedIndex;

                if (nOption == 0)
                    option = QualityLevel.Low;
                else if (nOption == 1)
                    option = QualityLevel.Medium;
                else if (nOption == 2)
                    option = QualityLevel.High;
                else
                    option = QualityLevel.Low;
            }

            // Shows the panel for the level and records it for StartProduct.
            AudioOptionVisible(option);
        }

        #endregion






        /// <summary>
        /// Runs the same DPI-based icon sizing as Load when the window's DPI changes.
        /// </summary>
        private void FormMain_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            AdjustDpi();
        }

        private void menuStart_Click(object sender, System.EventArgs e)
        {
            StartProduct();
        }

        private void menuStop_Click(object sender, System.EventArgs e)
        {
            StopProduct();
        }

        private void menuSettings_Click(object sender, System.EventArgs e)
        {
            ShowSettings();
        }

        private void menuRegister_Click(object sender, System.EventArgs e)
        {
            ShowRegistration();
        }

        private void menuPurchase_Click(object sender, System.EventArgs e)
        {
            ShowPurchase();
        }

        private void menuCommand1_Click(object sender, System.EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand1();
        }

        private void toolStart_Click(object sender, System.EventArgs e)
        {
            StartProduct();
        }

        private void toolStop_Click(object sender, System.EventArgs e)
        {
            StopProduct();
        }

        private void menuExit_Click(object sender, System.EventArgs e)
        {
            // Closes the form through the normal close path, so the closing events run.
            base.Close();
        }

        private void toolSettings_Click(object sender, System.EventArgs e)
        {
            ShowSettings();
        }

        private void menuWebsite_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Starts a process with the two string-table values as file name and arguments. A
                // Win32Exception, raised when the process cannot be started, is swallowed so the
                // menu does nothing.
                System.Diagnostics.Process.Start(StringTable.GetString301(), StringTable.GetString302());
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        private void menuCommand2_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand2();
        }

        private void menuCommand3_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand3();
        }

        private void menuCommand4_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand4();
        }

        private void menuCommand5_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand5();
        }

        private void menuCommand6_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand6();
        }

        private void menuCommand7_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand7();
        }

        private void menuCommand8_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand8();
        }

        private void menuCommand9_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand9();
        }

        private void menuCommand10_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand10();
        }

        private void menuCommand11_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand11();
        }

        private void menuCommand12_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand12();
        }

        private void menuCommand13_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand13();
        }

        private void menuCommand14_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand14();
        }

        private void menuCommand15_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand15();
        }

        private void menuShutdown_Click(object sender, EventArgs e)
        {
            ShutdownApp();
        }

        private void toolRegister_Click(object sender, EventArgs e)
        {
            ShowRegistration();
        }

        private void toolPurchase_Click(object sender, EventArgs e)
        {
            ShowPurchase();
        }

        private void toolCommand15_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand15();
        }

        private void menuCommand16_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand16();
        }

        private void toolCommand1_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand1();
        }

        /// <summary>
        /// Unlike the auto start, this refreshes the device labels and input list before starting.
        /// </summary>
        private void menuStartNow_Click(object sender, EventArgs e)
        {
            RunCaptureAsync(true);
        }

        /// <summary>
        /// The authorization check runs before either branch, so it applies to stop as well as to
        /// start. m_bStarting then decides which of the two runs.
        /// </summary>
        private void m_btnStartStop_Click(object sender, EventArgs e)
        {
            if (StopProductAuthorization())
                return;

            if (m_bStarting == true)
                StopProduct();
            else
                StartProduct();
        }




        private void m_audioInstall_Click(object sender, EventArgs e)
        {
            InstallAudioDevice();
        }

        private void menuInstallAudio_Click(object sender, EventArgs e)
        {
            InstallAudioDevice();
        }

        private void btnMonitor_Click(object sender, EventArgs e)
        {
            ToggleMonitor();
        }

        private void menuCommand17_Click(object sender, EventArgs e)
        {
            AudioSettings.GetInstance().RunCommand17();
        }

        /// <summary>
        /// Index 1 shows the sound-only group and every other index shows the sound file group. The
        /// option list is then rebuilt because its length depends on this index.
        /// </summary>
        private void m_audioDeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nIndex = m_audioDeviceList.SelectedIndex;

            if (nIndex == 0)
            {
                AudioControlVisible(ToggleState.Off);
            }
            else if (nIndex == 1)
            {
                AudioControlVisible(ToggleState.On);
            }
            else
            {
                AudioControlVisible(ToggleState.Off);
            }

            UpdateAudioMode();
        }

        private void m_videoInstall_Click(object sender, EventArgs e)
        {
            InstallVideoDevice();
        }

        private void menuInstallVideo_Click(object sender, EventArgs e)
        {
            InstallVideoDevice();
        }

        /// <summary>
        /// Keeps the video effects label and button in step with the check box.
        /// </summary>
        private void m_checkBoxVideoEffects_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateVideoEffectsEnabled(m_checkBoxVideoEffects.Checked);
        }

        /// <summary>
        /// Keeps the sound effects label and button in step with the check box.
        /// </summary>
        private void m_checkBoxSoundEffects_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateSoundEffectsEnabled(m_checkBoxSoundEffects.Checked);
        }

        /// <summary>
        /// Hands the current list to the effects dialog and afterwards takes back whatever its
        /// Effects property holds, whatever the dialog result. Any cancel handling therefore lies
        /// in the dialog.
        /// </summary>
        private void EditVideoEffects_Click(object sender, EventArgs e)
        {
            using FormEffectsManager effectManager = new FormEffectsManager();
            effectManager.EffectKind = UpdateSources.VideoEffectKind;
            effectManager.Effects = m_videoEffects;
            effectManager.ShowDialog();
            m_videoEffects = effectManager.Effects;
            UpdateEffectListName();
        }

        /// <summary>
        /// Same flow as the video effects, but with the sound effect kind and list.
        /// </summary>
        private void EditSoundEffects_Click(object sender, EventArgs e)
        {
            using FormEffectsManager effectManager = new FormEffectsManager();
            effectManager.EffectKind = UpdateSources.SoundEffectKind;
            effectManager.Effects = m_soundEffects;
            effectManager.ShowDialog();
            m_soundEffects = effectManager.Effects;
            UpdateEffectListName();
        }

        private void NoOp_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes the GetString62 value as the wanted id, so the selection falls back to the first
        /// input unless an endpoint has that id.
        /// </summary>
        private void m_btnRefreshAudio_Click(object sender, EventArgs e)
        {
            LoadAudioInputs(StringTable.GetString62());
        }

        private string GetTitle()
        {
            return AudioSettings.GetInstance().GetTitle();
        }

        /// <summary>
        /// Picks size 1, 2 or 3 from the screen's DPI (up to 96, up to 144, above) and sizes the
        /// menu, toolbar, about and monitor images by it.
        /// </summary>
        private void AdjustDpi()
        {
            float dpi;
            // A Graphics for this window, read for its horizontal DPI and disposed at once.
            using (Graphics graphics = CreateGraphics())
            {
                dpi = graphics.DpiX;
            }
            // For example, 96 gives 1, 120 gives 2, 144 gives 2 and 192 gives 3.
            int size = dpi <= 96 ? 1 : dpi <= 144 ? 2 : 3;
            AdjustMenuSizeAndPlaceDPI(size);
            AdjustToolBarSizeAndPlaceDPI(size);
            AdjustAboutSizeAndPlaceDPI(size);
            AdjustMonitorControlSizeDPI(size);
        }

        /// <summary>
        /// The seven help items take images 0 to 6 in this order, so each help list needs at least
        /// seven images.
        /// </summary>
        void UpdateHelpMenuImages(ImageList list)
        {
            m_menuHelpTopics.Image = list.Images[0];
            m_menuUserGuide.Image = list.Images[1];
            m_menuCheckUpdates.Image = list.Images[2];
            m_menuValidate.Image = list.Images[3];
            m_menuRefreshLicense.Image = list.Images[4];
            m_menuAbout.Image = list.Images[5];
            m_menuHomePage.Image = list.Images[6];
        }

        /// <summary>
        /// The guide link shows while a virtual device is still to be installed.
        /// </summary>
        private void SwitchGuideChange()
        {
            m_linkLabel.Visible = m_audioDevice.ForeColor == Color.Red || m_videoDevice.ForeColor == Color.Red;
        }

        private void ShowRegistration()
        {
            // Shown modally over the main window.
            new RendaVik.FormOnlineValidateDialog().ShowDialog();
        }

        private void ShowPurchase()
        {
            AudioSettings.GetInstance().ShowPurchase();
        }

        /// <summary>
        /// Sends the chosen sources to the virtual devices. An unlicensed copy whose trial has
        /// ended is refused. On a failure what was created is released, the code is shown and the
        /// window stays stopped.
        /// </summary>
        private void StartProduct()
        {
            if (StopProductAuthorization())
                return;

            // Sound-only mode (device index 1) creates the manager with the alternate device type
            // and secondary camera type.
            bool bSoundOnly = m_audioDeviceList.SelectedIndex == 1;
            var hManager = VirtualCameraApi.CreateCameraManager(
                bSoundOnly ? VirtualCameraApi.AlternateDeviceType : VirtualCameraApi.DefaultDeviceType,
                bSoundOnly ? VirtualCameraApi.SecondaryCameraType : VirtualCameraApi.DefaultCameraType);

            // The callbacks are the delegates created in Load, so Load must have run first. They
            // are registered before InitializeCamera, so reports during opening reach the form.
            VirtualCameraApi.SetVideoTransferProgressCallback(hManager, m_videoProgressCallback);
            VirtualCameraApi.SetVideoTransferCompleteCallback(hManager, m_videoCompleteCallback);
            VirtualCameraApi.SetAudioTransferProgressCallback(hManager, m_audioProgressCallback);
            VirtualCameraApi.SetAudioTransferCompleteCallback(hManager, m_audioCompleteCallback);

            VirtualCameraApi.SetCaptureType(hManager, m_nCaptureType);
            VirtualCameraApi.SetRecordMouse(hManager, m_bRecordMouse);
            // The effect strings are sent even when the check box is off; the flag tells the
            // camera whether to use them.
            VirtualCameraApi.SetVideoEffectEnabled(hManager, m_checkBoxVideoEffects.Checked, PackageEffectPath(m_videoEffects));
            VirtualCameraApi.SetSoundEffectEnabled(hManager, m_checkBoxSoundEffects.Checked, PackageEffectPath(m_soundEffects));

            // The slider gives the sound's offset in milliseconds; the camera takes 100 ns units.
            m_lAdjustmentPts = m_tbSyncOffset.Value * 10000L;
            // For example, a slider value of 250 gives 250 × 10000 = 2,500,000.
            VirtualCameraApi.SetAdjustmentPts(hManager, m_lAdjustmentPts);

            // The picture: the screen, the chosen video file, or none.
            string sVideo = StringTable.GetString62();
            // Low and High leave NoCaptureMode in place, so only Ultra and Medium give the camera
            // a picture.
            int nVideoMode = VirtualCameraApi.NoCaptureMode;
            if (m_optionLevel == QualityLevel.Ultra)
            {
                nVideoMode = VirtualCameraApi.PrimaryCaptureMode;
            }
            else if (m_optionLevel == QualityLevel.Medium)
            {
                sVideo = m_textVideoFile.Text;
                nVideoMode = VirtualCameraApi.SecondaryCaptureMode;
            }

            // The sound: the chosen sound file, or else the selected microphone.
            string sAudio = GetSelectedInputId();
            int nAudioMode = VirtualCameraApi.PrimaryCaptureMode;
            // The sound file is used only while the sound file group is shown (Off) and the text
            // box holds something. Otherwise the selected microphone id is used, which with no
            // selection is the GetString62 value.
            if (m_sourceState == ToggleState.Off && m_textSoundFile.Text.Length > 0)
            {
                sAudio = m_textSoundFile.Text;
                nAudioMode = VirtualCameraApi.SecondaryCaptureMode;
            }

            // Each step runs only if the one before returned 0, so result ends as 0 or as the
            // first failing code.
            int result = VirtualCameraApi.InitializeCamera(hManager);
            if (result == 0)
                result = VirtualCameraApi.OpenCamera(hManager, sVideo, nVideoMode, sAudio, nAudioMode);
            if (result == 0)
                result = VirtualCameraApi.StartCamera(hManager, m_dOffsetX, m_dOffsetY, AudioSettings.DefaultWidth, AudioSettings.DefaultHeight);

            // Cleanup calls close, uninitialize and free whichever step failed, and ignores their
            // own codes. The handle is never stored, so the form stays stopped.
            if (result != 0)
            {
                VirtualCameraApi.CloseCamera(hManager);
                VirtualCameraApi.UninitializeCamera(hManager);
                VirtualCameraApi.FreeCameraManager(hManager);
                m_hCameraManager = IntPtr.Zero;
                string sMessage = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString297()), result);
                AudioSettings.GetInstance().ShowMessage(sMessage);
                return;
            }

            // Stored only after all three steps succeed, so ReleaseCamera never sees a half-opened
            // handle from this method.
            m_hCameraManager = hManager;
            m_bStarting = true;
            UpdateUIEnableStatus(false);
            // Starts polling preview frames. The monitor timer remains under the button's control.
            m_timerPreview.Enabled = true;
        }

        /// <summary>
        /// The endpoint id of the selected input, or the empty string with none selected.
        /// </summary>
        private string GetSelectedInputId()
        {
            int nIndex = m_audioInputList.SelectedIndex;
            // Valid because the combo box and m_audioEndPoints are filled in the same order by
            // FillAudioInputList.
            return nIndex >= 0 ? m_audioEndPoints[nIndex].PrimaryText : StringTable.GetString62();
        }

        /// <summary>
        /// Starts capture later on the UI thread, so the caller (the first paint) is not held up.
        /// With bRefresh the device labels and the input list are brought up to date first.
        /// </summary>
        private void RunCaptureAsync(bool bRefresh)
        {
            // BeginInvoke needs the window handle, and it exists once Paint or a menu click has
            // run. The lambda runs later from the message loop.
            BeginInvoke(new Action(() =>
            {
                if (bRefresh)
                {
                    // The device labels are re-read first, and the input list is rebuilt keeping
                    // the current selection where the id is still present.
                    UpdateAudioDevice();
                    UpdateVideoDevice();
                    LoadAudioInputs(GetSelectedInputId());
                }
                // Skips the start when the camera is already running, so a second request does
                // nothing.
                if (m_bStarting == false)
                    StartProduct();
            }));
        }

        /// <summary>
        /// Flips the monitor timer and sets the button caption to match. Turning it off lets the
        /// progress handlers write the status line again.
        /// </summary>
        private void ToggleMonitor()
        {
            m_timerMonitor.Enabled = !m_timerMonitor.Enabled;
            btnMonitor.Text = AudioSettings.GetInstance().GetResourceString(m_timerMonitor.Enabled ? "MonitorOn" : "MonitorOff");
        }

        /// <summary>
        /// Zeroes the buffers without freeing them and resets the status text. Null buffers, before
        /// the first tick, are skipped.
        /// </summary>
        private void ClearPreview()
        {
            if (m_previewBuffer != null)
                Array.Clear(m_previewBuffer, 0, m_previewBuffer.Length);
            if (m_audioDisplayData != null)
                Array.Clear(m_audioDisplayData, 0, m_audioDisplayData.Length);
            m_labelStatus.Text = StringTable.GetString62();
        }

        /// <summary>
        /// state is the boxed status code posted by OnAudioTransferProgress; it fills the format's
        /// first placeholder.
        /// </summary>
        private void ApplyAudioTransferProgress(object state)
        {
            // While the monitor runs, the status line keeps its reading.
            if (m_timerMonitor.Enabled)
                return;
            m_labelStatus.Text = string.Format(AudioSettings.GetInstance().GetResourceString("AudioProgress"), state);
        }

        private void ApplyAudioTransferComplete(object state)
        {
            // No monitor check here, so a completion message always replaces the status line.
            m_labelStatus.Text = string.Format(AudioSettings.GetInstance().GetResourceString("AudioComplete"), state);
        }

        private void ApplyVideoTransferProgress(object state)
        {
            // While the monitor runs, the status line keeps its reading.
            if (m_timerMonitor.Enabled)
                return;
            // state is the status posted by OnVideoTransferProgress.
            m_labelStatus.Text = string.Format(AudioSettings.GetInstance().GetResourceString("VideoProgress"), state);
        }

        /// <summary>
        /// Hands the camera's preview frame to the preview view, and a picture of the sound levels
        /// (one green column a value, on black) to the level view.
        /// </summary>
        private void m_timerPreview_Tick(object sender, EventArgs e)
        {
            // Allocated once at four bytes a pixel at the default size. For example, if the
            // defaults were 1280 by 720, that would be 3,686,400 bytes. Its length is passed so
            // the native call knows the limit.
            if (m_previewBuffer == null)
                m_previewBuffer = new byte[AudioSettings.DefaultWidth * AudioSettings.DefaultHeight * 4];
            // The frame is shown only when the call returns 0. The view gets nStride × height
            // bytes, the rows as the camera wrote them.
            if (VirtualCameraApi.GetPreviewImageData(m_hCameraManager, out m_nPreviewWidth, out m_nPreviewHeight, out int nStride, m_previewBuffer, m_previewBuffer.Length) == 0)
                m_videoPreviewView.UpdateFrame(m_nPreviewWidth, m_nPreviewHeight, m_nPreviewFormat, m_previewBuffer, nStride * m_nPreviewHeight);

            if (m_audioDisplayData == null)
                m_audioDisplayData = new double[m_nAudioDataCount];
            // Level values are drawn only when the call returns 0; otherwise the level view keeps
            // its last picture.
            if (VirtualCameraApi.GetAudioDisplayData(m_hCameraManager, m_audioDisplayData, m_nAudioDataCount) == 0)
            {
                // Builds a new image each tick, 32 columns by 64 rows at four bytes a pixel: 32 ×
                // 64 × 4 = 8192 bytes with the default count.
                const int nHeight = 64;
                byte[] levels = new byte[m_nAudioDataCount * nHeight * 4];
                for (int x = 0; x < m_nAudioDataCount; x++)
                {
                    // Each value is clamped to 0..1 before scaling. For example, 0.25 gives nTop =
                    // 64 − 16 = 48, so rows 48 to 63 of that column are lit; a value of 0 lights
                    // none and 1 or more lights all 64.
                    int nTop = nHeight - (int)(Math.Max(0, Math.Min(1, m_audioDisplayData[x])) * nHeight);
                    for (int y = 0; y < nHeight; y++)
                    {
                        // Rows run top to bottom, each m_nAudioDataCount pixels wide. For example,
                        // x = 3, y = 10 gives (10 × 32 + 3) × 4 = 1292.
                        int o = (y * m_nAudioDataCount + x) * 4;
                        // Byte 1 of a pixel is 200 in lit rows and 0 above them; bytes 0 and 2
                        // stay 0.
                        levels[o + 1] = (byte)(y >= nTop ? 200 : 0);
                        // Byte 3 is 255 for every pixel, lit or not.
                        levels[o + 3] = 255;
                    }
                }
                // The level image is handed over with the same format value as the video preview.
                m_audioLevelView.UpdateFrame(m_nAudioDataCount, nHeight, m_nPreviewFormat, levels, levels.Length);
            }
        }

        /// <summary>
        /// Polls both transfer statuses and writes them into one status line. While this timer
        /// runs, the progress handlers skip their updates, so this text is not overwritten by them.
        /// </summary>
        private void m_timerMonitor_Tick(object sender, EventArgs e)
        {
            int nVideo = VirtualCameraApi.QueryVideoTransferStatus(m_hCameraManager);
            int nAudio = VirtualCameraApi.QueryAudioTransferStatus(m_hCameraManager);
            m_labelStatus.Text = string.Format(AudioSettings.GetInstance().GetResourceString("TransferStatus"), nVideo, nAudio);
        }

        private void m_btnBrowseVideo_Click(object sender, EventArgs e)
        {
            // The path is taken only on OK; a cancelled dialog leaves the text box as it was.
            if (m_openVideoFileDialog.ShowDialog() == DialogResult.OK)
                m_textVideoFile.Text = m_openVideoFileDialog.FileName;
        }

        private void m_btnBrowseSound_Click(object sender, EventArgs e)
        {
            // Same as the video browse: only OK replaces the sound file path.
            if (m_openSoundFileDialog.ShowDialog() == DialogResult.OK)
                m_textSoundFile.Text = m_openSoundFileDialog.FileName;
        }

        /// <summary>
        /// Disposes the designer components only when disposing is true, then always passes the
        /// call on to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
