using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The renew window: searches the open items and gives the selected one a new due date.
/// </summary>
public sealed class OpenDialog : BaseForm
{
    private readonly Vault vault = Vault.GetInstance();

    public OpenDialog(string searchText)
    {
        InitializeComponent();
        SetSearchText(searchText);
    }

    internal void SetSearchText(string searchText)
    {
        this.searchBox.Text = searchText ?? string.Empty;
    }

    internal void SetInitialFocus()
    {
        this.searchBox.Focus();
    }

    /// <summary>
    /// The open items that match every search term.
    /// </summary>
    private void FillItems(Record record)
    {
        RemoveDialog.FillItemRows(this.itemList, this.vault, item => this.vault.MatchesSearchTerms(item, this.searchBox.Text));
    }

    private void OnRenewClick(object sender, EventArgs e)
    {
        if (this.itemList.SelectedItems.Count > 0)
            this.vault.RenewItem((string)this.itemList.SelectedItems[0].Tag, this.duePicker.Value.Date);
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
        this.searchBox = new TextBox();
        this.itemList = new ListView();
        this.dueLabel = new Label();
        this.duePicker = new DateTimePicker();
        this.renewButton = new Button();
        this.SuspendLayout();
        // 
        // searchBox
        // 
        this.searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.searchBox.Location = new Point(12, 12);
        this.searchBox.Name = Localizer.GetString(910208132);
        this.searchBox.Size = new Size(376, 20);
        this.searchBox.TabIndex = 0;
        this.searchBox.TextChanged += new EventHandler(delegate (object sender, EventArgs e) {
            this.FillItems(null);
        });
        // 
        // itemList
        // 
        this.itemList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        RemoveDialog.AddItemColumns(this.itemList);
        this.itemList.FullRowSelect = true;
        this.itemList.HideSelection = false;
        this.itemList.Location = new Point(12, 38);
        this.itemList.MultiSelect = false;
        this.itemList.Name = Localizer.GetString(910208156);
        this.itemList.Size = new Size(376, 151);
        this.itemList.TabIndex = 1;
        this.itemList.UseCompatibleStateImageBehavior = false;
        this.itemList.View = View.Details;
        // 
        // dueLabel
        // 
        this.dueLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.dueLabel.AutoSize = true;
        this.dueLabel.Location = new Point(12, 200);
        this.dueLabel.Name = Localizer.GetString(910209720);
        this.dueLabel.Size = new Size(20, 13);
        this.dueLabel.Text = Localizer.GetString(910207626);
        // 
        // duePicker
        // 
        this.duePicker.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.duePicker.Format = DateTimePickerFormat.Short;
        this.duePicker.Location = new Point(60, 196);
        this.duePicker.Name = Localizer.GetString(910208148);
        this.duePicker.Size = new Size(97, 20);
        this.duePicker.TabIndex = 2;
        // 
        // renewButton
        // 
        this.renewButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.renewButton.Location = new Point(313, 195);
        this.renewButton.Name = Localizer.GetString(910208876);
        this.renewButton.Size = new Size(75, 23);
        this.renewButton.TabIndex = 3;
        this.renewButton.Text = Localizer.GetString(910210779);
        this.renewButton.UseVisualStyleBackColor = true;
        this.renewButton.Click += new EventHandler(this.OnRenewClick);
        // 
        // OpenDialog
        // 
        this.AcceptButton = this.renewButton;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(400, 230);
        this.Controls.Add(this.searchBox);
        this.Controls.Add(this.itemList);
        this.Controls.Add(this.dueLabel);
        this.Controls.Add(this.duePicker);
        this.Controls.Add(this.renewButton);
        this.Icon = Resources.GetIcon();
        this.MinimumSize = new Size(300, 200);
        this.Name = Localizer.GetString(910208180);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910208140);
        this.Load += new EventHandler(delegate (object sender, EventArgs e) {
            this.duePicker.Value = this.vault.GetExpiry();
            this.FillItems(null);
            this.vault.AddItemsChangedHandler(new Vault.ItemsChangedHandler(this.FillItems));
        });
        this.FormClosing += new FormClosingEventHandler(delegate (object sender, FormClosingEventArgs e) {
            this.vault.RemoveItemsChangedHandler(new Vault.ItemsChangedHandler(this.FillItems));
        });
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private TextBox searchBox;
    private ListView itemList;
    private Label dueLabel;
    private DateTimePicker duePicker;
    private Button renewButton;
}
