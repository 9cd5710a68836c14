using System;
using System.Drawing;
using System.Windows.Forms;

partial class MainForm2
{
    #region Fields

    /// <summary>
    ///     Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private LinkLabel lnk_Info;

    private Button btn_Ok;

    private Button btn_More;

    #endregion

    #region Methods

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        var l_resources = new System.ComponentModel.ComponentResourceManager(typeof (MainForm2));
        this.lnk_Info = new System.Windows.Forms.LinkLabel();
        this.btn_Ok = new System.Windows.Forms.Button();
        this.btn_More = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // lnkLbl
        // 
        this.lnk_Info.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top |
                                                                       System.Windows.Forms.AnchorStyles.Bottom) |
                                                                      System.Windows.Forms.AnchorStyles.Left) |
                                                                     System.Windows.Forms.AnchorStyles.Right)));
        this.lnk_Info.BackColor = System.Drawing.Color.Transparent;
        this.lnk_Info.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
        this.lnk_Info.Location = new System.Drawing.Point(12, 9);
        this.lnk_Info.Name = Localizer.GetString(910210549);
        this.lnk_Info.Size = new System.Drawing.Size(296, 240);
        this.lnk_Info.TabIndex = 1;
        this.lnk_Info.Text = l_resources.GetString(Localizer.GetString(910206826));
        this.lnk_Info.LinkClicked +=
            new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelLinkClicked);
        // 
        // btnOk
        // 
        this.btn_Ok.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom |
                                                                     System.Windows.Forms.AnchorStyles.Right)));
        this.btn_Ok.BackColor = System.Drawing.Color.Transparent;
        this.btn_Ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btn_Ok.Location = new System.Drawing.Point(178, 243);
        this.btn_Ok.Name = Localizer.GetString(910206832);
        this.btn_Ok.Size = new System.Drawing.Size(130, 42);
        this.btn_Ok.TabIndex = 2;
        this.btn_Ok.Text = Localizer.GetString(910206790);
        this.btn_Ok.UseVisualStyleBackColor = false;
        this.btn_Ok.Click += new System.EventHandler(this.OnOkClick);
        // 
        // btnMore
        // 
        this.btn_More.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom |
                                                                      System.Windows.Forms.AnchorStyles.Left)));
        this.btn_More.BackColor = System.Drawing.Color.Transparent;
        this.btn_More.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btn_More.Location = new System.Drawing.Point(12, 243);
        this.btn_More.Name = Localizer.GetString(910206763);
        this.btn_More.Size = new System.Drawing.Size(130, 42);
        this.btn_More.TabIndex = 3;
        this.btn_More.Text = Localizer.GetString(910206732);
        this.btn_More.UseVisualStyleBackColor = false;
        this.btn_More.Click += new System.EventHandler(this.OnMoreClick);
        // 
        // frmMain
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackgroundImage = Resources.GetBackgroundImage();
        this.ClientSize = new System.Drawing.Size(320, 297);
        this.ControlBox = false;
        this.Controls.Add(this.btn_More);
        this.Controls.Add(this.btn_Ok);
        this.Controls.Add(this.lnk_Info);
        this.Font = new System.Drawing.Font(Localizer.GetString(910209677), 9.75F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, ((byte) (0)));
        this.Icon = Resources.GetIcon();
        this.MinimumSize = new System.Drawing.Size(298, 250);
        this.Name = Localizer.GetString(910206750);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910206952);
        this.TopMost = true;
        this.Load += (sender, e) =>
        {
            _template = lnk_Info.Text;
            UpdateHtml();
        };
        this.ResumeLayout(false);
    }

    #endregion
}
