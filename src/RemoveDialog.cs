using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The return window: lists the open items of a tag and takes the selected one back.
/// </summary>
public sealed class RemoveDialog : BaseForm
{
    private readonly Vault vault = Vault.GetInstance();

    public RemoveDialog(string tagName)
    {
        InitializeComponent();
        SetComboValue(tagName);
    }

    internal void SetComboValue(string tagName)
    {
        this.tagCombo.Text = tagName ?? string.Empty;
    }

    public override void FocusSearch()
    {
        this.tagCombo.Focus();
    }

    /// <summary>
    /// The columns of an open item's row: tag, first name, handed-out date and due date.
    /// </summary>
    internal static void AddItemColumns(ListView list)
    {
        list.Columns.Add(Localizer.GetString(910209329), 80);
        list.Columns.Add(Localizer.GetString(910209289), 110);
        list.Columns.Add(Localizer.GetString(910210655), 85);
        list.Columns.Add(Localizer.GetString(910210617), 85);
    }

    /// <summary>
    /// One row of an open item as Vault.GetItemsSnapshot flattens it: tag, first name, handed-out
    /// date and due date, with the item's key as the row's tag.
    /// </summary>
    private static ListViewItem CreateItemRow(Record record)
    {
        ListViewItem row = new ListViewItem(new string[] {
            record.Get(Localizer.GetString(910209058)),
            record.Get(Localizer.GetString(910209289)),
            record.Get(Localizer.GetString(910209075)),
            record.Get(Localizer.GetString(910209054)),
        });
        row.Tag = record.GetKey();
        return row;
    }

    private void OnItemsChanged(Record record)
    {
        string tagName = this.tagCombo.Text;
        this.tagCombo.Items.Clear();
        foreach (Record item in this.vault.GetItemsSnapshot())
        {
            string name = item.Get(Localizer.GetString(910209058));
            if (!this.tagCombo.Items.Contains(name))
                this.tagCombo.Items.Add(name);
        }
        this.tagCombo.Text = tagName;
        FillItems();
    }

    /// <summary>
    /// Lists the open items that pass the filter, with the first one selected.
    /// </summary>
    internal static void FillItemRows(ListView list, Vault vault, Predicate<Record> include)
    {
        list.BeginUpdate();
        list.Items.Clear();
        foreach (Record item in vault.GetItemsSnapshot())
        {
            if (include(item))
                list.Items.Add(CreateItemRow(item));
        }
        if (list.Items.Count > 0)
            list.Items[0].Selected = true;
        list.EndUpdate();
    }

    /// <summary>
    /// The open items of the tag in the combo box, or all open items while it is empty.
    /// </summary>
    private void FillItems()
    {
        string tagName = this.tagCombo.Text.Trim();
        FillItemRows(this.itemList, this.vault, item => tagName.Length == 0 || item.Get(Localizer.GetString(910209058)) == tagName);
    }

    private void OnReturnClick(object sender, EventArgs e)
    {
        if (this.itemList.SelectedItems.Count > 0)
            this.vault.CheckOutItem((string)this.itemList.SelectedItems[0].Tag);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.tagCombo = new ComboBox();
        this.itemList = new ListView();
        this.returnButton = new Button();
        this.SuspendLayout();
        // 
        // tagCombo
        // 
        this.tagCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tagCombo.Location = new Point(12, 12);
        this.tagCombo.Name = Localizer.GetString(910208172);
        this.tagCombo.Size = new Size(376, 21);
        this.tagCombo.TabIndex = 0;
        this.tagCombo.TextChanged += new EventHandler(delegate (object sender, EventArgs e) {
            this.FillItems();
        });
        // 
        // itemList
        // 
        this.itemList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        AddItemColumns(this.itemList);
        this.itemList.FullRowSelect = true;
        this.itemList.HideSelection = false;
        this.itemList.Location = new Point(12, 39);
        this.itemList.MultiSelect = false;
        this.itemList.Name = Localizer.GetString(910208164);
        this.itemList.Size = new Size(376, 150);
        this.itemList.TabIndex = 1;
        this.itemList.UseCompatibleStateImageBehavior = false;
        this.itemList.View = View.Details;
        // 
        // returnButton
        // 
        this.returnButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.returnButton.Location = new Point(313, 195);
        this.returnButton.Name = Localizer.GetString(910208188);
        this.returnButton.Size = new Size(75, 23);
        this.returnButton.TabIndex = 2;
        this.returnButton.Text = Localizer.GetString(910210602);
        this.returnButton.UseVisualStyleBackColor = true;
        this.returnButton.Click += new EventHandler(this.OnReturnClick);
        // 
        // RemoveDialog
        // 
        this.AcceptButton = this.returnButton;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(400, 230);
        this.Controls.Add(this.tagCombo);
        this.Controls.Add(this.itemList);
        this.Controls.Add(this.returnButton);
        this.Icon = Resources.GetIcon();
        this.MinimumSize = new Size(300, 200);
        this.Name = Localizer.GetString(910208220);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910208212);
        this.Load += new EventHandler(delegate (object sender, EventArgs e) {
            this.OnItemsChanged(null);
            this.vault.AddItemsChangedHandler(new Vault.ItemsChangedHandler(this.OnItemsChanged));
        });
        this.FormClosing += new FormClosingEventHandler(delegate (object sender, FormClosingEventArgs e) {
            this.vault.RemoveItemsChangedHandler(new Vault.ItemsChangedHandler(this.OnItemsChanged));
        });
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private ComboBox tagCombo;
    private ListView itemList;
    private Button returnButton;
}
