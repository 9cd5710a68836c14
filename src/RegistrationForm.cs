/*
 * Collects a user name and key in a fixed-size dialog and passes them to Licensing.SaveEntry when
 * OK is pressed. OK stays enabled only while both trimmed fields are longer than two characters.
 * The Load handler fills marker strings in the info text and links one substring.
 */
#region

using System;
using System.Reflection;
using System.Windows.Forms;

#endregion

/// <summary>
///     The registration form class.
/// </summary>
public sealed class RegistrationForm : Form
{
    #region Fields

    /// <summary>
    ///     Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private LinkLabel lnk_Info;

    private GroupBox grp_Info;

    private Label lbl_Key;

    private Label lbl_uName;

    private TextBox txt_uName;

    private TextBox txt_Key;

    private Button btn_Ok;

    private Button btn_Cancel;

    #endregion

    #region Construction

    /// <summary>
    ///     Default constructor.
    /// </summary>
    public RegistrationForm()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        var l_Resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
        this.lnk_Info = new System.Windows.Forms.LinkLabel();
        this.grp_Info = new System.Windows.Forms.GroupBox();
        this.txt_uName = new System.Windows.Forms.TextBox();
        this.txt_Key = new System.Windows.Forms.TextBox();
        this.lbl_Key = new System.Windows.Forms.Label();
        this.lbl_uName = new System.Windows.Forms.Label();
        this.btn_Ok = new System.Windows.Forms.Button();
        this.btn_Cancel = new System.Windows.Forms.Button();
        this.grp_Info.SuspendLayout();
        this.SuspendLayout();
        // 
        // lnk_Info
        // 
        this.lnk_Info.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lnk_Info.BackColor = System.Drawing.Color.Transparent;
        this.lnk_Info.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
        this.lnk_Info.Location = new System.Drawing.Point(10, 9);
        this.lnk_Info.Name = Localizer.GetString(910210549);
        this.lnk_Info.Size = new System.Drawing.Size(299, 102);
        this.lnk_Info.TabIndex = 2;
        this.lnk_Info.Text = Localizer.GetString(910210502);
        this.lnk_Info.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((sender, e) =>
        {
            OpenLink((string)e.Link.LinkData);
        });
        // 
        // grpLogin
        // 
        this.grp_Info.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.grp_Info.Controls.Add(this.txt_uName);
        this.grp_Info.Controls.Add(this.txt_Key);
        this.grp_Info.Controls.Add(this.lbl_Key);
        this.grp_Info.Controls.Add(this.lbl_uName);
        this.grp_Info.Location = new System.Drawing.Point(12, 104);
        this.grp_Info.Name = Localizer.GetString(910210052);
        this.grp_Info.Size = new System.Drawing.Size(295, 85);
        this.grp_Info.TabIndex = 3;
        this.grp_Info.TabStop = false;
        this.grp_Info.Text = Localizer.GetString(910210068);
        // 
        // txtUsr
        // 
        this.txt_uName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.txt_uName.Location = new System.Drawing.Point(98, 48);
        this.txt_uName.Name = Localizer.GetString(910210279);
        this.txt_uName.Size = new System.Drawing.Size(182, 20);
        this.txt_uName.TabIndex = 3;
        this.txt_uName.TextChanged += new System.EventHandler(ValidateForm);
        // 
        // txtPin
        // 
        this.txt_Key.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.txt_Key.Location = new System.Drawing.Point(98, 22);
        this.txt_Key.Name = Localizer.GetString(910210255);
        this.txt_Key.Size = new System.Drawing.Size(182, 20);
        this.txt_Key.TabIndex = 2;
        this.txt_Key.TextChanged += new System.EventHandler(ValidateForm);
        // 
        // lblPin
        // 
        this.lbl_Key.AutoSize = true;
        this.lbl_Key.Location = new System.Drawing.Point(8, 51);
        this.lbl_Key.Name = Localizer.GetString(910209720);
        this.lbl_Key.Size = new System.Drawing.Size(83, 13);
        this.lbl_Key.TabIndex = 1;
        this.lbl_Key.Text = Localizer.GetString(910210258);
        // 
        // lblUsr
        // 
        this.lbl_uName.AutoSize = true;
        this.lbl_uName.Location = new System.Drawing.Point(8, 25);
        this.lbl_uName.Name = Localizer.GetString(910209564);
        this.lbl_uName.Size = new System.Drawing.Size(46, 13);
        this.lbl_uName.TabIndex = 0;
        this.lbl_uName.Text = Localizer.GetString(910210233);
        // 
        // btnOK
        // 
        this.btn_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btn_Ok.Location = new System.Drawing.Point(151, 211);
        this.btn_Ok.Name = Localizer.GetString(910210184);
        this.btn_Ok.Size = new System.Drawing.Size(75, 23);
        this.btn_Ok.TabIndex = 4;
        this.btn_Ok.Text = Localizer.GetString(910210207);
        this.btn_Ok.UseVisualStyleBackColor = true;
        this.btn_Ok.Click += new System.EventHandler(btnOk_Click);
        // 
        // btnCancel
        // 
        this.btn_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btn_Cancel.Location = new System.Drawing.Point(232, 211);
        this.btn_Cancel.Name = Localizer.GetString(910209452);
        this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
        this.btn_Cancel.TabIndex = 5;
        this.btn_Cancel.Text = Localizer.GetString(910210192);
        this.btn_Cancel.UseVisualStyleBackColor = true;
        this.btn_Cancel.Click += new System.EventHandler(btnCancel_Click);
        // 
        // frmLicense
        // 
        this.AcceptButton = btn_Ok;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = btn_Cancel;
        this.ClientSize = new System.Drawing.Size(319, 246);
        this.Controls.Add(this.btn_Cancel);
        this.Controls.Add(this.btn_Ok);
        this.Controls.Add(this.grp_Info);
        this.Controls.Add(this.lnk_Info);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(Resources.GetIcon()));
        this.MaximumSize = new System.Drawing.Size(325, 271);
        this.MinimumSize = new System.Drawing.Size(325, 271);
        this.Name = Localizer.GetString(910210917);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910210928);
        this.TopMost = true;
        this.Load += new System.EventHandler((sender, e) =>
        {
            ValidateForm();
            lnk_Info.Text = lnk_Info.Text.Replace(Localizer.GetString(910210896), Localizer.GetString(910210848));
            lnk_Info.Text = lnk_Info.Text.Replace(Localizer.GetString(910210816), Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
            lnk_Info.Text = lnk_Info.Text.Replace(Localizer.GetString(910210832), DateTime.Now.Year.ToString());

            int l_Index = lnk_Info.Text.IndexOf(Localizer.GetString(910210848));
            if (l_Index > -1)
            {
                lnk_Info.Links.Add(l_Index, Localizer.GetString(910210848).Length, Localizer.GetString(910210848));
            }
        });
        this.grp_Info.ResumeLayout(false);
        this.grp_Info.PerformLayout();
        this.ResumeLayout(false);

    }

    /// <summary>
    ///     Validate the form.
    /// </summary>
    private void ValidateForm(object sender = null, EventArgs e = null)
    {
        // The optional parameters let this run both as a TextChanged handler and directly from
        // Load; for example, " ab " trims to two characters and keeps OK disabled.
        btn_Ok.Enabled = txt_uName.Text.Trim().Length > 2 && txt_Key.Text.Trim().Length > 2;
    }

    /// <summary>
    ///     Close form handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    ///     Start link method.
    /// </summary>
    /// <param name="consumerLink">The consumer link.</param>
    private static void OpenLink(string consumerLink)
    {
        // The target comes from the LinkData of the single link that the Load handler adds.
        System.Diagnostics.Process.Start(consumerLink);
    }

    /// <summary>
    ///     Confirm form handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnOk_Click(object sender, EventArgs e)
    {
        // The key is passed first and the name second, each trimmed. The dialog closes whatever
        // SaveEntry does with the values.
        Licensing.SaveEntry(txt_Key.Text.Trim(), txt_uName.Text.Trim());
        Close();
    }

    #endregion
}
