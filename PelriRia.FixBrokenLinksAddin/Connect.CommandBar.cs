/*
 * Fills Excel's CommandBars with the add-in's toolbar: a bar named by the Title resource holding
 * the program button, a Help popup with five items and a Language popup with two, each button
 * wired to a click handler of Connect. appExcel must be set before InitializeCommandBar runs. Each
 * control is kept in a field of Connect, which keeps its COM wrapper, and so its Click handler,
 * alive.
 */
using System;
using Microsoft.Office.Core;

namespace PelriRia.FixBrokenLinksAddin
{
    public partial class Connect
    {
        /// <summary>
        /// Builds the add-in's command bar for Excel before 2007: the program button, the Help
        /// menu and the language menu, placed where the user left the bar last time.
        /// OnDisconnection saves the place and removes the bar.
        /// </summary>
        private void InitializeCommandBar()
        {
            CommandBars bars = this.appExcel.CommandBars;
            try
            {
                // a bar left behind by an earlier session
                bars[Properties.Resources.Title].Delete();
            }
            catch (System.Exception exc)
            {
                string sLogStr = exc.Message;
            }

            // The last argument makes the bar temporary, so Excel discards it on exit and this
            // method rebuilds it each session.
            this.CmdBar = bars.Add(Properties.Resources.Title, Properties.Settings.Default.CmdBarPosition, Type.Missing, true);

            this.btnProgram = AddButton(this.CmdBar.Controls, Properties.Resources.BtnProgramCaption, "btnProgram");
            this.btnProgram.Click += new _CommandBarButtonEvents_ClickEventHandler(btnProgram_Click);

            // A popup has its own Controls collection, and the Help and Language items go there
            // instead of onto the bar.
            this.menuHelp = (CommandBarPopup)this.CmdBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true);
            this.menuHelp.Caption = Properties.Resources.MenuHelpCaption;
            this.btnHelp = AddButton(this.menuHelp.Controls, Properties.Resources.BtnHelpCaption, "btnHelp");
            this.btnHelp.Click += new _CommandBarButtonEvents_ClickEventHandler(btnHelp_Click);
            this.btnAbout = AddButton(this.menuHelp.Controls, Properties.Resources.BtnAboutCaption, "btnAbout");
            this.btnAbout.Click += new _CommandBarButtonEvents_ClickEventHandler(btnAbout_Click);
            this.btnRegistration = AddButton(this.menuHelp.Controls, Properties.Resources.BtnRegistrationCaption, "btnRegistration");
            this.btnRegistration.Click += new _CommandBarButtonEvents_ClickEventHandler(btnRegistration_Click);
            this.btnLicense = AddButton(this.menuHelp.Controls, Properties.Resources.BtnLicenseCaption, "btnLicense");
            this.btnLicense.Click += new _CommandBarButtonEvents_ClickEventHandler(btnLicense_Click);
            this.btnHomepage = AddButton(this.menuHelp.Controls, Properties.Resources.BtnHomepageCaption, "btnHomepage");
            this.btnHomepage.Click += new _CommandBarButtonEvents_ClickEventHandler(btnHomepage_Click);

            this.menuLanguage = (CommandBarPopup)this.CmdBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true);
            this.menuLanguage.Caption = Properties.Resources.BtnLanguageCaption;
            this.btnEng = AddButton(this.menuLanguage.Controls, Properties.Resources.BtnEngCaption, "fbl_en");
            this.btnEng.Click += new _CommandBarButtonEvents_ClickEventHandler(btnEng_Click);
            this.btnRus = AddButton(this.menuLanguage.Controls, Properties.Resources.BtnRusCaption, "fbl_ru");
            this.btnRus.Click += new _CommandBarButtonEvents_ClickEventHandler(btnRus_Click);

            // Position is applied again once the controls exist, and before Left, Top and
            // RowIndex, whose meaning depends on it: when the bar is docked at msoBarTop, RowIndex
            // picks the toolbar row.
            this.CmdBar.Position = Properties.Settings.Default.CmdBarPosition;
            this.CmdBar.Left = Properties.Settings.Default.CmdBarLeft;
            this.CmdBar.Top = Properties.Settings.Default.CmdBarTop;
            this.CmdBar.RowIndex = Properties.Settings.Default.CmdBarRowIndex;
            // With CmdBarVisible false the bar is built but stays hidden.
            this.CmdBar.Visible = Properties.Settings.Default.CmdBarVisible;
        }

        /// <summary>
        /// Appends a temporary, caption-only button (the last argument of Add) to controls and sets
        /// its Tag. The caller attaches the Click handler.
        /// </summary>
        private static CommandBarButton AddButton(CommandBarControls controls, string caption, string tag)
        {
            CommandBarButton button = (CommandBarButton)controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Tag = tag;
            button.Visible = true;
            return button;
        }
    }
}
