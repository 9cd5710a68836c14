using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Das Hauptfenster des Programms AlterVerwalter.
/// </summary>
public sealed class MainForm3 : BaseForm
{
    public MainForm3()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Gibt von der Form verwendeten Ressourcen frei.
    /// </summary>
    /// <param name="disposing">
    /// true, um verwaltete und nicht verwaltete Ressourcen freizugeben, false, um nur nicht verwaltete Ressourcen freizugeben.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>
    /// Initialisiert die Komponenten des Fensters.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.mainButton = new System.Windows.Forms.Button();
        this.handOutButton = new System.Windows.Forms.Button();
        this.returnButton = new System.Windows.Forms.Button();
        this.renewButton = new System.Windows.Forms.Button();
        this.overviewButton = new System.Windows.Forms.Button();
        this.titleLabel = new System.Windows.Forms.Label();
        this.statisticsLabel = new System.Windows.Forms.Label();
        this.separatorLabel = new System.Windows.Forms.Label();
        this.licenseLabel = new System.Windows.Forms.Label();
        this.licenseTimer = new System.Windows.Forms.Timer(this.components);
        this.SuspendLayout();
        // 
        // mainButton
        // 
        this.mainButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.mainButton.Location = new System.Drawing.Point(12, 60);
        this.mainButton.Name = Localizer.GetString(910209990);
        this.mainButton.Size = new System.Drawing.Size(105, 87);
        this.mainButton.TabIndex = 0;
        this.mainButton.Text = Localizer.GetString(910210007);
        this.mainButton.UseVisualStyleBackColor = true;
        this.mainButton.Click += new System.EventHandler(this.OnMainButtonClick);
        // 
        // handOutButton
        // 
        this.handOutButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.handOutButton.Location = new System.Drawing.Point(12, 153);
        this.handOutButton.Name = Localizer.GetString(910209952);
        this.handOutButton.Size = new System.Drawing.Size(105, 29);
        this.handOutButton.TabIndex = 1;
        this.handOutButton.Text = Localizer.GetString(910209969);
        this.handOutButton.UseVisualStyleBackColor = true;
        this.handOutButton.Click += new System.EventHandler(this.OnHandOutButtonClick);
        // 
        // returnButton
        // 
        this.returnButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.returnButton.Location = new System.Drawing.Point(12, 188);
        this.returnButton.Name = Localizer.GetString(910209423);
        this.returnButton.Size = new System.Drawing.Size(105, 29);
        this.returnButton.TabIndex = 2;
        this.returnButton.Text = Localizer.GetString(910209950);
        this.returnButton.UseVisualStyleBackColor = true;
        this.returnButton.Click += new System.EventHandler(this.OnReturnButtonClick);
        // 
        // renewButton
        // 
        this.renewButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.renewButton.Location = new System.Drawing.Point(12, 223);
        this.renewButton.Name = Localizer.GetString(910209637);
        this.renewButton.Size = new System.Drawing.Size(105, 29);
        this.renewButton.TabIndex = 3;
        this.renewButton.Text = Localizer.GetString(910209649);
        this.renewButton.UseVisualStyleBackColor = true;
        this.renewButton.Click += new System.EventHandler(this.OnRenewButtonClick);
        // 
        // overviewButton
        // 
        this.overviewButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.overviewButton.Location = new System.Drawing.Point(12, 258);
        this.overviewButton.Name = Localizer.GetString(910209631);
        this.overviewButton.Size = new System.Drawing.Size(105, 80);
        this.overviewButton.TabIndex = 4;
        this.overviewButton.Text = Localizer.GetString(910209578);
        this.overviewButton.UseVisualStyleBackColor = true;
        this.overviewButton.Click += new System.EventHandler(this.OnOverviewButtonClick);
        // 
        // titleLabel
        // 
        this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.titleLabel.Font = new System.Drawing.Font(Localizer.GetString(910209585), 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.titleLabel.Location = new System.Drawing.Point(12, 8);
        this.titleLabel.Name = Localizer.GetString(910209564);
        this.titleLabel.Size = new System.Drawing.Size(105, 44);
        this.titleLabel.TabIndex = 5;
        this.titleLabel.Text = Localizer.GetString(910209553);
        this.titleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.titleLabel.DoubleClick += new System.EventHandler(this.OnTitleLabelDoubleClick);
        // 
        // statisticsLabel
        // 
        this.statisticsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.statisticsLabel.Location = new System.Drawing.Point(12, 352);
        this.statisticsLabel.Name = Localizer.GetString(910209784);
        this.statisticsLabel.Size = new System.Drawing.Size(105, 56);
        this.statisticsLabel.TabIndex = 7;
        this.statisticsLabel.Text = Localizer.GetString(910209734);
        // 
        // separatorLabel
        // 
        this.separatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.separatorLabel.Location = new System.Drawing.Point(12, 415);
        this.separatorLabel.Name = Localizer.GetString(910209720);
        this.separatorLabel.Size = new System.Drawing.Size(105, 2);
        this.separatorLabel.TabIndex = 9;
        this.separatorLabel.Text = Localizer.GetString(910209720);
        // 
        // licenseLabel
        // 
        this.licenseLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.licenseLabel.Cursor = System.Windows.Forms.Cursors.Hand;
        this.licenseLabel.Font = new System.Drawing.Font(Localizer.GetString(910209677), 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.licenseLabel.ForeColor = System.Drawing.Color.Blue;
        this.licenseLabel.Location = new System.Drawing.Point(0, 429);
        this.licenseLabel.Name = Localizer.GetString(910209680);
        this.licenseLabel.Size = new System.Drawing.Size(131, 16);
        this.licenseLabel.TabIndex = 10;
        this.licenseLabel.Text = Localizer.GetString(910210405);
        this.licenseLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.licenseLabel.Click += new System.EventHandler(this.OnLicenseLabelClick);
        // 
        // licenseTimer
        // 
        this.licenseTimer.Interval = 1500;
        this.licenseTimer.Tick += new System.EventHandler(this.OnLicenseTimerTick);
        // 
        // MainForm3
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(129, 454);
        this.Controls.Add(this.licenseLabel);
        this.Controls.Add(this.separatorLabel);
        this.Controls.Add(this.statisticsLabel);
        this.Controls.Add(this.titleLabel);
        this.Controls.Add(this.overviewButton);
        this.Controls.Add(this.renewButton);
        this.Controls.Add(this.returnButton);
        this.Controls.Add(this.handOutButton);
        this.Controls.Add(this.mainButton);
        this.Icon = Resources.GetIcon();
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(137, 481);
        this.MinimumSize = new System.Drawing.Size(137, 481);
        this.Name = Localizer.GetString(910210380);
        this.Text = Localizer.GetString(910210375);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
        this.ResumeLayout(false);

    }


    /// <summary>
    /// Behandelt den Klick-Ereignis des Buttons mainButton in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnMainButtonClick(object sender, EventArgs e)
    {
        UiHelper.OpenChildForm(false);

    } // method 


    /// <summary>
    /// Behandelt den Klick-Ereignis des Buttons handOutButton in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnHandOutButtonClick(object sender, EventArgs e)
    {
        UiHelper.OpenHandOut(false);

    } // method 


    /// <summary>
    /// Behandelt den Klick-Ereignis des Buttons returnButton in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnReturnButtonClick(object sender, EventArgs e)
    {
        UiHelper.OpenReturn(false);

    } // method 


    /// <summary>
    /// Behandelt den Klick-Ereignis des Buttons renewButton in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnRenewButtonClick(object sender, EventArgs e)
    {
        UiHelper.OpenRenew(false);

    } // method 


    /// <summary>
    /// Behandelt den Klick-Ereignis des Buttons overviewButton in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnOverviewButtonClick(object sender, EventArgs e)
    {
        UiHelper.OpenOverview(false);

    } // method 


    /// <summary>
    /// Behandelt den Load-Ereignis dieses Formulars.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnFormLoad(object sender, EventArgs e)
    {
        Vault vault = Vault.GetInstance();

        System.Drawing.Point? location = vault.GetLauncherLocation();
        // Without a stored position the window opens at the default start position.
        if (location.HasValue)
        {
            this.Location = location.Value;
            this.StartPosition = FormStartPosition.Manual;
        }

        // Every save, delete or update refreshes the counts. The record handed to the handler is
        // not used.
        vault.AddItemsChangedHandler(new Vault.ItemsChangedHandler(UpdateStatistics));
        vault.AddTagsChangedHandler(new Vault.TagsChangedHandler(UpdateStatistics));
        vault.AddFoldersChangedHandler(new Vault.FoldersChangedHandler(UpdateStatistics));
        // Null is allowed because UpdateStatistics never reads its argument.
        UpdateStatistics(null);

        // Until activation the label keeps its designer text until the first tick, 1.5 seconds
        // after load.
        if (!Licensing.IsActivated())
        {
            licenseTimer.Start();
            return;
        }
        // Once activated, the current year is shown at once and the timer never starts.
        SetLicenseText(System.DateTime.Now.Year);

    } // method 


    /// <summary>
    /// Zeigt die Anzahl der gespeicherten Einträge an.
    /// </summary>
    /// <param name="record">
    /// Der geänderte Eintrag.
    /// </param>
    private void UpdateStatistics(Record record)
    {
        Vault vault = Vault.GetInstance();

        // Counts are read from the vault on each call, so the label always reflects the whole
        // store rather than the changed record.
        statisticsLabel.Text = string.Concat(new object[]
        {
            vault.Tags.CountEntries(),
            Localizer.GetString(910210393),
            vault.Items.CountEntries(),
            Localizer.GetString(910210345),
            vault.Folders.CountEntries(),
            Localizer.GetString(910210354)
        });

    } // method 


    /// <summary>
    /// Behandelt den DoppelKlick-Ereignis des Labels titleLabel in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnTitleLabelDoubleClick(object sender, EventArgs e)
    {
    }


    /// <summary>
    /// Behandelt den Klick-Ereignis des Labels licenseLabel in diesem Formular.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnLicenseLabelClick(object sender, EventArgs e)
    {
        // Opens modally and blocks this window until the dialog closes. The timer keeps ticking
        // meanwhile.
        new MainForm2().ShowDialog();

    } // method 


    /// <summary>
    /// Stoppt den Timer und zeigt das aktuelle Jahr an, wenn das Programm aktiviert ist.
    /// </summary>
    private void CheckActivation()
    {
        if (Licensing.IsActivated())
        {
            licenseTimer.Stop();
            SetLicenseText(System.DateTime.Now.Year);
        }

    } // method 


    /// <summary>
    /// Behandelt den Closing-Ereignis dieses Formulars.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// Stellt ein FormClosingEventArgs bereit, der Zahlen enthält, die die Ursache für den Ereignis angeben.
    /// </param>
    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        // A minimized window reports a position outside the visible screen. Saving it would reopen
        // the window out of sight.
        if (this.WindowState == FormWindowState.Minimized)
            return;

        Vault.GetInstance().SetLauncherLocation(this.Location);
    } // method 


    public override void OnStartup()
    {
    } // event 


    /// <summary>
    /// Behandlet den Tick-Ereignis dieses Timers.
    /// </summary>
    /// <param name="sender">
    /// Die Quelle des Ereignisses.
    /// </param>
    /// <param name="e">
    /// <c>System.EventArgs</c> das ein Standard-Ereignis darstellt, das keine Ereignisdaten enthält.
    /// </param>
    private void OnLicenseTimerTick(object sender, EventArgs e)
    {
        // Zero means this is the first tick. It opens MainForm2 without blocking and skips the
        // activation check, so activation is checked from the second tick on.
        if (this.licenseCounter == 0)
        {
            this.licenseCounter = 2007;
            new MainForm2().Show();
            return;
        }
        this.licenseCounter++;
        // The counter runs from 2008 up to the current year, one step every 1.5 seconds, then
        // shows the other notice and starts again. Example: in 2010 the label shows 2008, 2009,
        // 2010, the notice, 2008, and so on.
        if (this.licenseCounter > System.DateTime.Now.Year)
        {
            licenseLabel.Text = Localizer.GetString(910210304);
            this.licenseCounter = 2007;
        }
        else
        {
            SetLicenseText(this.licenseCounter);
        }
        // Each tick re-checks activation, so activating while the window is open stops the cycle
        // and shows the current year.
        CheckActivation();
        return;
    } // method 


    /// <summary>
    /// Setzt den Text des Labels licenseLabel mit der angegebenen Jahreszahl.
    /// </summary>
    /// <param name="year">
    /// Die anzuzeigende Jahreszahl.
    /// </param>
    private void SetLicenseText(int year)
    {
        // The year sits between a localized prefix and suffix.
        licenseLabel.Text = Localizer.GetString(910210323) + year + Localizer.GetString(910210532);

    } // method 
    /// <summary>
    /// Zero until the first tick, and afterwards always between 2007 and the current year.
    /// </summary>
    private int licenseCounter;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button mainButton;
    private System.Windows.Forms.Button handOutButton;
    private System.Windows.Forms.Button returnButton;
    private System.Windows.Forms.Button renewButton;
    private System.Windows.Forms.Button overviewButton;
    private System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.Label statisticsLabel;
    private System.Windows.Forms.Label separatorLabel;
    private System.Windows.Forms.Label licenseLabel;
    private System.Windows.Forms.Timer licenseTimer;
} // class 
