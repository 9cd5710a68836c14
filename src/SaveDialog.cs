using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

public sealed class SaveDialog : BaseForm {
	private Vault vault;

	private string rightFilter;
	private string leftFilter;

	private Record rightMatch;
	private int rightMatchIndex;

	private readonly List<Record> rightRecords = new List<Record>();
	private RecordComparer rightComparer = new RecordComparer();

	private Record leftMatch;
	private int leftMatchIndex;

	private readonly List<Record> leftRecords = new List<Record>();
	private RecordComparer leftComparer = new RecordComparer();

	private DateTime leftFilterChanged;
	private bool leftFilterPending;

	private DateTime rightFilterChanged;
	private bool rightFilterPending;

	private bool leftAscending = true;
	private int leftSortColumn = -1;

	private bool rightAscending = true;
	private int rightSortColumn = -1;

	private IContainer components;
	private ListView leftList;
	private ListView rightList;
	private TextBox leftFilterBox;
	private TextBox rightFilterBox;
	private DateTimePicker expiryPicker;
	private Label linkLabel;
	private Label expiryLabel;
	private Button cancelButton;
	private Button saveButton;
	private TableLayoutPanel layoutPanel;
	private Timer filterTimer;
	private SplitContainer splitContainer;
	private TextBox logBox;
	private Button clearLeftButton;
	private Button clearRightButton;
	private ColumnHeader rightNameColumn;
	private ColumnHeader rightValueColumn;
	private ColumnHeader leftNameColumn;
	private ColumnHeader leftValueColumn;

	/// <summary>
	/// The sort columns stay at -1 here. ColumnClick treats -1 as 0, so a first click on the name
	/// column reverses this ascending order.
	/// </summary>
	public SaveDialog() {
		this.InitializeComponent();
		this.SortRightList(0);
		this.SortLeftList(0);
	}

	public SaveDialog(string leftFilter, string rightFilter) : this() {
		this.SetFilters(leftFilter, rightFilter);
	}

	internal void SetFilters(string leftFilter, string rightFilter) {
		this.rightFilter = rightFilter;
		this.leftFilter = leftFilter;

		// Before Load the store is not set, so the filters are only kept and Load applies them to
		// the boxes.
		if (this.vault != null) {
			this.UpdateFilterBoxes();
		}
	}

	internal void UpdateFilterBoxes() {
		this.rightFilterBox.Text    = (this.rightFilter == null ? string.Empty : this.rightFilter);
		this.leftFilterBox.Text    = (this.leftFilter == null ? string.Empty : this.leftFilter);
	}

	private void SaveDialog_Load(object sender, EventArgs e) {
		this.vault = Vault.GetInstance();
		this.expiryPicker.Value = this.vault.GetExpiry();

		this.vault.AddItemsChangedHandler(this.OnVaultChanged);
		// When both filters are given, setting the boxes raises TextChanged and the timer rebuilds
		// the lists. A box set to empty may raise no event, so in that case the lists are filled
		// here directly.
		if (this.rightFilter == null || this.leftFilter == null) {
			this.RefreshLists();
		}

		this.UpdateFilterBoxes();
	}

	private void OnVaultChanged(Record record) {
		this.RefreshLists();
	}

	private void RefreshLists() {
		this.RefreshLists(true, true);
	}

	private void RefreshLists(bool left, bool right) {
		if (left) {
			this.FilterLeftList(this.leftFilterBox.Text);

			// DoEvents lets the virtual list raise RetrieveVirtualItem for the new rows, which
			// sets leftMatchIndex when it reaches leftMatch. The selection below depends on that
			// index.
			Application.DoEvents();

			// FilterLeftList resets the index to 0, so when no exact name match is drawn, the
			// first row is selected as long as the list is not empty.
			if (this.leftMatchIndex > -1 && this.leftList.VirtualListSize > 0) {
				this.leftList.SelectedIndices.Add(this.leftMatchIndex);
			}
		}

		if (right) {
			this.FilterRightList(this.rightFilterBox.Text);

			Application.DoEvents();

			if (this.rightMatchIndex > -1 && this.rightList.VirtualListSize > 0) {
				this.rightList.SelectedIndices.Add(this.rightMatchIndex);
			}
		}
	}

	private void FilterRightList(string filter) {
		try {
			this.rightRecords.Clear();
			this.rightMatch = null;
			this.rightMatchIndex = 0;

			foreach (Record record in this.vault.GetOrphanedTags()) {
				if (this.vault.MatchesSearchTerms(record, filter)) {
					this.rightRecords.Add(record);

					// An exact name match is remembered so it can be preselected. If several
					// records match, the last one wins.
					if (record.GetKey() == filter) {
						this.rightMatch = record;
					}
				}
			}

			this.rightRecords.Sort(this.rightComparer);
			this.rightList.VirtualListSize = this.rightRecords.Count;
		} catch {
		}
	}

	private void FilterLeftList(string filter) {
		try {
			this.leftRecords.Clear();
			this.leftMatch = null;
			this.leftMatchIndex = 0;

			foreach (Record record in this.vault.Folders.GetAllEntries()) {
				if (this.vault.MatchesSearchTerms(record, filter)) {
					this.leftRecords.Add(record);

					if (record.GetKey() == filter) {
						this.leftMatch = record;
					}
				}
			}

			this.leftRecords.Sort(this.leftComparer);
			this.leftList.VirtualListSize = this.leftRecords.Count;
		} catch {
		}
	}

	private void LeftFilterBox_TextChanged(object sender, EventArgs e) {
		this.leftFilterChanged = DateTime.Now;
		this.leftFilterPending = true;

		this.leftFilterBox.BackColor = (this.leftFilterBox.Text.Trim().Length > 0 ? Color.Pink : Color.White);
	}

	private void RightFilterBox_TextChanged(object sender, EventArgs e) {
		this.rightFilterChanged = DateTime.Now;
		this.rightFilterPending = true;

		this.rightFilterBox.BackColor = (this.rightFilterBox.Text.Trim().Length > 0 ? Color.Pink : Color.White);
	}

	private void FilterTimer_Tick(object sender, EventArgs e) {
		// This is a debounce. A list is rebuilt only after its box has been unchanged for more
		// than 250 ms. The pending flag is cleared first, so each pause causes one rebuild.
		if (this.leftFilterPending && DateTime.Now > this.leftFilterChanged.AddMilliseconds(250.0)) {
			this.leftFilterPending = false;
			this.RefreshLists(true, false);
			this.leftList.Invalidate();
		}
		if (this.rightFilterPending && DateTime.Now > this.rightFilterChanged.AddMilliseconds(250.0)) {
			this.rightFilterPending = false;
			this.RefreshLists(false, true);
			this.rightList.Invalidate();
		}
	}

	/// <summary>
	/// Clicking the same column again flips the direction, and a new column starts ascending. The
	/// comparer is kept so later filter runs sort the same way.
	/// </summary>
	private void SortLeftList(int column) {
		if (column == this.leftSortColumn) {
			this.leftAscending = !this.leftAscending;
		} else {
			this.leftAscending = true;
		}

		this.leftComparer = new RecordComparer((column == 0 ? Localizer.GetString(910212955) : Localizer.GetString(910209244)), (column == 0 ? RecordComparer.SortMode.Text : RecordComparer.SortMode.Number), this.leftAscending);
		this.leftRecords.Sort(this.leftComparer);
	}

	private void SortRightList(int column) {
		if (column == this.rightSortColumn) {
			this.rightAscending = !this.rightAscending;
		} else {
			this.rightAscending = true;
		}

		this.rightComparer = new RecordComparer((column == 0 ? Localizer.GetString(910212955) : Localizer.GetString(910209289)), (column == 0 ? RecordComparer.SortMode.Text : RecordComparer.SortMode.Number), this.rightAscending);
		this.rightRecords.Sort(this.rightComparer);
	}

	private void SaveButton_Click(object sender, EventArgs e) {
		if (this.rightList.SelectedIndices.Count > 0 && this.leftList.SelectedIndices.Count > 0) {
			try {
				CountdownDialog dialog = new CountdownDialog();
				// The choice dialog appears only when the picker's date differs from the store's
				// default date.
				if (this.expiryPicker.Value.Date != this.vault.GetExpiry().Date) {
					dialog.SetCount(this.vault.GetSessionLength().Days);
					dialog.SetTargetDate(this.expiryPicker.Value);
					if (dialog.ShowDialog() != DialogResult.OK) {
						return;
					}
					switch (dialog.GetChoice()) {
					case CountdownDialog.CountdownMode.Cancel:
						return;
					case CountdownDialog.CountdownMode.SetAsDefaultDate:
						this.vault.SetExpiry(this.expiryPicker.Value.Date);
						break;
					case CountdownDialog.CountdownMode.SetAsDefaultPeriod:
						// The new period is the whole days from today to the chosen date. A date
						// 10 days ahead gives a 10-day session length, and the default expiry is
						// then recomputed from it.
						this.vault.SetSessionLength(TimeSpan.FromDays((dialog.GetTargetDate().Date - DateTime.Now.Date).Days));
						this.vault.SetExpiry(this.vault.ComputeExpiry());
						break;
					}
				}
				Record right = this.rightRecords[this.rightList.SelectedIndices[0]];
				Record left = this.leftRecords[this.leftList.SelectedIndices[0]];
				Record added = this.vault.AddItem(right.GetKey(), left.GetKey(), this.expiryPicker.Value.Date);
				this.logBox.AppendText(Localizer.GetString(910207541) + left.Get(Localizer.GetString(910209244)) + Localizer.GetString(910209894) + left.GetKey() + Localizer.GetString(910207502) + right.Get(Localizer.GetString(910209289)) + Localizer.GetString(910209202) + right.GetKey() + Localizer.GetString(910207516) + added.Get(Localizer.GetString(910209054)) + Localizer.GetString(910207725));
				// With ThisItemOnly, the picker returns to the stored default, so the one-off date
				// is not used for the next pair.
				if (dialog.GetChoice() == CountdownDialog.CountdownMode.ThisItemOnly) {
					this.expiryPicker.Value = this.vault.GetExpiry();
				}
			} catch {
			}
		}
	}

	private void ClearLeftButton_Click(object sender, EventArgs e) {
		this.leftFilterBox.Text = string.Empty;
		this.leftFilterBox.Focus();
	}

	public override void FocusLeftFilter() {
		this.leftFilterBox.Focus();
	}

	protected override void Dispose(bool disposing) {
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// FormClosing writes the picker value back as the default expiry and removes the saved-record
	/// handler.
	/// </summary>
	private void InitializeComponent() {
		this.components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveDialog));
		this.leftList = new ListView();
		this.leftNameColumn = new ColumnHeader();
		this.leftValueColumn = new ColumnHeader();
		this.rightList = new ListView();
		this.rightNameColumn = new ColumnHeader();
		this.rightValueColumn = new ColumnHeader();
		this.leftFilterBox = new TextBox();
		this.rightFilterBox = new TextBox();
		this.expiryPicker = new DateTimePicker();
		this.linkLabel = new Label();
		this.expiryLabel = new Label();
		this.saveButton = new Button();
		this.cancelButton = new Button();
		this.layoutPanel = new TableLayoutPanel();
		this.clearLeftButton = new Button();
		this.clearRightButton = new Button();
		this.filterTimer = new Timer(this.components);
		this.splitContainer = new SplitContainer();
		this.logBox = new TextBox();
		this.layoutPanel.SuspendLayout();
		this.splitContainer.Panel1.SuspendLayout();
		this.splitContainer.Panel2.SuspendLayout();
		this.splitContainer.SuspendLayout();
		this.SuspendLayout();
		this.leftList.Columns.AddRange(new ColumnHeader[] {this.leftNameColumn, this.leftValueColumn});
		this.leftList.Dock = DockStyle.Fill;
		this.leftList.FullRowSelect = true;
		this.leftList.HideSelection = false;
		this.leftList.Location = new Point(3, 29);
		this.leftList.MultiSelect = false;
		this.leftList.Name = Localizer.GetString(910207737);
		this.layoutPanel.SetRowSpan(this.leftList, 3);
		this.leftList.Size = new Size(176, 111);
		this.leftList.TabIndex = 5;
		this.leftList.UseCompatibleStateImageBehavior = false;
		this.leftList.View = View.Details;
		this.leftList.VirtualMode = true;
		this.leftList.ColumnClick += delegate (object sender, ColumnClickEventArgs e) {
			if (this.leftSortColumn < 0) {
				this.leftSortColumn = 0;
			}
			this.SortLeftList(e.Column);
			this.leftSortColumn = e.Column;
			this.leftList.Invalidate();
		};
		this.leftList.RetrieveVirtualItem += delegate (object sender, RetrieveVirtualItemEventArgs e) {
			if (this.leftRecords == null) {
				this.FilterLeftList(this.leftFilterBox.Text);
			}
			if (e.ItemIndex < this.leftRecords.Count) {
				Record record = this.leftRecords[e.ItemIndex];
				e.Item = new ListViewItem(new string[] {record.GetKey(), record.Get(Localizer.GetString(910209244))});
				if (object.ReferenceEquals(record, this.leftMatch)) {
					this.leftMatchIndex = e.ItemIndex;
				}
				int width = TextRenderer.MeasureText(record.GetKey(), this.leftList.Font).Width + 5;
				if (width > this.leftList.Columns[0].Width) {
					this.leftList.Columns[0].Width = width;
				}
				width = TextRenderer.MeasureText(record.Get(Localizer.GetString(910209244)), this.leftList.Font).Width + 5;
				if (width > this.leftList.Columns[1].Width) {
					this.leftList.Columns[1].Width = width;
				}
			} else {
				e.Item = new ListViewItem();
			}
		};
		this.leftNameColumn.Text = Localizer.GetString(910209329);
		this.leftNameColumn.Width = 24;
		this.leftValueColumn.Text = Localizer.GetString(910209244);
		this.leftValueColumn.Width = 43;
		this.rightList.Columns.AddRange(new ColumnHeader[] {this.rightNameColumn, this.rightValueColumn});
		this.rightList.Dock = DockStyle.Fill;
		this.rightList.FullRowSelect = true;
		this.rightList.HideSelection = false;
		this.rightList.Location = new Point(217, 29);
		this.rightList.MultiSelect = false;
		this.rightList.Name = Localizer.GetString(910209318);
		this.layoutPanel.SetRowSpan(this.rightList, 3);
		this.rightList.Size = new Size(176, 111);
		this.rightList.TabIndex = 6;
		this.rightList.UseCompatibleStateImageBehavior = false;
		this.rightList.View = View.Details;
		this.rightList.VirtualMode = true;
		this.rightList.ColumnClick += delegate (object sender, ColumnClickEventArgs e) {
			if (this.rightSortColumn < 0) {
				this.rightSortColumn = 0;
			}
			this.SortRightList(e.Column);
			this.rightSortColumn = e.Column;
			this.rightList.Invalidate();
		};
		this.rightList.RetrieveVirtualItem += delegate (object sender, RetrieveVirtualItemEventArgs e) {
			if (e.ItemIndex < this.rightRecords.Count) {
				Record record = this.rightRecords[e.ItemIndex];
				e.Item = new ListViewItem(new string[] {record.GetKey(), record.Get(Localizer.GetString(910209289))});
				if (object.ReferenceEquals(record, this.rightMatch)) {
					this.rightMatchIndex = e.ItemIndex;
				}
				int width = TextRenderer.MeasureText(record.GetKey(), this.rightList.Font).Width + 5;
				if (width > this.rightList.Columns[0].Width) {
					this.rightList.Columns[0].Width = width;
				}
				width = TextRenderer.MeasureText(record.Get(Localizer.GetString(910209289)), this.rightList.Font).Width + 5;
				if (width > this.rightList.Columns[1].Width) {
					this.rightList.Columns[1].Width = width;
				}
			} else {
				e.Item = new ListViewItem();
			}
		};
		this.rightNameColumn.Text = Localizer.GetString(910209329);
		this.rightNameColumn.Width = 20;
		this.rightValueColumn.Text = Localizer.GetString(910209289);
		this.leftFilterBox.Dock = DockStyle.Fill;
		this.leftFilterBox.Location = new Point(3, 3);
		this.leftFilterBox.Name = Localizer.GetString(910207686);
		this.leftFilterBox.Size = new Size(176, 20);
		this.leftFilterBox.TabIndex = 0;
		this.leftFilterBox.TextChanged += new EventHandler(this.LeftFilterBox_TextChanged);
		this.rightFilterBox.Dock = DockStyle.Fill;
		this.rightFilterBox.Location = new Point(217, 3);
		this.rightFilterBox.Name = Localizer.GetString(910209374);
		this.rightFilterBox.Size = new Size(176, 20);
		this.rightFilterBox.TabIndex = 1;
		this.rightFilterBox.TextChanged += new EventHandler(this.RightFilterBox_TextChanged);
		this.expiryPicker.Anchor = AnchorStyles.None;
		this.expiryPicker.Format = DateTimePickerFormat.Short;
		this.expiryPicker.Location = new Point(425, 45);
		this.expiryPicker.Name = Localizer.GetString(910207656);
		this.expiryPicker.Size = new Size(97, 20);
		this.expiryPicker.TabIndex = 2;
		this.linkLabel.Anchor = AnchorStyles.None;
		this.linkLabel.AutoSize = true;
		this.linkLabel.Location = new Point(185, 49);
		this.linkLabel.Name = Localizer.GetString(910209564);
		this.linkLabel.Size = new Size(26, 13);
		this.linkLabel.TabIndex = 5;
		this.linkLabel.Text = Localizer.GetString(910207670);
		this.expiryLabel.Anchor = AnchorStyles.None;
		this.expiryLabel.AutoSize = true;
		this.expiryLabel.Location = new Point(399, 49);
		this.expiryLabel.Name = Localizer.GetString(910209720);
		this.expiryLabel.Size = new Size(20, 13);
		this.expiryLabel.TabIndex = 6;
		this.expiryLabel.Text = Localizer.GetString(910207626);
		this.saveButton.Anchor = AnchorStyles.None;
		this.saveButton.Location = new Point(436, 117);
		this.saveButton.Name = Localizer.GetString(910209952);
		this.saveButton.Size = new Size(75, 23);
		this.saveButton.TabIndex = 3;
		this.saveButton.Text = Localizer.GetString(910210712);
		this.saveButton.UseVisualStyleBackColor = true;
		this.saveButton.Click += new EventHandler(this.SaveButton_Click);
		this.cancelButton.Anchor = AnchorStyles.None;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(436, 88);
		this.cancelButton.Name = Localizer.GetString(910209452);
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 4;
		this.cancelButton.Text = Localizer.GetString(910209471);
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += delegate (object sender, EventArgs e) {
			this.Close();
		};
		this.layoutPanel.ColumnCount = 5;
		this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this.layoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this.layoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.layoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.layoutPanel.Controls.Add(this.linkLabel, 1, 1);
		this.layoutPanel.Controls.Add(this.rightList, 2, 1);
		this.layoutPanel.Controls.Add(this.leftFilterBox, 0, 0);
		this.layoutPanel.Controls.Add(this.rightFilterBox, 2, 0);
		this.layoutPanel.Controls.Add(this.leftList, 0, 1);
		this.layoutPanel.Controls.Add(this.saveButton, 4, 3);
		this.layoutPanel.Controls.Add(this.expiryLabel, 3, 1);
		this.layoutPanel.Controls.Add(this.expiryPicker, 4, 1);
		this.layoutPanel.Controls.Add(this.cancelButton, 4, 2);
		this.layoutPanel.Controls.Add(this.clearLeftButton, 1, 0);
		this.layoutPanel.Controls.Add(this.clearRightButton, 3, 0);
		this.layoutPanel.Dock = DockStyle.Fill;
		this.layoutPanel.Location = new Point(0, 0);
		this.layoutPanel.Name = Localizer.GetString(910209398);
		this.layoutPanel.RowCount = 4;
		this.layoutPanel.RowStyles.Add(new RowStyle());
		this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.layoutPanel.RowStyles.Add(new RowStyle());
		this.layoutPanel.RowStyles.Add(new RowStyle());
		this.layoutPanel.Size = new Size(526, 143);
		this.layoutPanel.TabIndex = 8;
		this.clearLeftButton.Anchor = AnchorStyles.Left;
		this.clearLeftButton.BackgroundImage = Resources.GetClearImage();
		this.clearLeftButton.FlatStyle = FlatStyle.Flat;
		this.clearLeftButton.Location = new Point(185, 8);
		this.clearLeftButton.Name = Localizer.GetString(910207644);
		this.clearLeftButton.Size = new Size(11, 10);
		this.clearLeftButton.TabIndex = 10;
		this.clearLeftButton.UseVisualStyleBackColor = true;
		this.clearLeftButton.Click += new EventHandler(this.ClearLeftButton_Click);
		this.clearRightButton.Anchor = AnchorStyles.Left;
		this.clearRightButton.BackgroundImage = Resources.GetClearImage();
		this.clearRightButton.FlatStyle = FlatStyle.Flat;
		this.clearRightButton.Location = new Point(399, 8);
		this.clearRightButton.Name = Localizer.GetString(910208354);
		this.clearRightButton.Size = new Size(11, 10);
		this.clearRightButton.TabIndex = 11;
		this.clearRightButton.UseVisualStyleBackColor = true;
		this.clearRightButton.Click += new EventHandler(delegate (object sender, EventArgs e) {
			this.rightFilterBox.Text = string.Empty;
			this.rightFilterBox.Focus();
		});
		this.filterTimer.Enabled = true;
		this.filterTimer.Tick += new EventHandler(this.FilterTimer_Tick);
		this.splitContainer.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		this.splitContainer.Location = new Point(12, 12);
		this.splitContainer.Name = Localizer.GetString(910209384);
		this.splitContainer.Orientation = Orientation.Horizontal;
		this.splitContainer.Panel1.Controls.Add(this.layoutPanel);
		this.splitContainer.Panel2.Controls.Add(this.logBox);
		this.splitContainer.Size = new Size(526, 189);
		this.splitContainer.SplitterDistance = 143;
		this.splitContainer.TabIndex = 9;
		this.logBox.Dock = DockStyle.Fill;
		this.logBox.Location = new Point(0, 0);
		this.logBox.Multiline = true;
		this.logBox.Name = Localizer.GetString(910209124);
		this.logBox.ReadOnly = true;
		this.logBox.ScrollBars = ScrollBars.Vertical;
		this.logBox.Size = new Size(526, 42);
		this.logBox.TabIndex = 0;
		this.AcceptButton = this.saveButton;
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(550, 213);
		this.Controls.Add(this.splitContainer);
		this.Icon = Resources.GetIcon();
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.MinimumSize = new Size(486, 199);
		this.Name = Localizer.GetString(910208326);
		this.StartPosition = FormStartPosition.CenterScreen;
		this.Text = Localizer.GetString(910208341);
		this.Load += new EventHandler(this.SaveDialog_Load);
		this.FormClosing += delegate (object sender, FormClosingEventArgs e) {
			this.vault.SetExpiry(this.expiryPicker.Value);
			this.vault.InvalidateAll();
			this.vault.RemoveItemsChangedHandler(this.OnVaultChanged);
			this.vault = null;
		};
		this.layoutPanel.ResumeLayout(false);
		this.layoutPanel.PerformLayout();
		this.splitContainer.Panel1.ResumeLayout(false);
		this.splitContainer.Panel2.ResumeLayout(false);
		this.splitContainer.Panel2.PerformLayout();
		this.splitContainer.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
