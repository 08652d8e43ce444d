/*
 * About dialog built on the shared About base. Its help button and title-bar help both open help
 * through AddinManager.Help, and the base class's registration-help event opens a fixed topic
 * through Helper.ShowTopic.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelriRia.Licensing;
using PelriRia.TrialWizards;
using PelriRia.Dialogs;
using PelriRia.HTMLHelp;

namespace PelriRia.FixBrokenLinksAddin
{
    public partial class FormAbout : PelriRia.Dialogs.About
    {
        public FormAbout() : base()
        {
            InitializeComponent();
            // RegistrationHelpClick comes from the About base, so it is wired here after
            // InitializeComponent rather than in the designer code.
            this.RegistrationHelpClick += new EventHandler(this.FormAbout_RegistrationHelpClick);
        }
        private void FormAbout_RegistrationHelpClick(object sender, EventArgs e)
        {
            Helper.ShowTopic(this, "help", 106);
        }
        private void helpButton_Click(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void FormAbout_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            AddinManager.Help(this);
        }

    }
}
