using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The folders-and-tags window: lists both catalogs, searches them, and makes, edits and deletes
/// their records.
/// </summary>
public sealed class MainForm : BaseForm
{
    private readonly Vault vault = Vault.GetInstance();

    private int sortColumn = -1;
    private bool sortAscending = true;

    public MainForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Shows the folders view with the given folder selected.
    /// </summary>
    public void SelectFirstView(string folderKey)
    {
        this.viewTabs.SelectedTab = this.folderPage;
        this.folderSearchBox.Text = string.Empty;
        SelectKey(this.folderList, folderKey);
    }

    /// <summary>
    /// Shows the tags view with the given tag selected.
    /// </summary>
    public void SelectSecondView(string tagKey)
    {
        this.viewTabs.SelectedTab = this.tagPage;
        this.tagSearchBox.Text = string.Empty;
        SelectKey(this.tagList, tagKey);
    }

    public override void FocusSearch()
    {
        if (this.viewTabs.SelectedTab == this.tagPage)
            this.tagSearchBox.Focus();
        else
            this.folderSearchBox.Focus();
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
        AddColumns(this.folderList, this.vault.Folders);
        AddColumns(this.tagList, this.vault.Tags);
        RefreshFolders(null);
        RefreshTags(null);
        this.vault.AddFoldersChangedHandler(new Vault.FoldersChangedHandler(RefreshFolders));
        this.vault.AddTagsChangedHandler(new Vault.TagsChangedHandler(RefreshTags));
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        this.vault.RemoveFoldersChangedHandler(new Vault.FoldersChangedHandler(RefreshFolders));
        this.vault.RemoveTagsChangedHandler(new Vault.TagsChangedHandler(RefreshTags));
    }

    /// <summary>
    /// The key column, then one column per field of the catalog, headed by the field's name, so
    /// that Vault.CreateListViewItem fills it.
    /// </summary>
    private static void AddColumns(ListView list, Catalog catalog)
    {
        list.Columns.Add(Localizer.GetString(910209329), 80);
        foreach (string name in catalog.GetAttributeNames())
        {
            list.Columns.Add(name, 120);
        }
    }

    private void RefreshFolders(Record record)
    {
        FillList(this.folderList, this.vault.Folders, this.folderSearchBox.Text);
    }

    private void RefreshTags(Record record)
    {
        FillList(this.tagList, this.vault.Tags, this.tagSearchBox.Text);
    }

    /// <summary>
    /// Lists the records that match every search term, keeping the selected record selected.
    /// </summary>
    private void FillList(ListView list, Catalog catalog, string search)
    {
        string selected = SelectedKey(list);
        list.BeginUpdate();
        list.Items.Clear();
        foreach (Record record in catalog.GetAllEntries())
        {
            ListViewItem item = this.vault.CreateListViewItem(record, catalog, list);
            if (this.vault.MatchesSearch(item, search))
            {
                list.Items.Add(item).Selected = item.Text == selected;
            }
        }
        list.EndUpdate();
    }

    private static string SelectedKey(ListView list)
    {
        return list.SelectedItems.Count > 0 ? list.SelectedItems[0].Text : null;
    }

    private static void SelectKey(ListView list, string key)
    {
        foreach (ListViewItem item in list.Items)
        {
            item.Selected = item.Text == key;
            if (item.Selected)
                item.EnsureVisible();
        }
    }

    private void OnColumnClick(object sender, ColumnClickEventArgs e)
    {
        // The same column again flips the direction, and a new column starts ascending.
        this.sortAscending = e.Column != this.sortColumn || !this.sortAscending;
        this.sortColumn = e.Column;
        ((ListView)sender).ListViewItemSorter = new LinkComparer(e.Column, LinkComparer.LinkSortMode.Comparison, this.sortAscending);
    }

    private void OnFolderSelected(object sender, EventArgs e)
    {
        Record record = this.vault.Folders.GetEntry(SelectedKey(this.folderList) ?? string.Empty);
        if (record == null)
            return;
        this.folderIdBox.Text = record.GetKey();
        this.folderNameBox.Text = record.Get(Localizer.GetString(910209244));
        this.folderTextBox.Text = record.Get(Localizer.GetString(910206566));
    }

    private void OnTagSelected(object sender, EventArgs e)
    {
        Record record = this.vault.Tags.GetEntry(SelectedKey(this.tagList) ?? string.Empty);
        if (record == null)
            return;
        this.tagIdBox.Text = record.GetKey();
        this.tagFirstNameBox.Text = record.Get(Localizer.GetString(910209289));
        this.tagLastNameBox.Text = record.Get(Localizer.GetString(910210946));
        this.tagGenderBox.Text = record.Get(Localizer.GetString(910206899));
        this.tagClassBox.Text = record.Get(Localizer.GetString(910206877));
    }

    /// <summary>
    /// Overwrites the selected folder when the id is its own, and adds a folder otherwise. A
    /// duplicate id is refused by the catalog, and its message is shown.
    /// </summary>
    private void OnFolderSaveClick(object sender, EventArgs e)
    {
        string id = this.folderIdBox.Text.Trim();
        try
        {
            this.vault.SaveFolder(id, this.folderNameBox.Text, this.folderTextBox.Text, id == SelectedKey(this.folderList));
            SelectKey(this.folderList, id);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void OnTagSaveClick(object sender, EventArgs e)
    {
        string id = this.tagIdBox.Text.Trim();
        try
        {
            this.vault.SaveTag(id, this.tagFirstNameBox.Text, this.tagLastNameBox.Text, this.tagGenderBox.Text, this.tagClassBox.Text, id == SelectedKey(this.tagList));
            SelectKey(this.tagList, id);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void OnFolderDeleteClick(object sender, EventArgs e)
    {
        string key = SelectedKey(this.folderList);
        if (key != null)
            this.vault.DeleteFolder(key);
    }

    private void OnTagDeleteClick(object sender, EventArgs e)
    {
        string key = SelectedKey(this.tagList);
        if (key != null)
            this.vault.DeleteTag(key);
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
        this.viewTabs = new TabControl();
        this.folderPage = new TabPage();
        this.tagPage = new TabPage();
        this.folderSearchBox = new TextBox();
        this.folderList = new ListView();
        this.folderIdLabel = new Label();
        this.folderIdBox = new TextBox();
        this.folderNameLabel = new Label();
        this.folderNameBox = new TextBox();
        this.folderTextLabel = new Label();
        this.folderTextBox = new TextBox();
        this.folderSaveButton = new Button();
        this.folderDeleteButton = new Button();
        this.tagSearchBox = new TextBox();
        this.tagList = new ListView();
        this.tagIdLabel = new Label();
        this.tagIdBox = new TextBox();
        this.tagFirstNameLabel = new Label();
        this.tagFirstNameBox = new TextBox();
        this.tagLastNameLabel = new Label();
        this.tagLastNameBox = new TextBox();
        this.tagGenderLabel = new Label();
        this.tagGenderBox = new TextBox();
        this.tagClassLabel = new Label();
        this.tagClassBox = new TextBox();
        this.tagSaveButton = new Button();
        this.tagDeleteButton = new Button();
        this.viewTabs.SuspendLayout();
        this.folderPage.SuspendLayout();
        this.tagPage.SuspendLayout();
        this.SuspendLayout();
        // 
        // viewTabs
        // 
        this.viewTabs.Controls.Add(this.folderPage);
        this.viewTabs.Controls.Add(this.tagPage);
        this.viewTabs.Dock = DockStyle.Fill;
        this.viewTabs.Location = new Point(0, 0);
        this.viewTabs.Name = Localizer.GetString(910208404);
        this.viewTabs.SelectedIndex = 0;
        this.viewTabs.Size = new Size(560, 440);
        this.viewTabs.TabIndex = 0;
        // 
        // folderPage
        // 
        this.folderPage.Controls.Add(this.folderSearchBox);
        this.folderPage.Controls.Add(this.folderList);
        this.folderPage.Controls.Add(this.folderIdLabel);
        this.folderPage.Controls.Add(this.folderIdBox);
        this.folderPage.Controls.Add(this.folderNameLabel);
        this.folderPage.Controls.Add(this.folderNameBox);
        this.folderPage.Controls.Add(this.folderTextLabel);
        this.folderPage.Controls.Add(this.folderTextBox);
        this.folderPage.Controls.Add(this.folderSaveButton);
        this.folderPage.Controls.Add(this.folderDeleteButton);
        this.folderPage.Location = new Point(4, 22);
        this.folderPage.Name = Localizer.GetString(910208108);
        this.folderPage.Size = new Size(552, 414);
        this.folderPage.TabIndex = 0;
        this.folderPage.Text = Localizer.GetString(910208100);
        this.folderPage.UseVisualStyleBackColor = true;
        // 
        // folderSearchBox
        // 
        this.folderSearchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.folderSearchBox.Location = new Point(6, 6);
        this.folderSearchBox.Name = Localizer.GetString(910208124);
        this.folderSearchBox.Size = new Size(540, 20);
        this.folderSearchBox.TabIndex = 0;
        this.folderSearchBox.TextChanged += new EventHandler(delegate (object sender, EventArgs e) {
            this.RefreshFolders(null);
        });
        // 
        // folderList
        // 
        this.folderList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.folderList.FullRowSelect = true;
        this.folderList.HideSelection = false;
        this.folderList.Location = new Point(6, 32);
        this.folderList.MultiSelect = false;
        this.folderList.Name = Localizer.GetString(910208116);
        this.folderList.Size = new Size(540, 254);
        this.folderList.TabIndex = 1;
        this.folderList.UseCompatibleStateImageBehavior = false;
        this.folderList.View = View.Details;
        this.folderList.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
        this.folderList.SelectedIndexChanged += new EventHandler(this.OnFolderSelected);
        // 
        // folderIdLabel
        // 
        this.folderIdLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.folderIdLabel.Location = new Point(6, 295);
        this.folderIdLabel.Name = Localizer.GetString(910209564);
        this.folderIdLabel.Size = new Size(88, 13);
        this.folderIdLabel.Text = Localizer.GetString(910209329);
        // 
        // folderIdBox
        // 
        this.folderIdBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.folderIdBox.Location = new Point(100, 292);
        this.folderIdBox.Name = Localizer.GetString(910208076);
        this.folderIdBox.Size = new Size(446, 20);
        this.folderIdBox.TabIndex = 2;
        // 
        // folderNameLabel
        // 
        this.folderNameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.folderNameLabel.Location = new Point(6, 321);
        this.folderNameLabel.Name = Localizer.GetString(910209564);
        this.folderNameLabel.Size = new Size(88, 13);
        this.folderNameLabel.Text = Localizer.GetString(910209244);
        // 
        // folderNameBox
        // 
        this.folderNameBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.folderNameBox.Location = new Point(100, 318);
        this.folderNameBox.Name = Localizer.GetString(910208068);
        this.folderNameBox.Size = new Size(446, 20);
        this.folderNameBox.TabIndex = 3;
        // 
        // folderTextLabel
        // 
        this.folderTextLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.folderTextLabel.Location = new Point(6, 347);
        this.folderTextLabel.Name = Localizer.GetString(910209564);
        this.folderTextLabel.Size = new Size(88, 13);
        this.folderTextLabel.Text = Localizer.GetString(910206566);
        // 
        // folderTextBox
        // 
        this.folderTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.folderTextBox.Location = new Point(100, 344);
        this.folderTextBox.Multiline = true;
        this.folderTextBox.Name = Localizer.GetString(910208092);
        this.folderTextBox.ScrollBars = ScrollBars.Vertical;
        this.folderTextBox.Size = new Size(284, 62);
        this.folderTextBox.TabIndex = 4;
        // 
        // folderSaveButton
        // 
        this.folderSaveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.folderSaveButton.Location = new Point(390, 383);
        this.folderSaveButton.Name = Localizer.GetString(910208084);
        this.folderSaveButton.Size = new Size(75, 23);
        this.folderSaveButton.TabIndex = 5;
        this.folderSaveButton.Text = Localizer.GetString(910208044);
        this.folderSaveButton.UseVisualStyleBackColor = true;
        this.folderSaveButton.Click += new EventHandler(this.OnFolderSaveClick);
        // 
        // folderDeleteButton
        // 
        this.folderDeleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.folderDeleteButton.Location = new Point(471, 383);
        this.folderDeleteButton.Name = Localizer.GetString(910208036);
        this.folderDeleteButton.Size = new Size(75, 23);
        this.folderDeleteButton.TabIndex = 6;
        this.folderDeleteButton.Text = Localizer.GetString(910208060);
        this.folderDeleteButton.UseVisualStyleBackColor = true;
        this.folderDeleteButton.Click += new EventHandler(this.OnFolderDeleteClick);
        // 
        // tagPage
        // 
        this.tagPage.Controls.Add(this.tagSearchBox);
        this.tagPage.Controls.Add(this.tagList);
        this.tagPage.Controls.Add(this.tagIdLabel);
        this.tagPage.Controls.Add(this.tagIdBox);
        this.tagPage.Controls.Add(this.tagFirstNameLabel);
        this.tagPage.Controls.Add(this.tagFirstNameBox);
        this.tagPage.Controls.Add(this.tagLastNameLabel);
        this.tagPage.Controls.Add(this.tagLastNameBox);
        this.tagPage.Controls.Add(this.tagGenderLabel);
        this.tagPage.Controls.Add(this.tagGenderBox);
        this.tagPage.Controls.Add(this.tagClassLabel);
        this.tagPage.Controls.Add(this.tagClassBox);
        this.tagPage.Controls.Add(this.tagSaveButton);
        this.tagPage.Controls.Add(this.tagDeleteButton);
        this.tagPage.Location = new Point(4, 22);
        this.tagPage.Name = Localizer.GetString(910208052);
        this.tagPage.Size = new Size(552, 414);
        this.tagPage.TabIndex = 1;
        this.tagPage.Text = Localizer.GetString(910208012);
        this.tagPage.UseVisualStyleBackColor = true;
        // 
        // tagSearchBox
        // 
        this.tagSearchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tagSearchBox.Location = new Point(6, 6);
        this.tagSearchBox.Name = Localizer.GetString(910208004);
        this.tagSearchBox.Size = new Size(540, 20);
        this.tagSearchBox.TabIndex = 0;
        this.tagSearchBox.TextChanged += new EventHandler(delegate (object sender, EventArgs e) {
            this.RefreshTags(null);
        });
        // 
        // tagList
        // 
        this.tagList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.tagList.FullRowSelect = true;
        this.tagList.HideSelection = false;
        this.tagList.Location = new Point(6, 32);
        this.tagList.MultiSelect = false;
        this.tagList.Name = Localizer.GetString(910208028);
        this.tagList.Size = new Size(540, 228);
        this.tagList.TabIndex = 1;
        this.tagList.UseCompatibleStateImageBehavior = false;
        this.tagList.View = View.Details;
        this.tagList.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
        this.tagList.SelectedIndexChanged += new EventHandler(this.OnTagSelected);
        // 
        // tagIdLabel
        // 
        this.tagIdLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagIdLabel.Location = new Point(6, 269);
        this.tagIdLabel.Name = Localizer.GetString(910209564);
        this.tagIdLabel.Size = new Size(88, 13);
        this.tagIdLabel.Text = Localizer.GetString(910209329);
        // 
        // tagIdBox
        // 
        this.tagIdBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.tagIdBox.Location = new Point(100, 266);
        this.tagIdBox.Name = Localizer.GetString(910208020);
        this.tagIdBox.Size = new Size(446, 20);
        this.tagIdBox.TabIndex = 2;
        // 
        // tagFirstNameLabel
        // 
        this.tagFirstNameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagFirstNameLabel.Location = new Point(6, 295);
        this.tagFirstNameLabel.Name = Localizer.GetString(910209564);
        this.tagFirstNameLabel.Size = new Size(88, 13);
        this.tagFirstNameLabel.Text = Localizer.GetString(910209289);
        // 
        // tagFirstNameBox
        // 
        this.tagFirstNameBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.tagFirstNameBox.Location = new Point(100, 292);
        this.tagFirstNameBox.Name = Localizer.GetString(910208236);
        this.tagFirstNameBox.Size = new Size(446, 20);
        this.tagFirstNameBox.TabIndex = 3;
        // 
        // tagLastNameLabel
        // 
        this.tagLastNameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagLastNameLabel.Location = new Point(6, 321);
        this.tagLastNameLabel.Name = Localizer.GetString(910209564);
        this.tagLastNameLabel.Size = new Size(88, 13);
        this.tagLastNameLabel.Text = Localizer.GetString(910210946);
        // 
        // tagLastNameBox
        // 
        this.tagLastNameBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.tagLastNameBox.Location = new Point(100, 318);
        this.tagLastNameBox.Name = Localizer.GetString(910208228);
        this.tagLastNameBox.Size = new Size(446, 20);
        this.tagLastNameBox.TabIndex = 4;
        // 
        // tagGenderLabel
        // 
        this.tagGenderLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagGenderLabel.Location = new Point(6, 347);
        this.tagGenderLabel.Name = Localizer.GetString(910209564);
        this.tagGenderLabel.Size = new Size(88, 13);
        this.tagGenderLabel.Text = Localizer.GetString(910206899);
        // 
        // tagGenderBox
        // 
        this.tagGenderBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagGenderBox.Location = new Point(100, 344);
        this.tagGenderBox.Name = Localizer.GetString(910208252);
        this.tagGenderBox.Size = new Size(120, 20);
        this.tagGenderBox.TabIndex = 5;
        // 
        // tagClassLabel
        // 
        this.tagClassLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagClassLabel.Location = new Point(6, 373);
        this.tagClassLabel.Name = Localizer.GetString(910209564);
        this.tagClassLabel.Size = new Size(88, 13);
        this.tagClassLabel.Text = Localizer.GetString(910206877);
        // 
        // tagClassBox
        // 
        this.tagClassBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.tagClassBox.Location = new Point(100, 370);
        this.tagClassBox.Name = Localizer.GetString(910208244);
        this.tagClassBox.Size = new Size(120, 20);
        this.tagClassBox.TabIndex = 6;
        // 
        // tagSaveButton
        // 
        this.tagSaveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.tagSaveButton.Location = new Point(390, 383);
        this.tagSaveButton.Name = Localizer.GetString(910208204);
        this.tagSaveButton.Size = new Size(75, 23);
        this.tagSaveButton.TabIndex = 7;
        this.tagSaveButton.Text = Localizer.GetString(910208044);
        this.tagSaveButton.UseVisualStyleBackColor = true;
        this.tagSaveButton.Click += new EventHandler(this.OnTagSaveClick);
        // 
        // tagDeleteButton
        // 
        this.tagDeleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.tagDeleteButton.Location = new Point(471, 383);
        this.tagDeleteButton.Name = Localizer.GetString(910208196);
        this.tagDeleteButton.Size = new Size(75, 23);
        this.tagDeleteButton.TabIndex = 8;
        this.tagDeleteButton.Text = Localizer.GetString(910208060);
        this.tagDeleteButton.UseVisualStyleBackColor = true;
        this.tagDeleteButton.Click += new EventHandler(this.OnTagDeleteClick);
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(560, 440);
        this.Controls.Add(this.viewTabs);
        this.Icon = Resources.GetIcon();
        this.MinimumSize = new Size(420, 360);
        this.Name = Localizer.GetString(910208388);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910208412);
        this.Load += new EventHandler(this.OnFormLoad);
        this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
        this.folderPage.ResumeLayout(false);
        this.folderPage.PerformLayout();
        this.tagPage.ResumeLayout(false);
        this.tagPage.PerformLayout();
        this.viewTabs.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private TabControl viewTabs;
    private TabPage folderPage;
    private TabPage tagPage;
    private TextBox folderSearchBox;
    private ListView folderList;
    private Label folderIdLabel;
    private TextBox folderIdBox;
    private Label folderNameLabel;
    private TextBox folderNameBox;
    private Label folderTextLabel;
    private TextBox folderTextBox;
    private Button folderSaveButton;
    private Button folderDeleteButton;
    private TextBox tagSearchBox;
    private ListView tagList;
    private Label tagIdLabel;
    private TextBox tagIdBox;
    private Label tagFirstNameLabel;
    private TextBox tagFirstNameBox;
    private Label tagLastNameLabel;
    private TextBox tagLastNameBox;
    private Label tagGenderLabel;
    private TextBox tagGenderBox;
    private Label tagClassLabel;
    private TextBox tagClassBox;
    private Button tagSaveButton;
    private Button tagDeleteButton;
}
