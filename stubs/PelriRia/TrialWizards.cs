// Stand-in for the maker's trial wizards (PelriRia.TrialWizards, PelriRia.TabWizard) and its
// About dialog (PelriRia.Dialogs): the start wizard (language, program and trial information;
// Finish starts the trial), the end wizard shown when the trial is over, and About.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using PelriRia.Controls.Wizard;
using PelriRia.Licensing;

namespace PelriRia.TabWizard
{
    /// <summary>The wizard's button row: Back, Next, Finish, Cancel and Help.</summary>
    public class FooterPanel : Panel
    {
        public readonly Button BackButton = new Button { Text = "< Back" };
        public readonly Button NextButton = new Button { Text = "Next >" };
        public readonly Button FinishButton = new Button { Text = "Finish" };
        public readonly Button CancelButton = new Button { Text = "Cancel" };
        public readonly Button HelpButton = new Button { Text = "Help" };

        public event EventHandler WizHelp;

        public FooterPanel()
        {
            Dock = DockStyle.Bottom;
            Height = 44;
            Button[] buttons = { HelpButton, CancelButton, FinishButton, NextButton, BackButton };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Size = new Size(80, 25);
                buttons[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
                Controls.Add(buttons[i]);
            }
            HelpButton.Click += delegate { if (WizHelp != null) WizHelp(this, EventArgs.Empty); };
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int x = ClientSize.Width - 90;
            foreach (Button b in new[] { HelpButton, CancelButton, FinishButton, NextButton, BackButton })
            {
                b.Location = new Point(x, 10);
                x -= 86;
            }
        }
    }
}

namespace PelriRia.TrialWizards
{
    using PelriRia.TabWizard;

    /// <summary>
    /// The first-start wizard: a tab a step. The language page closes the wizard when the choice
    /// changes the UI language, so the caller can show it again in that language. Finish starts the
    /// trial; Cancel starts nothing.
    /// </summary>
    public class StartWizard : Form
    {
        protected TabControl tabControl = new TabControl();
        protected TabPage registerPage = new TabPage("Registration");
        protected TabPage selectLangPage = new TabPage("Language");
        protected TabPage programInfoPage = new TabPage("Program");
        protected TabPage trialInfoPage = new TabPage("Trial");
        protected TabPage supportPage = new TabPage("Support");
        protected TabPage completingPage = new TabPage("Finish");
        protected InfoPage infoPage1 = new InfoPage();
        protected InfoPage infoPage2 = new InfoPage();
        protected InfoPage infoPage3 = new InfoPage();
        protected Label label6 = new Label();
        protected Label label2 = new Label();
        protected Label label5 = new Label();
        protected Panel panel2 = new Panel();
        protected Panel panel3 = new Panel();
        protected Panel panel4 = new Panel();
        protected LinkLabel supportLink = new LinkLabel();
        protected Header header1 = new Header();
        protected FooterPanel FooterPanel = new FooterPanel();
        private readonly RadioButton rbEnglish = new RadioButton { Text = "English", Tag = "en-US", Location = new Point(40, 90), AutoSize = true };
        private readonly RadioButton rbRussian = new RadioButton { Text = "Русский", Tag = "ru-RU", Location = new Point(40, 120), AutoSize = true };
        private readonly Label lblDone = new Label { Dock = DockStyle.Fill, Padding = new Padding(20) };

        public bool languageChanged;

        public StartWizard()
        {
            Text = "Trial";
            ClientSize = new Size(560, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            WizardResult = DialogResult.Cancel;

            label6.Dock = DockStyle.Fill;
            label6.Text = "Register the program to remove the trial's limits: Registration in the program's Help menu.";
            infoPage1.Dock = DockStyle.Fill;
            infoPage1.Controls.Add(label6);
            registerPage.Controls.Add(infoPage1);

            header1.Title = "Select the program's language";
            selectLangPage.Controls.Add(rbEnglish);
            selectLangPage.Controls.Add(rbRussian);
            selectLangPage.Controls.Add(header1);

            panel2.Dock = DockStyle.Fill;
            infoPage2.Dock = DockStyle.Fill;
            infoPage2.Controls.Add(panel2);
            programInfoPage.Controls.Add(infoPage2);

            label2.Dock = DockStyle.Top;
            label5.Dock = DockStyle.Top;
            panel3.Dock = DockStyle.Fill;
            panel3.Controls.Add(label5);
            panel3.Controls.Add(label2);
            trialInfoPage.Controls.Add(panel3);

            supportLink.Dock = DockStyle.Top;
            supportLink.Text = "Support";
            supportLink.LinkClicked += delegate { OpenAddress(MlLicenseManager.Provider.Homepage); };
            panel4.Dock = DockStyle.Fill;
            panel4.Controls.Add(supportLink);
            infoPage3.Dock = DockStyle.Fill;
            infoPage3.Controls.Add(panel4);
            supportPage.Controls.Add(infoPage3);

            lblDone.Text = "Click Finish to start the trial.";
            completingPage.Controls.Add(lblDone);

            tabControl.Dock = DockStyle.Fill;
            tabControl.TabPages.AddRange(new[] { registerPage, selectLangPage, programInfoPage, trialInfoPage, supportPage, completingPage });
            tabControl.SelectedIndexChanged += delegate { UpdateButtons(); };
            Controls.Add(tabControl);
            Controls.Add(FooterPanel);

            FooterPanel.BackButton.Click += delegate { tabControl.SelectedIndex--; };
            FooterPanel.NextButton.Click += delegate { Next(); };
            FooterPanel.FinishButton.Click += delegate { Finish(); };
            FooterPanel.CancelButton.Click += delegate { WizardResult = DialogResult.Cancel; Close(); };
        }

        public DialogResult WizardResult { get; protected set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RadioButton current = Thread.CurrentThread.CurrentUICulture.Name == "ru-RU" ? rbRussian : rbEnglish;
            current.Checked = true;
            if (MlLicenseManager.Provider != null)
                label5.Text = string.Format("The trial lasts {0} days from today.", MlLicenseManager.TrialPeriod);
            UpdateButtons();
        }

        /// <summary>The language page closes the wizard when the choice changes the UI language.</summary>
        public void Next()
        {
            if (tabControl.SelectedTab == selectLangPage)
            {
                string language = (string)(rbRussian.Checked ? rbRussian.Tag : rbEnglish.Tag);
                if (language != Thread.CurrentThread.CurrentUICulture.Name)
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                    languageChanged = true;
                    WizardResult = DialogResult.Retry;
                    Close();
                    return;
                }
            }
            if (tabControl.SelectedIndex < tabControl.TabCount - 1)
                tabControl.SelectedIndex++;
        }

        /// <summary>Starts the trial and closes with OK.</summary>
        public void Finish()
        {
            MlLicenseManager.StartTrial();
            WizardResult = DialogResult.OK;
            Close();
        }

        private void UpdateButtons()
        {
            bool last = tabControl.SelectedIndex == tabControl.TabCount - 1;
            FooterPanel.BackButton.Enabled = tabControl.SelectedIndex > 0;
            FooterPanel.NextButton.Enabled = !last;
            FooterPanel.FinishButton.Enabled = last || tabControl.SelectedTab == completingPage;
        }

        internal static void OpenAddress(string address)
        {
            try
            {
                Process.Start(address);
            }
            catch (Exception ex)
            {
                MessageBox.Show(address + "\n\n" + ex.Message, "Internet");
            }
        }
    }

    /// <summary>Says the trial is over; offers the purchase address and registration.</summary>
    public class EndWizard : Form
    {
        public EndWizard()
        {
            Text = "Trial expired";
            ClientSize = new Size(420, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            DefaultLicenseProvider p = MlLicenseManager.Provider;
            Label message = new Label
            {
                Text = string.Format("The {0}-day trial of {1} is over. Buy a licence to go on using it.", p.TrialDays, p.ProductName),
                Location = new Point(12, 12),
                Size = new Size(396, 50)
            };
            LinkLabel purchase = new LinkLabel { Text = p.PurchaseUrl, Location = new Point(12, 70), AutoSize = true };
            purchase.LinkClicked += delegate { StartWizard.OpenAddress(p.PurchaseUrl); };
            Button register = new Button { Text = "Register...", Location = new Point(240, 140) };
            register.Click += delegate { using (FormRegistration f = new FormRegistration()) f.ShowDialog(this); };
            Button close = new Button { Text = "Close", Location = new Point(330, 140), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { message, purchase, register, close });
            CancelButton = close;
        }
    }
}

namespace PelriRia.Dialogs
{
    /// <summary>Product name, version, licence state, a registration-help link and OK.</summary>
    public class About : Form
    {
        protected PictureBox productPicture = new PictureBox();
        protected Button helpButton = new Button { Text = "Help" };
        private readonly Label lblProduct = new Label { Location = new Point(80, 15), AutoSize = true };
        private readonly Label lblVersion = new Label { Location = new Point(80, 40), AutoSize = true };
        private readonly Label lblLicense = new Label { Location = new Point(80, 65), AutoSize = true };
        private readonly LinkLabel registrationHelp = new LinkLabel { Text = "How to register", Location = new Point(80, 95), AutoSize = true };

        public event EventHandler RegistrationHelpClick;

        public About()
        {
            Text = "About";
            ClientSize = new Size(380, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            HelpButton = true;
            StartPosition = FormStartPosition.CenterParent;
            productPicture.SetBounds(12, 12, 56, 56);
            productPicture.BackgroundImageLayout = ImageLayout.Zoom;
            helpButton.Location = new Point(200, 132);
            Button ok = new Button { Text = "OK", Location = new Point(290, 132), DialogResult = DialogResult.OK };
            registrationHelp.LinkClicked += delegate { if (RegistrationHelpClick != null) RegistrationHelpClick(this, EventArgs.Empty); };
            Controls.AddRange(new Control[] { productPicture, lblProduct, lblVersion, lblLicense, registrationHelp, helpButton, ok });
            AcceptButton = ok;
        }

        public string LicenseState { get { return lblLicense.Text; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DefaultLicenseProvider p = MlLicenseManager.Provider;
            MlLicense lic = MlLicenseManager.LoadLicense();
            if (p != null)
            {
                lblProduct.Text = p.ProductName;
                lblVersion.Text = "Version " + p.Version;
            }
            if (lic == null)
                lblLicense.Text = "Not licensed";
            else if (lic.LicenseType == LicenseType.Release)
                lblLicense.Text = "Registered";
            else
                lblLicense.Text = string.Format("Trial: {0} days left", Math.Max(0, MlLicenseManager.TrialPeriod - lic.ActivityDays));
        }
    }
}
