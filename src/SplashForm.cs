/*
 * Builds a borderless, topmost splash window centred on screen and filled by a stretched image.
 * Red is the transparency key, so red areas show through.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

public sealed class SplashForm : Form
{
    private IContainer components;

    private PictureBox logo;

    public SplashForm()
    {
        this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.logo = new PictureBox();
        ((ISupportInitialize)this.logo).BeginInit();
        this.SuspendLayout();
        this.logo.Dock = DockStyle.Fill;
        this.logo.Image = Resources.GetSplashImage();
        this.logo.Location = new Point(0, 0);
        this.logo.Name = Localizer.GetString(910206692);
        this.logo.Size = new Size(600, 450);
        this.logo.SizeMode = PictureBoxSizeMode.StretchImage;
        this.logo.TabIndex = 0;
        this.logo.TabStop = false;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Red;
        this.BackgroundImageLayout = ImageLayout.Stretch;
        base.ClientSize = new Size(600, 450);
        base.ControlBox = false;
        this.Controls.Add(this.logo);
        this.DoubleBuffered = true;
        this.FormBorderStyle = FormBorderStyle.None;
        this.Name = Localizer.GetString(910206710);
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = Localizer.GetString(910206710);
        base.TopMost = true;
        this.TransparencyKey = Color.Red;
        ((ISupportInitialize)this.logo).EndInit();
        this.ResumeLayout(false);
    }
}
