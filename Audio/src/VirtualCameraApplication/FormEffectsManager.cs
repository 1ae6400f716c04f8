/*
 * Dialog that shows a caller-supplied effect list in three columns (position, heading, note) and
 * lets the user add, edit or delete entries. The caller sets Effects and EffectKind before showing
 * it. Effects is changed in place, so the caller sees the edits through its own reference. Add and
 * Edit open FormEffectAction with the same kind, and the rows are rebuilt afterwards.
 */
using App;
using Audio;

namespace VirtualCameraApplication;

public partial class FormEffectsManager : Form
{
    /// <summary>
    /// Row order matches list order, so a selected row's index is also its index here. When null,
    /// Add returns at once and Delete and Edit do nothing.
    /// </summary>
    public List<UpdateItem>? Effects;

    public int EffectKind = UpdateSources.VideoEffectKind;

    private System.ComponentModel.IContainer? components = null;
    private ListView listView_Items;
    private ColumnHeader columnHeader_Index;
    private ColumnHeader columnHeader_Title;
    private ColumnHeader columnHeader_Info;
    private Button button_Add;
    private Button button_Delete;
    private Button button_Edit;
    private Button button_Close;

    public FormEffectsManager()
    {
        InitializeComponent();
    }

    private void ControlLocalization()
    {
        if (EffectKind == UpdateSources.VideoEffectKind)
        {
            string title = AudioSettings.GetInstance().GetResourceString(StringTable.GetString216());
            this.Text = title;
            return;
        }
        if (EffectKind == UpdateSources.SoundEffectKind)
        {
            string title = AudioSettings.GetInstance().GetResourceString(StringTable.GetString217());
            this.Text = title;
            return;
        }
    }

    /// <summary>
    /// Rebuilds every row from Effects and numbers the rows from 0, so it must run after each
    /// change to the list.
    /// </summary>
    private void ControlUpdateList()
    {
        listView_Items.Items.Clear();

        if (Effects != null)
        {
            int i = 0;
            foreach (var item in Effects)
            {
                ListViewItem newItem = new();
                newItem.Text = string.Format(StringTable.GetString95(), i);

                newItem.SubItems.Add(item.Heading);

                newItem.SubItems.Add(item.Note);

                listView_Items.Items.Add(newItem);

                i++;
            }
        }
    }

    /// <summary>
    /// Fits the three columns to the list's width: a narrow index, then title and note.
    /// </summary>
    private void ControlUpdateLayout()
    {
        // For an 800-pixel client width the columns get 100, 300 and the remaining 400; the last
        // column takes whatever is left, so integer division leaves no gap.
        int width = listView_Items.ClientSize.Width;
        columnHeader_Index.Width = width / 8;
        columnHeader_Title.Width = width * 3 / 8;
        columnHeader_Info.Width = width - columnHeader_Index.Width - columnHeader_Title.Width;
    }

    #region Event

    private void FormLoaded(object? sender, EventArgs e)
    {
        ControlUpdateLayout();

        ControlUpdateList();

        ControlLocalization();
    }

    private void EventButtonClose(object? sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Appends the effect chosen in the add dialog; a Cancel result or a null selection leaves the
    /// list unchanged.
    /// </summary>
    private void EventButtonAddItem(object? sender, EventArgs e)
    {
        if (Effects == null)
        {
            return;
        }

        using FormEffectAction frm = new();

        frm.EditMode = AudioSettings.ModeAdd;
        frm.EffectKind = EffectKind;

        if (frm.ShowDialog() == DialogResult.OK)
        {
            var action = frm.SelectedEffect;
            if (action != null)
            {
                Effects.Add(action);
                ControlUpdateList();
            }
        }
    }

    private void EventButtonDeleteItem(object? sender, EventArgs e)
    {
        if (listView_Items.SelectedItems.Count > 0)
        {
            // Only the first selected row is used.
            int index = listView_Items.SelectedItems[0].Index;

            if (Effects != null && index < Effects.Count)
            {
                Effects.RemoveAt(index);
                ControlUpdateList();
            }
        }
    }

    private void EventButtonEditItem(object? sender, EventArgs e)
    {
        if (listView_Items.SelectedItems.Count > 0)
        {
            int index = listView_Items.SelectedItems[0].Index;
            var grd = Effects;
            if (grd != null && index < grd.Count)
            {
                var action = grd[index];
                using FormEffectAction frm = new();
                // The dialog receives the list's own item and rewrites its Note on OK, so the item
                // is already updated when the dialog returns; Cancel leaves it unchanged.
                frm.SelectedEffect = action;
                frm.EditMode = AudioSettings.ModeEdit;
                frm.EffectKind = EffectKind;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    grd[index] = action;
                    ControlUpdateList();
                }
            }
        }
    }

    /// <summary>
    /// Column widths are set in pixels, so they are recomputed after a DPI change.
    /// </summary>
    private void InDpiChanged(object? sender, DpiChangedEventArgs e)
    {
        ControlUpdateLayout();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEffectsManager));
        listView_Items = new ListView();
        columnHeader_Index = new ColumnHeader();
        columnHeader_Title = new ColumnHeader();
        columnHeader_Info = new ColumnHeader();
        button_Add = new Button();
        button_Delete = new Button();
        button_Edit = new Button();
        button_Close = new Button();
        SuspendLayout();

        listView_Items.Columns.AddRange(new ColumnHeader[] { columnHeader_Index, columnHeader_Title, columnHeader_Info });
        listView_Items.FullRowSelect = true;
        listView_Items.GridLines = true;
        resources.ApplyResources(listView_Items, StringTable.GetString218());
        listView_Items.Name = StringTable.GetString218();
        listView_Items.UseCompatibleStateImageBehavior = false;
        listView_Items.View = View.Details;

        resources.ApplyResources(columnHeader_Index, StringTable.GetString219());
        resources.ApplyResources(columnHeader_Title, StringTable.GetString220());
        resources.ApplyResources(columnHeader_Info, StringTable.GetString221());

        resources.ApplyResources(button_Add, StringTable.GetString222());
        button_Add.Name = StringTable.GetString222();
        button_Add.UseVisualStyleBackColor = true;
        button_Add.Click += EventButtonAddItem;

        resources.ApplyResources(button_Delete, StringTable.GetString223());
        button_Delete.Name = StringTable.GetString223();
        button_Delete.UseVisualStyleBackColor = true;
        button_Delete.Click += EventButtonDeleteItem;

        resources.ApplyResources(button_Edit, StringTable.GetString224());
        button_Edit.Name = StringTable.GetString224();
        button_Edit.UseVisualStyleBackColor = true;
        button_Edit.Click += EventButtonEditItem;

        button_Close.DialogResult = DialogResult.OK;
        resources.ApplyResources(button_Close, StringTable.GetString78());
        button_Close.Name = StringTable.GetString78();
        button_Close.UseVisualStyleBackColor = true;
        button_Close.Click += EventButtonClose;

        resources.ApplyResources(this, StringTable.GetString75());
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(button_Close);
        Controls.Add(button_Edit);
        Controls.Add(button_Delete);
        Controls.Add(button_Add);
        Controls.Add(listView_Items);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        Name = StringTable.GetString225();
        Load += FormLoaded;
        ResumeLayout(false);
    }
}
