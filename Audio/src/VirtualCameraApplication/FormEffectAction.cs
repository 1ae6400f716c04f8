/*
 * Dialog that lets the user pick one video or sound effect and set its parameters, either to add a
 * new effect or to edit an existing one. The caller sets EffectKind, EditMode and, when editing,
 * SelectedEffect before showing it. On load the form fetches the effect list for that kind and
 * fills the combo box; when editing, it locks the combo on the matching effect and restores the
 * sliders from the effect's Note text. Choosing an effect shows one parameter panel at a shared
 * position. The Select button formats the slider values back into SelectedEffect.Note, which the
 * caller reads once the dialog returns OK.
 */
using App;
using Audio;

namespace VirtualCameraApplication;

public class FormEffectAction : Form
{
    /// <summary>
    /// Chooses which effect list is loaded (video or sound) and which titles are shown, so it must
    /// be set before the form loads.
    /// </summary>
    public int EffectKind = UpdateSources.VideoEffectKind;

    /// <summary>
    /// In Add mode the user may choose any effect from the combo box; in Edit mode the combo is
    /// locked and the form works on the effect passed in SelectedEffect.
    /// </summary>
    public int EditMode = AudioSettings.ModeAdd;

    /// <summary>
    /// In Edit mode this is the caller's item, changed in place by the Select handler; in Add mode
    /// the handler sets it to the chosen list entry. Its Note holds the parameter text this form
    /// reads and writes.
    /// </summary>
    public UpdateItem? SelectedEffect;

    /// <summary>
    /// Effect entries in combo-box order, so a combo index is also an index into this list; it
    /// stays null until the form loads.
    /// </summary>
    private List<UpdateItem>? effectList;

    private System.ComponentModel.IContainer? components = null;
    private Label label_Effect;
    private ComboBox comboBox_Effect;
    private GroupBox groupBox_Option;
    private Button button_Select;
    private Button button_Cancel;
    private Label label_Description;
    private GroupBox groupBox_Strength;
    private Label label_StrengthValue;
    private Label label_Strength1;
    private Label label_Strength2;
    private TrackBar trackBar_Strength;
    private GroupBox groupBox_Intensity;
    private Label label_IntensityValue;
    private Label label_Intensity1;
    private Label label_Intensity2;
    private TrackBar trackBar_Intensity;
    private GroupBox groupBox_Color;
    private TrackBar trackBar_ColorExposure;
    private TrackBar trackBar_ColorContrast;
    private Label label_Color3;
    private TrackBar trackBar_ColorBurn;
    private Label label_Color1;
    private Label label_Color2;
    private Label label_ColorExposureValue;
    private Label label_ColorContrastValue;
    private Label label_ColorBurnValue;

    /// <summary>
    /// Reads a number stored after openTag in text, up to the next closing marker or the end of the
    /// text. Returns defaultValue when the tag is absent or the text between does not parse; a Note
    /// with the tag followed by 1.5 and the marker gives 1.5. Parsing follows the current culture,
    /// as does the formatting in EventControlInput.
    /// </summary>
    private double ConvertValueFromTagText(string text, string openTag, double defaultValue)
    {
        int indexOpenTag = text.IndexOf(openTag);

        if (indexOpenTag >= 0)
        {
            int indexStart = indexOpenTag + openTag.Length;

            // The search for the closing marker starts after the tag, so a marker earlier in the
            // text is not taken as the end.
            int indexEnd = text.IndexOf(StringTable.GetString169(), indexStart);

            // A missing closing marker means the value runs to the end of the text.
            if (indexEnd < 0)
            {
                indexEnd = text.Length;
            }
            int length = indexEnd - indexStart;

            var valueText = text.Substring(indexStart, length);

            if (double.TryParse(valueText, out double result))
            {
                return result;
            }
        }

        return defaultValue;
    }

    /// <summary>
    /// Sets the window title and the Select button text from the kind and mode; any other
    /// combination keeps the initial string for both.
    /// </summary>
    private void ControlUpdateTitle()
    {
        #region Parameter Display Update

        var title = StringTable.GetString62();
        var buttonText = StringTable.GetString62();

        if (EffectKind == UpdateSources.VideoEffectKind)
        {
            if (EditMode == AudioSettings.ModeAdd)
                (title, buttonText) =
                (
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString170()),
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString171())
                );
            else if (EditMode == AudioSettings.ModeEdit)
                (title, buttonText) =
                (
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString172()),
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString173())
                );
        }
        else if (EffectKind == UpdateSources.SoundEffectKind)
        {
            if (EditMode == AudioSettings.ModeAdd)
                (title, buttonText) =
                (
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString174()),
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString171())
                );
            else if (EditMode == AudioSettings.ModeEdit)
                (title, buttonText) =
                (
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString175()),
                    AudioSettings.GetInstance().GetResourceString(StringTable.GetString173())
                );
        }

        #endregion
        this.Text = title;
        button_Select.Text = buttonText;
    }

    #region Control Update

    /// <summary>
    /// Refills the combo box with each effect's Heading in list order. Selecting index 0 raises
    /// SelectedIndexChanged, which runs EventControlChanged to show the first effect's description
    /// and panel; an empty list leaves nothing selected.
    /// </summary>
    private void ControlUpdateEffect()
    {
        if (effectList != null)
        {
            comboBox_Effect.Items.Clear();

            foreach (var item in effectList)
            {
                string title = item.Heading;

                _ = item.Footer;

                comboBox_Effect.Items.Add(title);
            }

            if (comboBox_Effect.Items.Count > 0)
            {
                comboBox_Effect.SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Shows at most one parameter panel for the effect type and places it where groupBox_Option
    /// sits, so every panel occupies the same spot. Grayscale and mirror use the option panel, and
    /// types not listed here show no panel. The trackbar handlers are called directly so the value
    /// labels match the current slider positions.
    /// </summary>
    private void ControlUpdateEffectParameter(int type)
    {
        groupBox_Option.Visible = false;
        groupBox_Strength.Visible = false;
        groupBox_Intensity.Visible = false;
        groupBox_Color.Visible = false;
        // groupBox_Option is only ever moved to its own position, so this reference spot stays
        // fixed across calls.
        int posTop = groupBox_Option.Top;
        int posLeft = groupBox_Option.Left;

        if (type == UpdateSources.VolumeEffect)
        {
            groupBox_Strength.Visible = true;
            groupBox_Strength.Top = posTop;
            groupBox_Strength.Left = posLeft;
            EventTrackBarStrengthChanged(trackBar_Strength, new EventArgs());
        }
        if (type == UpdateSources.PitchEffect)
        {
            groupBox_Intensity.Visible = true;
            groupBox_Intensity.Top = posTop;
            groupBox_Intensity.Left = posLeft;
            EventTrackBarIntensityChanged(trackBar_Intensity, new EventArgs());
        }
        if (type == UpdateSources.ColorEffect)
        {
            groupBox_Color.Visible = true;
            groupBox_Color.Top = posTop;
            groupBox_Color.Left = posLeft;
            EventTrackBarColorBurnChanged(trackBar_ColorBurn, new EventArgs());
            EventTrackBarColorContrastChanged(trackBar_ColorContrast, new EventArgs());
            EventTrackBarColorExposureChanged(trackBar_ColorExposure, new EventArgs());
        }
        if (type == UpdateSources.GrayscaleEffect ||
            type == UpdateSources.MirrorEffect)
        {
            groupBox_Option.Visible = true;
            groupBox_Option.Top = posTop;
            groupBox_Option.Left = posLeft;
        }
    }
    #endregion

    public FormEffectAction()
    {
        InitializeComponent();
    }

    #region Load Process

    /// <summary>
    /// Runs after the caller has set EffectKind, EditMode and SelectedEffect, which is why the list
    /// and the sliders are loaded here rather than in the constructor.
    /// </summary>
    private void EventFormLoaded(object? sender, EventArgs e)
    {
        // Load the list of available effects.
        if (EffectKind == UpdateSources.VideoEffectKind)
        {
            effectList = UpdateSources.GetVideoEffects();
        }
        else if (EffectKind == UpdateSources.SoundEffectKind)
        {
            effectList = UpdateSources.GetSoundEffects();
        }

        // Filling the combo selects the first effect; in Edit mode that selection is replaced
        // below.
        ControlUpdateEffect();

        #region Icon and Parameter Display Update

        if (EditMode == AudioSettings.ModeAdd)
        {
            this.Icon = Properties.Resources.IconAsset02();
        }
        if (EditMode == AudioSettings.ModeEdit)
        {
            this.Icon = Properties.Resources.IconAsset03();

            // In Edit mode the effect type is fixed and only its parameters can change.
            comboBox_Effect.Enabled = false;

            int index = -1;
            // Finds the first entry whose TargetType matches the edited effect; with no match the
            // combo keeps the first entry and the sliders keep their designer defaults.
            if (SelectedEffect != null && effectList != null)
            {
                int effectID = SelectedEffect.TargetType;

                for (int i = 0; i < effectList.Count; i++)
                {
                    if (effectList[i].TargetType == effectID)
                    {
                        index = i;
                        break;
                    }
                }
            }
            if (index > -1)
            {
                // Setting the index raises SelectedIndexChanged and shows the right panel before
                // the sliders are loaded.
                comboBox_Effect.SelectedIndex = index;

                if (SelectedEffect == null) return;

                int id = SelectedEffect.TargetType;

                if (id == UpdateSources.VolumeEffect)
                {
                    var text = SelectedEffect.Note;

                    var value = 1;
                    var resolution = 1;
                    var tag = StringTable.GetString176();

                    resolution = 10;
                    value = 1;

                    // Note stores the strength as a decimal and the slider holds tenths, so 1.5
                    // becomes 15, and a missing value reads as 1, which is 10 on the slider. The
                    // result must lie in the slider's 1 to 20 range, because TrackBar throws on
                    // values outside its range.
                    value = (int)Math.Round(ConvertValueFromTagText(text, tag, value) * resolution);

                    trackBar_Strength.Value = value;
                    // Called directly because ValueChanged is not raised when the value does not
                    // change, which would leave the label as it was.
                    EventTrackBarStrengthChanged(trackBar_Strength, new EventArgs());
                }
                if (id == UpdateSources.PitchEffect)
                {
                    var text = SelectedEffect.Note;

                    var value = 1;
                    var resolution = 1;
                    var tag = StringTable.GetString177();

                    resolution = 100;
                    value = 1;

                    // Pitch uses hundredths, so 1.25 becomes 125, within the slider's 10 to 500
                    // range; a missing value reads as 1, which is 100 on the slider.
                    value = (int)Math.Round(ConvertValueFromTagText(text, tag, value) * resolution);

                    trackBar_Intensity.Value = value;
                    EventTrackBarIntensityChanged(trackBar_Intensity, new EventArgs());
                }
                if (id == UpdateSources.ColorEffect)
                {
                    var text = SelectedEffect.Note;

                    int value = 1;
                    int resolution = 1;
                    var tag = StringTable.GetString62();

                    tag = StringTable.GetString178();
                    resolution = 10;
                    value = 0;
                    // Burn is stored in tenths with a default of 0. The slider spans -10 to 10,
                    // since 10 is TrackBar's default Maximum, so Note values from -1.0 to 1.0 fit.
                    value = (int)Math.Round(ConvertValueFromTagText(text, tag, value) * resolution);

                    trackBar_ColorBurn.Value = value;
                    EventTrackBarColorBurnChanged(trackBar_ColorBurn, new EventArgs());

                    tag = StringTable.GetString179();
                    resolution = 1;
                    value = 1;
                    // Contrast is read as a whole number, rounded, in the range -100 to 100, with
                    // a default of 1.
                    value = (int)Math.Round(ConvertValueFromTagText(text, tag, value) * resolution);

                    trackBar_ColorContrast.Value = value;
                    EventTrackBarColorContrastChanged(trackBar_ColorContrast, new EventArgs());

                    tag = StringTable.GetString180();
                    resolution = 10;
                    value = 1;
                    // Exposure is in tenths, from 0 to 3.0 on a slider of 0 to 30; the default of
                    // 1 gives slider position 10.
                    value = (int)Math.Round(ConvertValueFromTagText(text, tag, value) * resolution);

                    trackBar_ColorExposure.Value = value;
                    EventTrackBarColorExposureChanged(trackBar_ColorExposure, new EventArgs());
                }
            }
        }

        #endregion
        ControlUpdateTitle();
    }
    #endregion

    #region Event

    /// <summary>
    /// Select handler, which runs before the dialog closes with OK. It writes the slider values
    /// back into SelectedEffect.Note in the same scaled units the load step reads, so reopening an
    /// edited effect restores the same slider positions.
    /// </summary>
    private void EventControlInput(object? sender, EventArgs e)
    {
        if (effectList == null)
        {
            return;
        }

        if (EditMode == AudioSettings.ModeAdd)
        {
            // In Add mode the chosen combo entry becomes SelectedEffect; Edit mode keeps the item
            // that was passed in.
            int index = comboBox_Effect.SelectedIndex;

            if (index < effectList.Count)
            {
                SelectedEffect = effectList[index];
            }
        }

        if (SelectedEffect == null)
        {
            return;
        }

        int id = SelectedEffect.TargetType;
        if (id == UpdateSources.VolumeEffect)
        {
            // A slider value of 15 becomes 1.5 in the Note text.
            double value = trackBar_Strength.Value * 1.0f / 10;

            var infoText = string.Format
            (
                StringTable.GetString181(),
                value
            );
            SelectedEffect.Note = infoText;
        }

        if (id == UpdateSources.PitchEffect)
        {
            // A slider value of 125 becomes 1.25.
            double value = trackBar_Intensity.Value * 1.0f / 100;
            var infoText = string.Format
            (
                StringTable.GetString182(),
                value
            );
            SelectedEffect.Note = infoText;
        }

        if (id == UpdateSources.ColorEffect)
        {
            int burn = trackBar_ColorBurn.Value;
            int contrast = trackBar_ColorContrast.Value;
            int exposure = trackBar_ColorExposure.Value;
            // Each value is divided by the resolution used when loading: burn -5 gives -0.5,
            // contrast stays as it is, and exposure 10 gives 1.0.
            double burnV = burn * 1.0f / 10;
            double contrastV = contrast * 1.0f;
            double exposureV = exposure * 1.0f / 10;

            var infoText = string.Format
            (
                StringTable.GetString183(),
                burnV,
                contrastV,
                exposureV
            );
            SelectedEffect.Note = infoText;
        }
    }

    private void EventButtonCancel(object? sender, EventArgs e)
    {

    }

    /// <summary>
    /// Combo selection handler that shows the effect's Footer as its description and switches the
    /// parameter panel. It also runs during load, when the combo is filled and when it is set to
    /// the edited effect.
    /// </summary>
    private void EventControlChanged(object? sender, EventArgs e)
    {
        int index = comboBox_Effect.SelectedIndex;
        if (effectList != null)
        {
            if (index < effectList.Count)
            {
                UpdateItem eff = effectList[index];
                label_Description.Text = eff.Footer;

                ControlUpdateEffectParameter(eff.TargetType);
            }
        }
    }

    /// <summary>
    /// Strength label: at slider 10 it shows a fixed text, otherwise a percentage, so 5 gives 50
    /// and 15 gives 150, with separate texts for below and above 10.
    /// </summary>
    private void EventTrackBarStrengthChanged(object? sender, EventArgs e)
    {
        string text = StringTable.GetString62();
        int val = trackBar_Strength.Value;

        if (val < 10)
        {
            text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString184()), val * 1.0f / 10 * 100);
        }
        else if (val > 10)
        {
            text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString185()), val * 1.0f / 10 * 100);
        }
        else
        {
            text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString186()));
        }
        label_StrengthValue.Text = text;
    }

    /// <summary>
    /// Pitch label works the same way around 100: slider 80 shows 80 and 250 shows 250, and one
    /// format serves both below and above 100.
    /// </summary>
    private void EventTrackBarIntensityChanged(object? sender, EventArgs e)
    {
        string text = StringTable.GetString62();
        int val = trackBar_Intensity.Value;

        if (val < 100)
        {
            text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString187()), val * 1.0f / 100 * 100);
        }
        else if (val > 100)
        {
            text = string.Format(AudioSettings.GetInstance().GetResourceString(StringTable.GetString187()), val * 1.0f / 100 * 100);
        }
        else
        {
            text = AudioSettings.GetInstance().GetResourceString(StringTable.GetString188());
        }
        label_IntensityValue.Text = text;
    }

    /// <summary>
    /// The burn, contrast and exposure labels share one format string, each scaled like its Note
    /// value: burn and exposure in tenths, contrast as it is.
    /// </summary>
    private void EventTrackBarColorBurnChanged(object? sender, EventArgs e)
    {
        string text = StringTable.GetString62();
        int val = trackBar_ColorBurn.Value;

        text = string.Format(StringTable.GetString189(), val * 1.0f / 10);
        label_ColorBurnValue.Text = text;
    }

    private void EventTrackBarColorContrastChanged(object? sender, EventArgs e)
    {
        string text = StringTable.GetString62();
        int val = trackBar_ColorContrast.Value;

        text = string.Format(StringTable.GetString189(), val * 1.0f);
        label_ColorContrastValue.Text = text;
    }

    private void EventTrackBarColorExposureChanged(object? sender, EventArgs e)
    {
        string text = StringTable.GetString62();
        int val = trackBar_ColorExposure.Value;

        text = string.Format(StringTable.GetString189(), val * 1.0f / 10);
        label_ColorExposureValue.Text = text;
    }

    #endregion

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEffectAction));
        label_Effect = new Label();
        comboBox_Effect = new ComboBox();
        groupBox_Option = new GroupBox();
        label_Description = new Label();
        button_Select = new Button();
        button_Cancel = new Button();
        groupBox_Strength = new GroupBox();
        label_StrengthValue = new Label();
        label_Strength1 = new Label();
        label_Strength2 = new Label();
        trackBar_Strength = new TrackBar();
        groupBox_Intensity = new GroupBox();
        label_IntensityValue = new Label();
        label_Intensity1 = new Label();
        label_Intensity2 = new Label();
        trackBar_Intensity = new TrackBar();
        groupBox_Color = new GroupBox();
        label_ColorExposureValue = new Label();
        label_ColorContrastValue = new Label();
        label_ColorBurnValue = new Label();
        label_Color1 = new Label();
        label_Color2 = new Label();
        trackBar_ColorExposure = new TrackBar();
        trackBar_ColorContrast = new TrackBar();
        label_Color3 = new Label();
        trackBar_ColorBurn = new TrackBar();
        groupBox_Strength.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_Strength).BeginInit();
        groupBox_Intensity.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_Intensity).BeginInit();
        groupBox_Color.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorExposure).BeginInit();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorContrast).BeginInit();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorBurn).BeginInit();
        SuspendLayout();

        resources.ApplyResources(label_Effect, StringTable.GetString190());
        label_Effect.Name = StringTable.GetString190();

        comboBox_Effect.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBox_Effect.FormattingEnabled = true;
        resources.ApplyResources(comboBox_Effect, StringTable.GetString191());
        comboBox_Effect.Name = StringTable.GetString191();
        comboBox_Effect.SelectedIndexChanged += EventControlChanged;

        resources.ApplyResources(groupBox_Option, StringTable.GetString192());
        groupBox_Option.Name = StringTable.GetString192();
        groupBox_Option.TabStop = false;

        label_Description.AutoEllipsis = true;
        resources.ApplyResources(label_Description, StringTable.GetString193());
        label_Description.Name = StringTable.GetString193();

        button_Select.DialogResult = DialogResult.OK;
        resources.ApplyResources(button_Select, StringTable.GetString194());
        button_Select.Name = StringTable.GetString194();
        button_Select.UseVisualStyleBackColor = true;
        button_Select.Click += EventControlInput;

        button_Cancel.DialogResult = DialogResult.Cancel;
        resources.ApplyResources(button_Cancel, StringTable.GetString74());
        button_Cancel.Name = StringTable.GetString74();
        button_Cancel.UseVisualStyleBackColor = true;
        button_Cancel.Click += EventButtonCancel;

        groupBox_Strength.Controls.Add(label_StrengthValue);
        groupBox_Strength.Controls.Add(label_Strength1);
        groupBox_Strength.Controls.Add(label_Strength2);
        groupBox_Strength.Controls.Add(trackBar_Strength);
        resources.ApplyResources(groupBox_Strength, StringTable.GetString195());
        groupBox_Strength.Name = StringTable.GetString195();
        groupBox_Strength.TabStop = false;

        resources.ApplyResources(label_StrengthValue, StringTable.GetString196());
        label_StrengthValue.Name = StringTable.GetString196();

        resources.ApplyResources(label_Strength1, StringTable.GetString197());
        label_Strength1.Name = StringTable.GetString197();

        resources.ApplyResources(label_Strength2, StringTable.GetString198());
        label_Strength2.Name = StringTable.GetString198();

        resources.ApplyResources(trackBar_Strength, StringTable.GetString199());
        trackBar_Strength.Maximum = 20;
        trackBar_Strength.Minimum = 1;
        trackBar_Strength.Name = StringTable.GetString199();
        trackBar_Strength.Value = 10;
        trackBar_Strength.ValueChanged += EventTrackBarStrengthChanged;

        groupBox_Intensity.Controls.Add(label_IntensityValue);
        groupBox_Intensity.Controls.Add(label_Intensity1);
        groupBox_Intensity.Controls.Add(label_Intensity2);
        groupBox_Intensity.Controls.Add(trackBar_Intensity);
        resources.ApplyResources(groupBox_Intensity, StringTable.GetString200());
        groupBox_Intensity.Name = StringTable.GetString200();
        groupBox_Intensity.TabStop = false;

        resources.ApplyResources(label_IntensityValue, StringTable.GetString201());
        label_IntensityValue.Name = StringTable.GetString201();

        resources.ApplyResources(label_Intensity1, StringTable.GetString202());
        label_Intensity1.Name = StringTable.GetString202();

        resources.ApplyResources(label_Intensity2, StringTable.GetString203());
        label_Intensity2.Name = StringTable.GetString203();

        resources.ApplyResources(trackBar_Intensity, StringTable.GetString204());
        trackBar_Intensity.LargeChange = 10;
        trackBar_Intensity.Maximum = 500;
        trackBar_Intensity.Minimum = 10;
        trackBar_Intensity.Name = StringTable.GetString204();
        trackBar_Intensity.TickFrequency = 5;
        trackBar_Intensity.Value = 100;
        trackBar_Intensity.ValueChanged += EventTrackBarIntensityChanged;

        groupBox_Color.Controls.Add(label_ColorExposureValue);
        groupBox_Color.Controls.Add(label_ColorContrastValue);
        groupBox_Color.Controls.Add(label_ColorBurnValue);
        groupBox_Color.Controls.Add(label_Color1);
        groupBox_Color.Controls.Add(label_Color2);
        groupBox_Color.Controls.Add(trackBar_ColorExposure);
        groupBox_Color.Controls.Add(trackBar_ColorContrast);
        groupBox_Color.Controls.Add(label_Color3);
        groupBox_Color.Controls.Add(trackBar_ColorBurn);
        resources.ApplyResources(groupBox_Color, StringTable.GetString205());
        groupBox_Color.Name = StringTable.GetString205();
        groupBox_Color.TabStop = false;

        resources.ApplyResources(label_ColorExposureValue, StringTable.GetString206());
        label_ColorExposureValue.Name = StringTable.GetString206();

        resources.ApplyResources(label_ColorContrastValue, StringTable.GetString207());
        label_ColorContrastValue.Name = StringTable.GetString207();

        resources.ApplyResources(label_ColorBurnValue, StringTable.GetString208());
        label_ColorBurnValue.Name = StringTable.GetString208();

        resources.ApplyResources(label_Color1, StringTable.GetString209());
        label_Color1.Name = StringTable.GetString209();

        resources.ApplyResources(label_Color2, StringTable.GetString210());
        label_Color2.Name = StringTable.GetString210();

        resources.ApplyResources(trackBar_ColorExposure, StringTable.GetString211());
        trackBar_ColorExposure.Maximum = 30;
        trackBar_ColorExposure.Name = StringTable.GetString211();
        trackBar_ColorExposure.Value = 10;
        trackBar_ColorExposure.ValueChanged += EventTrackBarColorExposureChanged;

        resources.ApplyResources(trackBar_ColorContrast, StringTable.GetString212());
        trackBar_ColorContrast.Maximum = 100;
        trackBar_ColorContrast.Minimum = -100;
        trackBar_ColorContrast.Name = StringTable.GetString212();
        trackBar_ColorContrast.TickFrequency = 10;
        trackBar_ColorContrast.Value = 1;
        trackBar_ColorContrast.ValueChanged += EventTrackBarColorContrastChanged;

        resources.ApplyResources(label_Color3, StringTable.GetString213());
        label_Color3.Name = StringTable.GetString213();

        resources.ApplyResources(trackBar_ColorBurn, StringTable.GetString214());
        trackBar_ColorBurn.Minimum = -10;
        trackBar_ColorBurn.Name = StringTable.GetString214();
        trackBar_ColorBurn.ValueChanged += EventTrackBarColorBurnChanged;

        resources.ApplyResources(this, StringTable.GetString75());
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(groupBox_Color);
        Controls.Add(groupBox_Intensity);
        Controls.Add(groupBox_Strength);
        Controls.Add(label_Description);
        Controls.Add(button_Cancel);
        Controls.Add(button_Select);
        Controls.Add(groupBox_Option);
        Controls.Add(comboBox_Effect);
        Controls.Add(label_Effect);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable.GetString215();
        Load += EventFormLoaded;
        groupBox_Strength.ResumeLayout(false);
        groupBox_Strength.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_Strength).EndInit();
        groupBox_Intensity.ResumeLayout(false);
        groupBox_Intensity.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_Intensity).EndInit();
        groupBox_Color.ResumeLayout(false);
        groupBox_Color.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorExposure).EndInit();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorContrast).EndInit();
        ((System.ComponentModel.ISupportInitialize)trackBar_ColorBurn).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
