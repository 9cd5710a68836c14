using System.Windows.Forms;
using System.Drawing;
using System;

public sealed partial class CountdownDialog : Form {
    private int count;
    private DateTime targetDate;
    private CountdownDialog.CountdownMode choice;

    public CountdownDialog() {
        this.InitializeComponent();
        this.SetChoice( CountdownDialog.CountdownMode.Cancel );
    }

    public int GetCount() {
        return this.count;
    }

    public void SetCount( int value ) {
        this.count = value;
    }

    public DateTime GetTargetDate() {
        return this.targetDate;
    }

    public void SetTargetDate( DateTime dt ) {
        this.targetDate = dt;
    }

    public CountdownDialog.CountdownMode GetChoice() {
        return this.choice;
    }

    public void SetChoice( CountdownDialog.CountdownMode choice ) {
        this.choice = choice;
    }

    void CountdownDialog_Load( object sender, EventArgs e ) {
        this.defaultDateRadio.Text = this.defaultDateRadio.Text.Replace( Localizer.GetString(910206667), this.GetTargetDate().Date.ToShortDateString() );
        this.defaultDateRadio.Text = this.defaultDateRadio.Text.Replace( Localizer.GetString(910206680), this.GetCount().ToString() );
        this.defaultPeriodRadio.Text = this.defaultPeriodRadio.Text.Replace( Localizer.GetString(910206680), ((this.GetTargetDate() - DateTime.Now).Days + 1).ToString() );
    }

    protected override void Dispose( bool disposing ) {
        if( disposing && ( this.components != null ) ) {
            this.components.Dispose();
        }
        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = 
            new System.ComponentModel.ComponentResourceManager( typeof( CountdownDialog ) );
        this.infoLabel = new System.Windows.Forms.Label();
        this.defaultPeriodRadio = new System.Windows.Forms.RadioButton();
        this.defaultDateRadio = new System.Windows.Forms.RadioButton();
        this.thisItemOnlyRadio = new System.Windows.Forms.RadioButton();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // infoLabel
        // 
        this.infoLabel.Anchor = (( System.Windows.Forms.AnchorStyles.Top | 
            System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right);
        this.infoLabel.Location = new System.Drawing.Point( 12, 9 );
        this.infoLabel.Name = Localizer.GetString(910209564);
        this.infoLabel.Size = new System.Drawing.Size( 421, 20 );
        this.infoLabel.TabIndex = 0;
        this.infoLabel.Text = Localizer.GetString(910206637);
        // 
        // defaultPeriodRadio
        // 
        this.defaultPeriodRadio.Anchor = (( System.Windows.Forms.AnchorStyles.Top |
            System.Windows.Forms.AnchorStyles.Left ) | 
            System.Windows.Forms.AnchorStyles.Right);
        this.defaultPeriodRadio.Location = new System.Drawing.Point( 12, 105 );
        this.defaultPeriodRadio.Name = Localizer.GetString(910207330);
        this.defaultPeriodRadio.Size = new System.Drawing.Size( 422, 24 );
        this.defaultPeriodRadio.TabIndex = 1;
        this.defaultPeriodRadio.Text = Localizer.GetString(910207321);
        this.defaultPeriodRadio.UseVisualStyleBackColor = true;
        // 
        // defaultDateRadio
        // 
        this.defaultDateRadio.Anchor = (( System.Windows.Forms.AnchorStyles.Top | 
            System.Windows.Forms.AnchorStyles.Left ) | 
            System.Windows.Forms.AnchorStyles.Right);
        this.defaultDateRadio.Location = new System.Drawing.Point( 12, 62 );
        this.defaultDateRadio.Name = Localizer.GetString(910207233);
        this.defaultDateRadio.Size = new System.Drawing.Size( 422, 37 );
        this.defaultDateRadio.TabIndex = 2;
        this.defaultDateRadio.Text = Localizer.GetString(910207463);
        this.defaultDateRadio.UseVisualStyleBackColor = true;
        // 
        // thisItemOnlyRadio
        // 
        this.thisItemOnlyRadio.Anchor = (( System.Windows.Forms.AnchorStyles.Top | 
            System.Windows.Forms.AnchorStyles.Left ) | 
            System.Windows.Forms.AnchorStyles.Right);
        this.thisItemOnlyRadio.Checked = true;
        this.thisItemOnlyRadio.Location = new System.Drawing.Point( 12, 32 );
        this.thisItemOnlyRadio.Name = Localizer.GetString(910207051);
        this.thisItemOnlyRadio.Size = new System.Drawing.Size( 422, 24 );
        this.thisItemOnlyRadio.TabIndex = 3;
        this.thisItemOnlyRadio.TabStop = true;
        this.thisItemOnlyRadio.Text = Localizer.GetString(910207016);
        this.thisItemOnlyRadio.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.okButton.Anchor = (( System.Windows.Forms.AnchorStyles.Bottom | 
            System.Windows.Forms.AnchorStyles.Right ) );
        this.okButton.Location = new System.Drawing.Point( 316, 137 );
        this.okButton.Name = Localizer.GetString(910210184);
        this.okButton.Size = new System.Drawing.Size( 118, 23 );
        this.okButton.TabIndex = 4;
        this.okButton.Text = Localizer.GetString(910207205);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += ( sender, e ) => {
            if( this.defaultPeriodRadio.Checked ) {
                this.SetChoice( CountdownDialog.CountdownMode.SetAsDefaultPeriod );
            } else if( this.defaultDateRadio.Checked ) {
                this.SetChoice( CountdownDialog.CountdownMode.SetAsDefaultDate );
            } else if( this.thisItemOnlyRadio.Checked ) {
                this.SetChoice( CountdownDialog.CountdownMode.ThisItemOnly );
            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        };
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = (( System.Windows.Forms.AnchorStyles.Bottom | 
            System.Windows.Forms.AnchorStyles.Right ) );
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point( 184, 137 );
        this.cancelButton.MinimumSize = new System.Drawing.Size( 126, 23 );
        this.cancelButton.Name = Localizer.GetString(910209452);
        this.cancelButton.Size = new System.Drawing.Size( 126, 23 );
        this.cancelButton.TabIndex = 5;
        this.cancelButton.Text = Localizer.GetString(910207180);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += ( sender, e ) => {
            this.SetChoice( CountdownDialog.CountdownMode.Cancel );
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        };
        // 
        // CountdownDialog
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size( 446, 172 );
        this.Controls.Add( this.cancelButton );
        this.Controls.Add( this.okButton );
        this.Controls.Add( this.thisItemOnlyRadio );
        this.Controls.Add( this.defaultDateRadio );
        this.Controls.Add( this.defaultPeriodRadio );
        this.Controls.Add( this.infoLabel );
        this.Icon = Resources.GetIcon();
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size( 454, 199 );
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size( 454, 199 );
        this.Name = Localizer.GetString(910207191);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = Localizer.GetString(910207166);
        this.Load += new System.EventHandler( this.CountdownDialog_Load );
        this.ResumeLayout( false );
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label infoLabel;
    private System.Windows.Forms.RadioButton defaultPeriodRadio;
    private System.Windows.Forms.RadioButton defaultDateRadio;
    private System.Windows.Forms.RadioButton thisItemOnlyRadio;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;

    #endregion
}
