/*
 * Exercises the effects manager and the effect dialog that the main window opens, by calling their
 * handlers directly. WhileModal passes each dialog to a callback, whose return value closes it.
 * The tests add, edit, cancel and delete effects, then check the label text the main window builds
 * from what is left. The last test checks parsing values out of tag text and the arrow-separated
 * background label.
 */
using Audio;
using VirtualCameraApplication;
using static Audio.Tests.TestHelpers;

namespace Audio.Tests;

public class EffectsTests
{
    /// <summary>
    /// Adds (or, with an index, edits) an effect through the manager's own handlers and the
    /// effect dialog, which configure fills and the given button closes.
    /// </summary>
    private static void Effect(FormEffectsManager manager, int? edit, Action<FormEffectAction> configure, DialogResult close = DialogResult.OK)
    {
        // Selecting the row before calling the edit handler is what makes that handler act on this
        // item.
        ListView list = Get<ListView>(manager, "listView_Items");
        if (edit != null)
        {
            list.Items[edit.Value].Selected = true;
        }
        // With no index the add handler runs, otherwise the edit handler. configure fills the
        // dialog while it is open, and close decides whether the change is kept.
        WhileModal(() => Call(manager, edit == null ? "EventButtonAddItem" : "EventButtonEditItem", manager, EventArgs.Empty), form =>
        {
            configure((FormEffectAction)form);
            return close;
        });
    }

    private static void Choose(FormEffectAction dialog, string heading)
    {
        // The effect is picked by its heading text, so the heading must match an entry in the
        // combo box exactly.
        Get<ComboBox>(dialog, "comboBox_Effect").SelectedItem = heading;
    }

    private static void Slide(FormEffectAction dialog, string name, int value)
    {
        Get<TrackBar>(dialog, name).Value = value;
    }

    /// <summary>
    /// Opens an effects list from the main window and runs work on its manager.
    /// </summary>
    private static void EditList(FormMain main, string handler, Action<FormEffectsManager> work)
    {
        // Any form other than the manager gets null instead of a result, and work runs only on the
        // manager.
        WhileModal(() => Call(main, handler, main, EventArgs.Empty), form =>
        {
            if (form is not FormEffectsManager manager)
            {
                return null;
            }
            work(manager);
            return DialogResult.OK;
        });
    }

    [Fact]
    public void VideoEffectsAreAddedEditedAndDeleted()
    {
        Reset();
        using FormMain main = ShowMain();
        // The video effects checkbox enables its button when checked. Unchecking disables both the
        // button and the label.
        CheckBox check = Get<CheckBox>(main, "m_checkBoxVideoEffects");
        check.Checked = true;
        Assert.True(Get<Button>(main, "m_btnVideoEffects").Enabled);
        check.Checked = false;
        Assert.False(Get<Button>(main, "m_btnVideoEffects").Enabled);
        Assert.False(Get<Label>(main, "m_labelVideoEffects").Enabled);
        EditList(main, "EditVideoEffects_Click", manager =>
        {
            Assert.Equal("Video effects", manager.Text);
            Effect(manager, null, dialog =>
            {
                // Sliders burn -3, contrast 40 and exposure 17 are stored as burn=-0.3,
                // contrast=40 and exposure=1.7. Burn and exposure are divided by 10, while
                // contrast is kept as it is.
                Choose(dialog, "Colour");
                Slide(dialog, "trackBar_ColorBurn", -3);
                Slide(dialog, "trackBar_ColorContrast", 40);
                Slide(dialog, "trackBar_ColorExposure", 17);
            });
            Effect(manager, null, dialog => Choose(dialog, "Mirror"));
            // Cancel adds nothing.
            Effect(manager, null, dialog => Choose(dialog, "Grayscale"), DialogResult.Cancel);
            // When editing, the effect type combo box is disabled and the sliders show the saved
            // values. Contrast is then changed to -20.
            Effect(manager, 0, dialog =>
            {
                Assert.False(Get<ComboBox>(dialog, "comboBox_Effect").Enabled);
                Assert.Equal(-3, Get<TrackBar>(dialog, "trackBar_ColorBurn").Value);
                Assert.Equal(40, Get<TrackBar>(dialog, "trackBar_ColorContrast").Value);
                Assert.Equal(17, Get<TrackBar>(dialog, "trackBar_ColorExposure").Value);
                Slide(dialog, "trackBar_ColorContrast", -20);
            });
            // A cancelled edit leaves Mirror at row 1 unchanged. Deleting the selected row 1 then
            // leaves only Colour.
            Effect(manager, 1, dialog => Slide(dialog, "trackBar_ColorContrast", 90), DialogResult.Cancel);
            Get<ListView>(manager, "listView_Items").Items[1].Selected = true;
            Call(manager, "EventButtonDeleteItem", manager, EventArgs.Empty);
            Assert.Single(Get<ListView>(manager, "listView_Items").Items);
        });
        // The label is built from the heading, a space, and the note.
        Assert.Equal("Colour burn=-0.3;contrast=-20;exposure=1.7;", Get<Label>(main, "m_labelVideoEffects").Text);

    }

    [Fact]
    public void SoundEffectsAreAddedEditedAndDeleted()
    {
        Reset();
        using FormMain main = ShowMain();
        EditList(main, "EditSoundEffects_Click", manager =>
        {
            Assert.Equal("Sound effects", manager.Text);
            Effect(manager, null, dialog =>
            {
                Choose(dialog, "Volume");
                Slide(dialog, "trackBar_Strength", 7);
                // A strength of 7 is shown as "Quieter: 70%".
                Assert.Equal("Quieter: 70%", Get<Label>(dialog, "label_StrengthValue").Text);
            });
            Effect(manager, null, dialog =>
            {
                Choose(dialog, "Pitch");
                // Pitch lands at row 1. Editing its intensity from 29 to 250 is later stored as
                // intensity=2.5, so this slider is divided by 100.
                Slide(dialog, "trackBar_Intensity", 29);
            });
            Effect(manager, 1, dialog =>
            {
                Assert.Equal(29, Get<TrackBar>(dialog, "trackBar_Intensity").Value);
                Slide(dialog, "trackBar_Intensity", 250);
            });
            // Reopening row 0 with OK only confirms that strength 7 was kept.
            Effect(manager, 0, dialog => Assert.Equal(7, Get<TrackBar>(dialog, "trackBar_Strength").Value));
            Get<ListView>(manager, "listView_Items").Items[0].Selected = true;
            Call(manager, "EventButtonDeleteItem", manager, EventArgs.Empty);
        });
        // With Volume deleted, only the Pitch entry reaches the label.
        Assert.Equal("Pitch intensity=2.5;", Get<Label>(main, "m_labelSoundEffects").Text);
    }

    [Fact]
    public void TagTextRulesAndLabelSeparators()
    {
        Reset();
        FormEffectAction dialog = new FormEffectAction();
        // The value after the key is read up to ';' or the end of the text. The default, 9.0,
        // comes back when the key is missing or its value is not a number, such as "dark".
        Assert.Equal(-0.5, Call(dialog, "ConvertValueFromTagText", "burn=-0.5;contrast=3;", "burn=", 9.0));
        Assert.Equal(3.0, Call(dialog, "ConvertValueFromTagText", "burn=-0.5;contrast=3", "contrast=", 9.0));
        Assert.Equal(9.0, Call(dialog, "ConvertValueFromTagText", "burn=-0.5;", "exposure=", 9.0));
        Assert.Equal(9.0, Call(dialog, "ConvertValueFromTagText", "burn=dark;", "burn=", 9.0));

        using FormMain main = ShowMain();
        List<UpdateItem> items = new List<UpdateItem>();
        // This label uses Heading rather than Label: heading, a space, then the note, with entries
        // joined by " -> ". Mirror has no note, so it gives "Mirror " and the joined text reads
        // "Mirror  -> Colour burn=0.5;".
        Assert.Equal("", Call(main, "PackageBackgroundEffectPath", items));
        items.Add(new UpdateItem { Heading = "Mirror" });
        items.Add(new UpdateItem { Heading = "Colour", Note = "burn=0.5;" });
        Assert.Equal("Mirror  -> Colour burn=0.5;", Call(main, "PackageBackgroundEffectPath", items));
    }
}
