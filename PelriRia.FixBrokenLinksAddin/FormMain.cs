/*
 * Runs a wizard inside Excel that collects chosen workbooks, reads their Excel and OLE link
 * sources into one shared Hashtable of CLinkSource entries, and then applies one of four actions
 * to that table: show or save a report, stamp files with ID custom properties, search folders and
 * rewrite broken links, or copy files and repoint links to the copies. Page 2's Next builds the
 * table through CreateLinkedListFromExcelFilesList and then ParseLinkSources. The later pages work
 * from the flags and paths held on those entries: Skipped, Exist, Patched, Repaired, Copied and
 * NewFullFilename. Stamping writes a BLFID property into each linked file and a BLFSRCID record
 * into its parent, and the repair search reads them back so a moved file can be recognised by ID
 * before falling back to its name. Workbooks are opened through OpenWorkbook or CLinkSource.Open
 * and closed through CloseWorkbook. Excel's alerts and link prompts stay off from Load until
 * FormClosed.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;

using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;

using PelriRia.Controls;
using PelriRia.Tools.ExcelInvoke;
using PelriRia.Windows.Forms;

namespace PelriRia.FixBrokenLinksAddin
{
    /// <summary>
    /// Wizard that builds a table of chosen workbooks and their links, then reports, stamps,
    /// repairs or copies them. Every Excel call is bracketed by UsingCulture Start and End, with
    /// End also called on the error path.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Holds every file the run touches, roots and children together. Roots are keyed by the
        /// chosen path and linked files by the link-source string. Loops that should act only on
        /// chosen files must test Root.
        /// </summary>
        Hashtable htExcelFiles = new Hashtable();
        /// <summary>
        /// The chosen action. The four radio handlers set it, page 2's Next switches on it to pick
        /// the next page, and CreateLinkedListFromExcelFilesList reads it to decide whether a
        /// workbook already open in Excel gets skipped.
        /// </summary>
        UserAction enUserAction = UserAction.ActionCreateRepor;
        /// <summary>
        /// Caption of the checked action button. Page 2's ShowFromNext copies it into every page
        /// header, so the later pages show which action is running.
        /// </summary>
        string strUserAction = string.Empty;
        /// <summary>
        /// Stores passwords per workbook path. An entry is dropped when its file leaves the list.
        /// </summary>
        Hashtable htPasswords = new Hashtable();
        /// <summary>
        /// True only for the report action; the other actions may also need a write password.
        /// </summary>
        bool bOpenFileReadOnly = true;
        /// <summary>
        /// Matches the copy button checked at start.
        /// </summary>
        CopyOption1 enCopyOption1 = CopyOption1.CopyParentAndChild;
        ExcelFilesList listRepairFiles = new ExcelFilesList();
        /// <summary>
        /// Each folder tree gets its own shell provider, so the search tree on page 5 and the
        /// destination tree on page 7 are filled and expanded independently of each other.
        /// </summary>
        TreeViewFolderBrowserDataProviderShell32 shell32Provider1 = new TreeViewFolderBrowserDataProviderShell32();
        TreeViewFolderBrowserDataProviderShell32 shell32Provider2 = new TreeViewFolderBrowserDataProviderShell32();
        /// <summary>
        /// Cleared when page 4 is left by Back; the stamping pass itself keeps its results on the
        /// table entries, not here.
        /// </summary>
        Hashtable htPatchedFiles = new Hashtable();
        Hashtable htRepairedFiles = new Hashtable();
        Hashtable htCopyReport = new Hashtable();
        private System.Threading.Mutex mutex;
        /// <summary>
        /// Left at its default, AlwaysOverwriteExistingFiles, the first member. This matches the
        /// overwrite button being checked at start.
        /// </summary>
        CopyOption2 enCopyOption2;
        /// <summary>
        /// Created in FormMain_Load and disposed in FormMain_FormClosed. Every page handler that
        /// writes to it therefore assumes Load has already run and the form has not yet closed.
        /// </summary>
        private Log _log;
        /// <summary>
        /// Read once at load. The trial checks while building the table query
        /// AddinManager.Registered afresh each time instead of using this copy.
        /// </summary>
        private bool IsRegistered;

        /// <summary>
        /// Both folder trees are filled before the form shows. Nodes[0] assumes Populate produced a
        /// root node.
        /// </summary>
        public FormMain()
        {
            // InitializeComponent has to run first, because every line below sets properties on
            // the wizard and tree controls that it creates.
            InitializeComponent();

            Text = Properties.Resources.Title;

            // The wait cursor covers the shell enumeration done by the two Populate calls, which
            // runs before the form is shown, and is set back to the default at the end of the
            // constructor.
            Cursor = Cursors.WaitCursor;

            wizard.CancelText = Properties.Resources.ButtonCancelText;
            wizard.NextText = Properties.Resources.ButtonNextText;
            wizard.FinishText = Properties.Resources.ButtonFinishText;

            // Showing all shell objects puts virtual items such as Computer into the trees. This
            // is why the page 7 handlers check for paths beginning with "::" and AddFolderToList
            // refuses "::{" paths.
            shell32Provider1.ShowAllShellObjects = true;
            shell32Provider2.ShowAllShellObjects = true;

            // The designer leaves DataSource null, so it must be assigned before Populate, which
            // fills the tree from that provider.
            tvFolderBrowser1.DataSource = shell32Provider1;
            tvFolderBrowser1.Populate();
            
            // Expanding the first node shows the top folders at once, so the user does not have to
            // open the root by hand.
            tvFolderBrowser1.Nodes[0].Expand();

            tvFolderBrowser2.DataSource = shell32Provider2;
            tvFolderBrowser2.Populate();

            tvFolderBrowser2.Nodes[0].Expand();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Link-update prompts and alerts are switched off for the whole session, so opening linked
        /// workbooks in the loops never stops on an Excel dialog. FormClosed switches both back to
        /// true.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // The log is opened before anything else in Load, so the Excel setup below and every
            // later handler can write to it.
            _log = new Log();
            IsRegistered = AddinManager.Registered;

            this.Cursor = Cursors.WaitCursor;
            UsingCulture uc = new UsingCulture();
            try
            {
                uc.Start();
                AddinManager.AppExcel.AskToUpdateLinks = false;
                AddinManager.AppExcel.DisplayAlerts = false;
                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                // A failure here is only reported. The wizard still opens, but Excel may then show
                // its link-update prompts and alerts while workbooks are opened in the loops.
                MessageBox.Show(this, ExceptionInfoToString(ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            this.Cursor = Cursors.Default;

            _log.Write("Program started...");
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            UsingCulture uc = new UsingCulture();
            try
            {
                uc.Start();
                // Both are set to true on exit, not to the values found at start.
                AddinManager.AppExcel.AskToUpdateLinks = true;
                AddinManager.AppExcel.DisplayAlerts = true;
                uc.End();

                // AddinManager.Close runs only after both Excel settings are restored. If
                // restoring throws, the catch reports it and Close is not reached on that path.
                AddinManager.Close();
            }
            catch (Exception ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Logging and disposal come last, after the Excel calls, and run whichever path the
            // try took, so the log always records the close.
            _log.Write("Program closed.");
            _log.Dispose();
        }

        private void wizard_Load(object sender, EventArgs e)
        {
            // The alternate button shows the About caption once registered and the Registration
            // caption otherwise. wizard_altTextButton_Click later picks the menu item by comparing
            // against these captions, so they must match exactly.
            wizard.altTextBtn.ActiveText = PelriRia.Controls.AltTextButton.ActiveTextEnum.Main;
            if (AddinManager.Registered)
            {
                wizard.altTextBtn.MainText = aboutToolStripMenuItem.Text;
                registrationToolStripMenuItem.Enabled = false;
            }
            else
            {
                wizard.altTextBtn.MainText = registrationToolStripMenuItem.Text;
                registrationToolStripMenuItem.Enabled = true;
            }

            // The designer already checks this button, so setting Checked again raises no
            // CheckedChanged event. strUserAction and the description are therefore set directly
            // here rather than relying on the handler.
            rdBtnCreateLinksReport.Checked = true;
            strUserAction = rdBtnCreateLinksReport.Text;
            lblDescription.Text = Properties.Resources.DescriptionCreateReport;

            // Also checked by the designer already, so enCopyOption1 keeps its initial
            // CopyParentAndChild value without the handler running.
            rdBtnCopyParentAndChild.Checked = true;
        }

        private void wizardPage1_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
        }

        private void wizardPage1_ShowFromBack(object sender, EventArgs e)
        {
            _log.Write("wizardPage1_ShowFromBack");
            // Coming back to page 1 restores the alternate button and the Next caption, which the
            // finish pages switch to Finish.
            wizard.AltTextButtonVisible = true;
            wizard.NextText = Properties.Resources.ButtonNextText;
        }

        /// <summary>
        /// Returning to page 1, including after any finish, clears every list and the table. It
        /// also sets Modified, so the next run reads the files again.
        /// </summary>
        private void wizardPage1_ShowFromNext(object sender, EventArgs e)
        {
            _log.Write("wizardPage1_ShowFromNext");

            // Back is off on the first page; Next is on because an action is always selected here.
            wizard.BackEnabled = false;
            wizard.NextEnabled = true;
            wizard.NextText = Properties.Resources.ButtonNextText;

            htExcelFiles.Clear();
            ListViewContentClear(lvExcelFiles);
            ListViewContentClear(lvAfterCopyReport);
            ListViewContentClear(lvExcelLinkedFiles);
            ListViewContentClear(lvExcelPRERepairFiles);
            ListViewContentClear(lvSelectedFolders1);
            ListViewContentClear(lvReportAfterPatched);

            wizard.Modified = true;
        }

        private void wizardPage2_ShowFromNext(object sender, EventArgs e)
        {
            _log.Write("wizardPage2_ShowFromNext");

            // All seven headers get the action caption at once, since only page 2's show sets them
            // and the later pages do not set their own titles.
            header1.Title = strUserAction;
            header2.Title = strUserAction;
            header3.Title = strUserAction;
            header4.Title = strUserAction;
            header5.Title = strUserAction;
            header6.Title = strUserAction;
            header7.Title = strUserAction;

            // The button state depends on the file list, which may have changed while the user was
            // away from the page.
            WizardPage2_ButtonSetting();
        }

        private void wizardPage2_ShowFromBack(object sender, EventArgs e)
        {
            _log.Write("wizardPage2_ShowFromBack");

            WizardPage2_ButtonSetting();
        }

        private void wizardPage2_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            _log.Write("wizardPage2_CloseFromBack");
        }

        /// <summary>
        /// Rebuilds the table only when the file list or action changed since the last pass, as
        /// tracked by wizard.Modified. Going Back and then Next again reuses the earlier result. An
        /// empty table keeps the user on this page. Routing: report goes to page 3, stamping to
        /// page 4, repair to page 5, copy to page 7.
        /// </summary>
        private void wizardPage2_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // The log records which action starts the run, which helps match later log lines to a
            // wizard pass.
            _log.Write(string.Format("UserAction: {0}", enUserAction.ToString()));

            switch (enUserAction)
            {
                case UserAction.ActionCreateRepor:
                    if(wizard.Modified)
                    {
                        // CreateLinkedListFromExcelFilesList fills the table with roots and their
                        // links and sets the up-front skip flags. ParseLinkSources then lets every
                        // non-skipped entry parse its own data. Both run in this order for all
                        // four actions.
                        CreateLinkedListFromExcelFilesList();
                        if (htExcelFiles.Count == 0)
                        {
                            // Setting e.Page to the current page keeps the wizard here. Modified
                            // stays true, so the next Next attempt rebuilds the table from
                            // scratch.
                            e.Page = wizardPage2;
                            return;
                        }
                        ParseLinkSources();
                        // Cleared only after both steps ran with a non-empty table, so Back and
                        // Next with no changes in between reuse the same entries and their flags.
                        wizard.Modified = false;
                    }
                    // Report and stamping each end on their next page, so the button already reads
                    // Finish there.
                    wizard.NextText = Properties.Resources.ButtonFinishText;
                    e.Page = wizardPage3;
                    break;
                case UserAction.ActionMarkLinkedFiles:
                    if (wizard.Modified)
                    {
                        CreateLinkedListFromExcelFilesList();
                        if (htExcelFiles.Count == 0)
                        {
                            e.Page = wizardPage2;
                            return;
                        }
                        ParseLinkSources();
                        wizard.Modified = false;
                    }
                    wizard.NextText = Properties.Resources.ButtonFinishText;
                    e.Page = wizardPage4;
                    break;
                case UserAction.ActionRepairLinks:
                    if (wizard.Modified)
                    {
                        CreateLinkedListFromExcelFilesList();
                        if (htExcelFiles.Count == 0)
                        {
                            e.Page = wizardPage2;
                            return;
                        }
                        ParseLinkSources();
                        wizard.Modified = false;
                    }
                    // Repair has further pages after the folder choice, so the Next caption is
                    // left as it is.
                    e.Page = wizardPage5;
                    break;
                case UserAction.ActionCopyMoveFiles:
                    if (wizard.Modified)
                    {
                        CreateLinkedListFromExcelFilesList();
                        if (htExcelFiles.Count == 0)
                        {
                            e.Page = wizardPage2;
                            return;
                        }
                        ParseLinkSources();
                        wizard.Modified = false;
                    }
                    // Copy goes to the destination page; the copy itself only runs when page 8 is
                    // shown.
                    e.Page = wizardPage7;
                    break;
            }
        }

        private void wizardPage3_ShowFromNext(object sender, EventArgs e)
        {
            wizard.NextText = Properties.Resources.ButtonFinishText;

            try
            {
                // The broken-only check box keeps its state between visits, so returning to page 3
                // shows the list with the same filter as before.
                ShowReport(htExcelFiles, lvExcelLinkedFiles, checkBoxShowOnlyBroken.Checked);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void wizardPage3_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // The list is emptied on Back because ShowFromNext refills it from the table on the
            // next visit.
            ListViewContentClear(lvExcelLinkedFiles);
            wizard.NextText = Properties.Resources.ButtonNextText;
        }

        /// <summary>
        /// Finish here returns to page 1 rather than closing the form.
        /// </summary>
        private void wizardPage3_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage1;
        }

        private void wizardPage4_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // Back from the stamping result goes straight to page 2. Stamps and records already
            // saved into the files stay there.
            ListViewContentClear(lvReportAfterPatched);
            htPatchedFiles.Clear();
            e.Page = wizardPage2;
        }

        /// <summary>
        /// Stamping pass over every table entry, roots and linked files alike. Missing files are
        /// marked broken and skipped. With the clear option, each existing file loses all its
        /// custom properties instead. Otherwise each file gets a BLFID, unless it has one already, and
        /// each parent gets a BLFSRCID record for every existing linked file with an ID.
        /// </summary>
        private void wizardPage4_ShowFromNext(object sender, EventArgs e)
        {
            // The progress window takes one step per table entry, roots and linked files together:
            // 5 entries gives maximum 5 and steps 1 to 5.
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count;
            fp.Step = 1;

            // The window is centred on this form's client area. A client 600 wide and a window 300
            // wide give left 150, which is turned into screen coordinates after Show.
            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            // Both windows are repainted now, since the loop below runs on the UI thread and does
            // not give the form a chance to paint until it ends.
            fp.Update();
            this.Update();

            IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
            while(enumerator.MoveNext())
            {
                fp.Increment(1);
                
                CLinkSource source = (CLinkSource)enumerator.Value;

                // Entries skipped while the table was built, such as workbooks open in Excel,
                // unsupported files or failed opens, are left untouched by this pass.
                if (source.Skipped)
                    continue;

                // A missing file is marked skipped here so the stamping report shows it with the
                // broken reason instead of a stamp result.
                if(!source.Exist)
                {
                    source.Skipped = true;
                    source.SkippedReason = Properties.Resources.Broken;
                    continue;
                }

                if(checkBoxClearPatch.Checked)
                {
                    // Clearing opens each existing file writable, removes its custom properties
                    // and saves. A failure shows the message and the loop moves on to the next
                    // entry.
                    Excel.Workbook workbook = null;
                    try
                    {
                        workbook = source.Open(false);
                        ClearWorkbookCustomProperties(workbook);

                        CloseWorkbook(ref workbook, true);
                    }
                    catch (Exception ex)
                    {
                        // On failure the workbook is closed without saving, so the deletions made
                        // in memory before the error are not written by this close.
                        CloseWorkbook(ref workbook, false);
                        MessageBox.Show(ExceptionInfoToString(ex));
                    }

                    // With clearing on, the entry gets no new stamp in this run.
                    continue;
                }

                try
                {
                    // Open(false) asks for a writable workbook, because the stamp and the link
                    // records are saved into it.
                    Excel.Workbook linkSourceWorkbook = source.Open(false);

                    string id = string.Empty;
                    // An entry can be reached first as a child of another root, since table order
                    // is arbitrary. The cached ID avoids reading the file twice.
                    if (source.Patched)
                    {
                        id = source.LinkID;
                    }
                    else
                    {
                        id = GetLinkIDWorkbook(linkSourceWorkbook);
                    }

                    // When SetLinkIDWorkbook also returns empty, the entry stays unstamped, but
                    // its links below are still processed and recorded.
                    if (id.Length == 0)
                    {
                        id = SetLinkIDWorkbook(linkSourceWorkbook);
                        if (id.Length != 0)
                        {
                            source.Patched = true;
                            source.LinkID = id;
                        }
                    }
                    else
                    {
                        source.Patched = true;
                        source.LinkID = id;
                    }

                    // Each linked Excel file gets its own ID first and the parent then records it.
                    // A link whose file cannot be opened or stamped is marked skipped and gets no
                    // record.
                    foreach (CLinkSource es in source.ExcelSources)
                    {
                        if (es.Skipped)
                            continue;

                        if (!es.Exist)
                        {
                            es.Skipped = true;
                            es.SkippedReason = Properties.Resources.Broken;
                            continue;
                        }

                        // A child already stamped earlier in the pass, as a root or through
                        // another parent, reuses its cached LinkID without being opened again.
                        if (!es.Patched)
                        {
                            try
                            {
                                Excel.Workbook workbook = es.Open(false);
                                id = GetLinkIDWorkbook(workbook);
                                if (id.Length == 0)
                                {
                                    id = SetLinkIDWorkbook(workbook);
                                    es.Patched = true;
                                    es.LinkID = id;
                                }
                                else
                                {
                                    es.Patched = true;
                                    es.LinkID = id;
                                }
                                // Saving on close here applies to the linked file;
                                // SetLinkIDWorkbook has already saved the new ID.
                                CloseWorkbook(ref workbook, true);
                            }
                            catch (Exception Ex)
                            {
                                // Errors mark only this link. The parent and its other links carry
                                // on, and the parent's own try is not left.
                                es.Skipped = true;
                                es.SkippedReason = Ex.Message;
                            }
                        }

                        // Only a stamped and reachable link is recorded, under the link string
                        // Excel reports for it in the parent.
                        if (es.Patched && !es.Skipped)
                        {
                            AddLinkIdToWorkbook(linkSourceWorkbook, es.LinkSource, es.LinkID);
                        }
                    }

                    // OLE links go through the same steps as Excel links: skip, mark broken, stamp
                    // if not yet stamped, then record in the parent.
                    foreach (CLinkSource ep in source.OLESources)
                    {
                        if (ep.Skipped)
                            continue;

                        if (!ep.Exist)
                        {
                            ep.Skipped = true;
                            ep.SkippedReason = Properties.Resources.Broken;
                            continue;
                        }

                        if (!ep.Patched)
                        {
                            try
                            {
                                Excel.Workbook workbook = ep.Open(false);
                                id = GetLinkIDWorkbook(workbook);
                                if (id.Length == 0)
                                {
                                    id = SetLinkIDWorkbook(workbook);
                                    ep.Patched = true;
                                    ep.LinkID = id;
                                }
                                else
                                {
                                    ep.Patched = true;
                                    ep.LinkID = id;
                                }
                                CloseWorkbook(ref workbook, true);
                            }
                            catch (Exception Ex)
                            {
                                ep.Skipped = true;
                                ep.SkippedReason = Ex.Message;
                            }
                        }

                        if (ep.Patched && !ep.Skipped)
                        {
                            AddLinkIdToWorkbook(linkSourceWorkbook, ep.LinkSource, ep.LinkID);
                        }
                    }

                    // Closed without saving because SetLinkIDWorkbook and AddLinkIdToWorkbook each
                    // save the parent as they write.
                    CloseWorkbook(ref linkSourceWorkbook, false);
                }
                catch (Exception Ex)
                {
                    // A failure on the parent marks it skipped with the message. Records already
                    // saved into it before the error remain in the file.
                    source.Skipped = true;
                    source.SkippedReason = Ex.Message;
                }
            }

            fp.Close();

            ShowReportPatched(htExcelFiles, lvReportAfterPatched);
            // Counts every table entry, including skipped and linked files, not only those
            // stamped.
            lblPatchedFilesCount.Text = Convert.ToString(htExcelFiles.Count);

            // The files have been written, so Back is turned off; Next returns to page 1.
            wizard.BackEnabled = false;
        }

        private void wizardPage4_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // Finish from the stamping result returns to page 1, whose ShowFromNext clears the
            // table and all lists.
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage1;
        }

        /// <summary>
        /// Next needs at least one search folder.
        /// </summary>
        private void wizardPage5_ShowFromNext(object sender, EventArgs e)
        {
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            // Adding a folder needs a node selected in the tree.
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
        }

        private void wizardPage5_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // The repair action's previous page is always page 2, so Back jumps there directly.
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage2;
        }

        /// <summary>
        /// Search pass for broken links. It only records where each broken link could point and
        /// changes no workbook. Progress maximum is the entry count plus one for the increment
        /// before the loop: 3 entries gives 4.
        /// </summary>
        private void wizardPage5_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count + 1;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            fp.Increment(1);

            // htFolders maps each folder path to itself and works as a set, so a folder listed
            // twice, or equal to a root's own folder, is searched only once.
            Hashtable htFolders = new Hashtable();

            // Item Text holds the resolved folder path written by AddFolderToList, which may
            // differ from the item key when a shortcut was followed.
            foreach (ListViewItem item in lvSelectedFolders1.Items)
            {
                if (!htFolders.ContainsKey(item.Text))
                {
                    htFolders.Add(item.Text, item.Text);
                }
            }

            try
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // One step per table entry, after the initial step taken before the loop.
                    fp.Increment(1);

                    CLinkSource source = (CLinkSource)enumerator.Value;
                    // Only chosen workbooks have links to repair here; linked-file entries are
                    // reached through their roots' lists.
                    if (source.Skipped || !source.Root)
                        continue;

                    // Each root's own folder joins the search set, so a linked file
                    // sitting next to its parent is found without the user listing
                    // that folder.
                    string path = source.Pathname;
                    if (!htFolders.ContainsKey(path))
                    {
                        htFolders.Add(path, path);
                    }

                    foreach (CLinkSource es in source.ExcelSources)
                    {
                        // Existing links need nothing. Links repaired by hand on the
                        // next page keep the user's choice if this pass runs again.
                        if (es.Skipped || es.Exist || es.Repaired)
                            continue;

                        bool bExist = false;
                        string strNewFullFilenameFromParent = string.Empty;
                        // The entry's path is taken only when the table maps the link
                        // string to a different entry and that entry exists. Otherwise
                        // the folders are searched.
                        if (htExcelFiles.ContainsKey(es.LinkSource))
                        {
                            CLinkSource parent = (CLinkSource)htExcelFiles[es.LinkSource];
                            if (parent != es)
                            {
                                strNewFullFilenameFromParent = parent.LinkSource;
                                bExist = parent.Exist;
                            }
                        }

                        if (!bExist)
                        {
                            // The ID the root recorded for this link lets
                            // FindLinkSource match a renamed file by its stamp before
                            // falling back to the file name.
                            es.LinkID = GetLinkIDFromParentSourcesList(source, es);
                            strNewFullFilenameFromParent = FindLinkSource(es, htFolders);
                        }

                        // An empty result means not found, and the link stays broken
                        // and unrepaired.
                        if (strNewFullFilenameFromParent.Length != 0)
                        {
                            es.Repaired = true;
                            es.NewFullFilename = strNewFullFilenameFromParent;
                        }
                    }

                    // OLE links go through the same lookup and folder search as the Excel links
                    // above.
                    foreach (CLinkSource es in source.OLESources)
                    {
                        if (es.Skipped || es.Exist || es.Repaired)
                            continue;

                        bool bExist = false;
                        string strNewFullFilenameFromParent = string.Empty;
                        if (htExcelFiles.ContainsKey(es.LinkSource))
                        {
                            CLinkSource parent = (CLinkSource)htExcelFiles[es.LinkSource];
                            if (parent != es)
                            {
                                strNewFullFilenameFromParent = parent.LinkSource;
                                bExist = parent.Exist;
                            }
                        }

                        if (!bExist)
                        {
                            es.LinkID = GetLinkIDFromParentSourcesList(source, es);
                            strNewFullFilenameFromParent = FindLinkSource(es, htFolders);
                        }

                        if (strNewFullFilenameFromParent.Length != 0)
                        {
                            es.Repaired = true;
                            es.NewFullFilename = strNewFullFilenameFromParent;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // An error ends the whole pass. Links found before it keep their Repaired mark and
                // new path for page 6.
                MessageBox.Show(this, Ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            fp.Close();
        }

        private void wizardPage6_ShowFromNext(object sender, EventArgs e)
        {
            // Back is off because the search results just shown are what the user now adjusts by
            // hand.
            wizard.BackEnabled = false;
            try
            {
                // Lists the broken and already repaired links so the user can still pick targets
                // by hand through the context menu before applying.
                ShowReportRepaired(htExcelFiles, lvExcelPRERepairFiles);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Apply step: for every root, rewrites each link marked Repaired. Only roots are opened
        /// and changed.
        /// </summary>
        private void wizardPage6_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            // Maximum is the entry count plus one for the step taken before the loop: 4 entries
            // gives 5.
            fp.Maximum = htExcelFiles.Count + 1;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();
            fp.Increment(1);

            try
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    fp.Increment(1);

                    CLinkSource s = (CLinkSource)enumerator.Value;
                    // Only roots hold links to rewrite. ChangeLinkSource opens the root again for
                    // each repaired link and closes it afterwards.
                    if (!s.Root)
                        continue;

                    foreach (CLinkSource es in s.ExcelSources)
                    {
                        if (!es.Repaired)
                            continue;

                        // A failing link reports its own error inside ChangeLinkSource and returns
                        // false, so the loop goes on with the next link.
                        ChangeLinkSource(s, es);
                    }

                    foreach (CLinkSource es in s.OLESources)
                    {
                        if (!es.Repaired)
                            continue;

                        ChangeLinkSource(s, es);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, Ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            fp.Close();

            try
            {
                // The result page lists all links, unfiltered, as they stand after the rewrite.
                ShowReport(htExcelFiles, lvExcelRepairFiles, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            wizard.NextText = Properties.Resources.ButtonFinishText;
        }

        private void wizardPage6_1_ShowFromNext(object sender, EventArgs e)
        {
            // Back is off on the repair result; the changes have already been saved.
            wizard.BackEnabled = false;
        }

        private void wizardPage6_1_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
        }

        private void wizardPage6_1_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // Finish on the repair result returns to page 1 for a new run.
            wizard.BackEnabled = false;
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage1;
        }

        private void wizardPage6_1_ShowFromBack(object sender, EventArgs e)
        {
        }

        private void wizardPage7_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // Back from the destination page returns to page 2 and restores the Next caption.
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage2;
        }

        /// <summary>
        /// Next is allowed only for a real file-system folder. Shell namespace items such as
        /// Computer have paths starting with "::".
        /// </summary>
        private void wizardPage7_ShowFromNext(object sender, EventArgs e)
        {
            // Without a TreeNodePath selected, there is no folder to copy into and Next stays off.
            TreeNodePath node = tvFolderBrowser2.SelectedNode as TreeNodePath;
            if (node != null)
            {
                if (node.Path.StartsWith("::"))
                {
                    wizard.NextEnabled = false;
                    return;
                }
                else
                {
                    wizard.NextEnabled = true;
                    return;
                }
            }
            wizard.NextEnabled = false;
        }

        private void tvFolderBrowser2_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A click on a real folder turns Next on. A click on a virtual shell item leaves the
            // decision to the node that is currently selected.
            TreeNodePath node = e.Node as TreeNodePath;
            if (node != null)
            {
                if (node.Path.StartsWith("::"))
                {
                    // The selected node is checked separately from the clicked one: a null or
                    // virtual selection turns Next off, and a real folder selection leaves Next as
                    // it was.
                    TreeNodePath sel = tvFolderBrowser2.SelectedNode as TreeNodePath;
                    if (sel == null)
                    {
                        wizard.NextEnabled = false;
                        return;
                    }
                    else if (sel.Path.StartsWith("::"))
                    {
                        wizard.NextEnabled = false;
                        return;
                    }
                    return;
                }
                else
                {
                    wizard.NextEnabled = true;
                    return;
                }
            }
            wizard.NextEnabled = false;
        }

        /// <summary>
        /// Without a usable destination folder, the wizard stays on page 7.
        /// </summary>
        private void wizardPage7_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            TreeNodePath node = tvFolderBrowser2.SelectedNode as TreeNodePath;
            if (node == null)
            {
                e.Page = wizardPage7;
                return;
            }
            else
            {
                if (node.Path.StartsWith("::"))
                {
                    e.Page = wizardPage7;
                    return;
                }
            }
            // The copy runs when page 8 is shown, so from here Back is disabled and the button
            // reads Finish.
            wizard.BackEnabled = false;
            wizard.NextText = Properties.Resources.ButtonFinishText;
        }

        /// <summary>
        /// Copy or move step. A shortcut in the tree is resolved to its target folder. The
        /// destination gets a trailing separator because CopyLinkSource appends the bare file name:
        /// D:\Out becomes D:\Out\, and an http: address gets "/".
        /// </summary>
        private void wizardPage8_ShowFromNext(object sender, EventArgs e)
        {
            // A virtual selection sends the wizard back to page 7 instead of copying anything.
            TreeNodePath node = tvFolderBrowser2.SelectedNode as TreeNodePath;
            if (node != null)
            {
                if (node.Path.StartsWith("::"))
                {
                    wizard.NextTo(wizardPage7);
                    return;
                }
            }

            // The form is repainted before the long copy starts on the UI thread.
            this.Update();
            wizard.BackEnabled = false;

            // The node's Tag holds the shell FolderItem; for a shortcut, the path is taken from
            // the link target instead of the shortcut itself.
            Shell32.FolderItem item = tvFolderBrowser2.SelectedNode.Tag as Shell32.FolderItem;
            string pathname = string.Empty;
            // With no FolderItem or no resolvable link target, pathname stays empty, and the code
            // below turns it into a lone backslash.
            if (item != null)
            {
                if (item.IsLink)
                {
                    Shell32.IShellLinkDual2 dual = item.GetLink as Shell32.IShellLinkDual2;
                    if (dual != null)
                    {
                        Shell32.FolderItem link = dual.Target;
                        pathname = link.Path;
                    }
                }
                else
                {
                    pathname = item.Path;
                }
            }

            string strDestinationFolder = pathname;

            // Only paths starting with "http:" are treated as web folders and get "/"; every other
            // path gets a backslash.
            if (strDestinationFolder.StartsWith("http:"))
            {     
                if (!strDestinationFolder.EndsWith("/"))
                {
                    strDestinationFolder += "/";
                }
            }
            else
            {
                if (!strDestinationFolder.EndsWith("\\"))
                {
                    strDestinationFolder += "\\";
                }
            }

            // enCopyOption1 follows the three copy radio buttons; all three routines use the same
            // destination and the same name-clash option.
            switch (enCopyOption1)
            {
                case CopyOption1.CopyParentAndChild:
                    CopyParentAndChild(strDestinationFolder, checkBoxDeleteSourceAfterCopy.Checked);
                    break;
                case CopyOption1.CopyOnlyChild:
                    CopyOnlyChild(strDestinationFolder, checkBoxDeleteSourceAfterCopy.Checked);
                    break;
                case CopyOption1.CopyOnlyParent:
                    CopyOnlyParent(strDestinationFolder, checkBoxDeleteSourceAfterCopy.Checked);
                    break;
            }

            // Originals are deleted only after every copy and link change is done, and only for
            // entries actually copied, so a failed copy never loses its source.
            if (checkBoxDeleteSourceAfterCopy.Checked)
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    CLinkSource source = (CLinkSource)enumerator.Value;
                    if (source.Copied)
                    {
                        FileDelete(source.OldFullFilename);
                    }
                }
            }

            // The report shows copied roots under their new paths, since ShowReport titles a group
            // with NewFullFilename when Copied is set.
            ShowReport(htExcelFiles, lvAfterCopyReport, false);
        }

        private void wizardPage8_CloseFromNext(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            // Finish after copying returns to page 1, which clears the table and lists.
            wizard.NextText = Properties.Resources.ButtonNextText;
            e.Page = wizardPage1;
        }

        private void wizardPage8_CloseFromBack(object sender, PelriRia.Controls.Wizard.PageEventArgs e)
        {
            wizard.NextText = Properties.Resources.ButtonNextText;
        }

        /// <summary>
        /// Copies the chosen workbooks only; their links still point at the original linked files.
        /// Deleting originals is left to the caller.
        /// </summary>
        private void CopyOnlyParent(string DestFolder, bool DeleteAfterCopy)
        {
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count + 1;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();
            fp.Increment(1);

            try
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    fp.Increment(1);

                    CLinkSource s = (CLinkSource)enumerator.Value;
                    // Only existing, non-skipped chosen workbooks are copied. The result is
                    // recorded on the entry through Copied, which the caller's delete step reads.
                    if (s.Exist && s.Root && !s.Skipped)
                    {
                        bool bResult = CopyLinkSource(s, DestFolder);
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception ends the pass. Entries copied before it keep Copied set, so the
                // caller still deletes their originals when asked.
                MessageBox.Show(exc.Message);
            }
            fp.Close();
        }

        /// <summary>
        /// Copies the linked files of each chosen workbook and repoints that workbook to the
        /// copies. The chosen workbooks stay where they are.
        /// </summary>
        private void CopyOnlyChild(string DestFolder, bool DeleteAfterCopy)
        {
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count + 1;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();
            fp.Increment(1);

            try
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    fp.Increment(1);

                    CLinkSource s = (CLinkSource)enumerator.Value;
                    if (s.Exist && s.Root && !s.Skipped)
                    {
                        foreach (CLinkSource es in s.ExcelSources)
                        {
                            // Missing or skipped links are neither copied nor repointed.
                            if (!es.Exist || es.Skipped)
                                continue;

                            // ChangeLinkSource reads the NewFullFilename that the copy records, so
                            // it must only follow a successful CopyLinkSource.
                            if (CopyLinkSource(es, DestFolder))
                            {
                                ChangeLinkSource(s, es);
                            }
                        }

                        foreach (CLinkSource es in s.OLESources)
                        {
                            if (!es.Exist || es.Skipped)
                                continue;

                            if (CopyLinkSource(es, DestFolder))
                            {
                                ChangeLinkSource(s, es);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            fp.Close();
        }

        /// <summary>
        /// Linked files are copied only after the chosen workbook itself was copied. Each link is
        /// repointed only when its own copy succeeds.
        /// </summary>
        private void CopyParentAndChild(string DestFolder, bool DeleteAfterCopy)
        {
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count + 1;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();
            fp.Increment(1);

            try
            {
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    fp.Increment(1);

                    CLinkSource s = (CLinkSource)enumerator.Value;
                    if (s.Exist && s.Root && !s.Skipped)
                    {
                        // If the root's copy fails or the user cancels the name prompt, none of
                        // its links are copied.
                        bool bResult = CopyLinkSource(s, DestFolder);
                        if (bResult)
                        {
                            foreach (CLinkSource es in s.ExcelSources)
                            {
                                if (!es.Exist || es.Skipped)
                                    continue;
                                bResult = CopyLinkSource(es, DestFolder);
                                if (bResult)
                                {
                                    // Each link is repointed in the workbook the root entry opens,
                                    // one ChangeLink per copied link.
                                    ChangeLinkSource(s, es);
                                }
                            }

                            foreach (CLinkSource es in s.OLESources)
                            {
                                if (!es.Exist || es.Skipped)
                                    continue;
                                bResult = CopyLinkSource(es, DestFolder);
                                if (bResult)
                                {
                                    ChangeLinkSource(s, es);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            fp.Close();
        }

        /// <summary>
        /// Copies one file to the folder under its own file name and records the new path. An entry
        /// already copied, such as a file linked from several roots, is not copied again. It still
        /// returns true, so each parent gets repointed. On a name clash, overwrite keeps the name
        /// and auto-rename picks a free numbered name. Prompt lets the user choose; a cancel
        /// returns false, with nothing copied and no link changed.
        /// </summary>
        private bool CopyLinkSource(CLinkSource source, string folder)
        {
            bool retval = false;
            // folder already ends with a separator, so D:\Out\ and Book.xlsx give
            // D:\Out\Book.xlsx.
            string strNewFilename = folder + source.Filename;
            if(source.Copied)
            {
                retval = true;
            }
            else
            {
                if(IsFileExists(strNewFilename))
                {
                    switch (enCopyOption2)
                    {
                        case CopyOption2.AlwaysOverwriteExistingFiles:
                            // Overwrite keeps the name and lets FileCopy replace the existing
                            // file.
                            break;
                        case CopyOption2.AutomaticRenameExistingFiles:
                            strNewFilename = GenerateNewFilename(strNewFilename);
                            break;
                        case CopyOption2.PromptUser:
                            if (dlgSelectNewFilename.ShowDialog() == DialogResult.OK)
                            {
                                strNewFilename = dlgSelectNewFilename.FileName;
                            }
                            else
                            {
                                return false;
                            }
                            break;
                    }
                }

                retval = FileCopy(source, strNewFilename);
                if (retval && !source.Copied)
                {
                    source.Copied = true;
                    // NewFullFilename is what ChangeLinkSource writes into the parent, what the
                    // report shows and, through OldFullFilename, what decides the file deleted
                    // later.
                    source.NewFullFilename = strNewFilename;
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns the first free name, appending 1, 2, … before the extension. If D:\Out\Book.xlsx
        /// and D:\Out\Book1.xlsx exist, the result is D:\Out\Book2.xlsx. An unused name is returned
        /// unchanged. The URL form splits at the last '/' and the last '.', so it needs an
        /// extension in the last segment.
        /// </summary>
        private string GenerateNewFilename(string filename)
        {
            string strRetval = filename;
            string folder = string.Empty;
            string file = string.Empty;
            string ext = string.Empty;

            // new Uri needs an absolute path or URL; a relative name throws out of this method.
            Uri uri = new Uri(filename);
            if (uri.IsFile)
            {
                // Path.GetDirectoryName drops the trailing separator, so it is put back before the
                // numbered names are built.
                folder = Path.GetDirectoryName(filename);
                if (!folder.EndsWith("\\"))
                    folder += "\\";
                file = Path.GetFileNameWithoutExtension(filename);
                ext = Path.GetExtension(filename);
            }
            else
            {
                int iPos1, iPos2;
                iPos1 = filename.LastIndexOf("/");
                folder = filename.Substring(0, iPos1 + 1);
                iPos2 = filename.LastIndexOf(".");
                file = filename.Substring(iPos1 + 1, iPos2 - iPos1 - 1);
                ext = filename.Substring(iPos2);
            }

            // The first pass tests the name unchanged. Each later pass tests the next number, so
            // the loop stops at the first name that does not exist.
            for(long i=1;i<long.MaxValue;i++)
            {
                if(!IsFileExists(strRetval))
                {
                    break;
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}{1}{2}{3}", folder, file, i.ToString(), ext);
                strRetval = sb.ToString();
            }
            return strRetval;
        }

        /// <summary>
        /// Local paths use File.Exists. Any other URI counts as existing when a GET with the user's
        /// default credentials opens, and any exception counts as missing. The argument must be an
        /// absolute path or URL, since new Uri throws on a relative one.
        /// </summary>
        private bool IsFileExists(string filename)
        {
            bool retval = false;
            Uri uri = new Uri(filename);
            if (uri.IsFile)
            {
                retval = File.Exists(filename);
            }
            else
            {
                // OpenRead sends a GET and hands back the response stream. Closing it at once
                // means only reachability is tested and no content is read.
                WebClient objClient = new WebClient();
                objClient.UseDefaultCredentials = true;
                try
                {
                    Stream objResponse = objClient.OpenRead(uri);
                    objResponse.Close();
                    retval = true;
                }
                catch (Exception Ex)
                {
                    string exMsg = Ex.Message;
                    retval = false;
                }
            }
            return retval;
        }

        /// <summary>
        /// Handles four cases. Local to local uses File.Copy with overwrite, and local to web
        /// uploads. A web source is first downloaded to a temporary file, then copied or uploaded.
        /// Errors are shown and give false.
        /// </summary>
        private bool FileCopy(CLinkSource linkSource, string fileDestination)
        {
            // Both ends go through Uri, so local paths and web addresses are told apart by IsFile
            // and the four copy cases below are chosen from that.
            Uri uriSource = new Uri(linkSource.FullFilename);
            Uri uriDestination = new Uri(fileDestination);

            if (uriSource.IsFile && uriDestination.IsFile)
            {
                try
                {
                    // Overwrite is passed as true. A clash was already settled by the caller's
                    // option, so any file still at the target is meant to be replaced.
                    File.Copy(linkSource.FullFilename, fileDestination, true);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                return true;
            }
            else
            {
                try
                {
                    WebClient client = new WebClient();
                    client.UseDefaultCredentials = true;
                    // UploadFile sends the local file to the destination address with the user's
                    // default credentials.
                    if (uriSource.IsFile)
                    {
                        client.UploadFile(uriDestination, linkSource.FullFilename);
                    }
                    else
                    {
                        // Temporary files live in a fixed subfolder of the Internet cache folder.
                        // Each is named by a new GUID in "N" form (32 hex digits, no hyphens) plus
                        // ".tmp". The finally below deletes it whether the transfer worked or not.
                        String tempFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache);
                        if (!tempFolder.EndsWith("\\"))
                            tempFolder += "\\PelriRia\\";
                        else
                            tempFolder += "PelriRia\\";

                        if (!Directory.Exists(tempFolder))
                        {
                            Directory.CreateDirectory(tempFolder);
                        }

                        string tempFilename = tempFolder + System.Guid.NewGuid().ToString("N") + ".tmp";

                        bool bOk = false;
                        try
                        {
                            // The web source is always downloaded to disk first, so both a
                            // web-to-local and a web-to-web copy use the same two steps.
                            client.DownloadFile(uriSource, tempFilename);
                            if (uriDestination.IsFile)
                            {
                                File.Copy(tempFilename, fileDestination, true);
                            }
                            else
                            {
                                client.UploadFile(uriDestination, tempFilename);
                            }
                            bOk = true;
                        }
                        catch (Exception Ex)
                        {
                            MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bOk = false;
                        }
                        finally
                        {
                            if (File.Exists(tempFilename))
                            {
                                File.Delete(tempFilename);
                            }
                        }
                        // The result reflects the transfer; the temporary file is gone either way.
                        return bOk;
                    }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only local files are deleted. Other URIs are left alone and still report true.
        /// </summary>
        private bool FileDelete(string Filename)
        {
            bool retval = true;
            try
            {
                // new Uri can throw on a relative or malformed name; that lands in the catch and
                // is reported like a failed delete.
                Uri uri = new Uri(Filename);
                if (uri.IsFile)
                {
                    File.Delete(Filename);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                retval = false;
            }
            return retval;
        }

        private void checkBoxShowOnlyBroken_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The list is rebuilt straight from the table with the new filter, without reading
                // any file again.
                ShowReport(htExcelFiles, lvExcelLinkedFiles, checkBoxShowOnlyBroken.Checked);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only roots become groups. Each non-skipped root gets its own group, keyed by link source
        /// and titled with its new path when copied. Skipped roots share one "Skipped" group
        /// inserted first. Image 0 is a file, 1 a working link and 2 a broken link. With broken
        /// set, existing links are hidden and no "no links" row is added.
        /// </summary>
        private void ShowReport(Hashtable ht, ListView lv, bool broken)
        {
            ListViewContentClear(lv);

            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = ht.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Progress advances for every entry, although only roots add rows.
                fp.Increment(1);

                CLinkSource source = (CLinkSource)enumerator.Value;
                ListViewGroup group = null;

                if(!source.Root)
                    continue;

                if (source.Skipped)
                {
                    foreach (ListViewGroup g in lv.Groups)
                    {
                        if (g.Name == Properties.Resources.Skipped)
                        {
                            group = g;
                            break;
                        }
                    }

                    if (group == null)
                    {
                        group = new ListViewGroup(Properties.Resources.Skipped, Properties.Resources.Skipped);
                        lv.Groups.Insert(0, group);
                        group.Tag = Properties.Resources.Skipped;
                    }

                    // A skipped root's row is keyed by its link source, shows the file image, and
                    // carries the skip reason in the last column.
                    ListViewItem lvItem = lv.Items.Add(source.LinkSource, source.Filename, 0);
                    lvItem.Group = group;
                    lvItem.ToolTipText = source.FullFilename;
                    lvItem.Tag = source;
                    lvItem.SubItems.Add(source.Pathname);
                    lvItem.SubItems.Add(source.LinkType);
                    lvItem.SubItems.Add(source.Status);
                    lvItem.SubItems.Add(source.SkippedReason);

                    continue;
                }

                string fullfilename = source.FullFilename;
                if (source.Copied)
                {
                    fullfilename = source.NewFullFilename;
                }

                group = lv.Groups.Add(source.LinkSource, fullfilename);
                group.Tag = source;

                // Each link of a root joins that root's group, in the order its Excel links and
                // then its OLE links were read.
                foreach (CLinkSource es in source.ExcelSources)
                {
                    if (broken && es.Exist)
                        continue;

                    int ImageIndex = ((es.Exist) ? 1 : 2);
                    ListViewItem lvItem = lv.Items.Add(es.LinkSource, es.Filename, ImageIndex);
                    lvItem.Group = group;
                    lvItem.ToolTipText = es.FullFilename;
                    lvItem.Tag = es;

                    lvItem.SubItems.Add(es.Pathname);
                    lvItem.SubItems.Add(es.LinkType);
                    lvItem.SubItems.Add(es.Status);
                    lvItem.SubItems.Add(es.SkippedReason);
                }

                foreach (CLinkSource es in source.OLESources)
                {
                    if (broken && es.Exist)
                        continue;

                    int ImageIndex = ((es.Exist) ? 1 : 2);
                    ListViewItem lvItem = lv.Items.Add(es.LinkSource, es.Filename, ImageIndex);
                    lvItem.Group = group;
                    lvItem.ToolTipText = es.FullFilename;
                    lvItem.Tag = es;

                    lvItem.SubItems.Add(es.Pathname);
                    lvItem.SubItems.Add(es.LinkType);
                    lvItem.SubItems.Add(es.Status);
                    lvItem.SubItems.Add(es.SkippedReason);
                }

                // The no-links row marks a root that truly has no links. With the broken-only
                // filter, a root whose links all work simply shows an empty group.
                if (source.ExcelSources.Count == 0 && source.OLESources.Count == 0 && !broken)
                {
                    ListViewItem lvItem = lv.Items.Add(Properties.Resources.NoLinks, Properties.Resources.NoLinks, 0);
                    lvItem.Group = group;
                }
            }
            fp.Close();
        }

        /// <summary>
        /// Lists every table entry, roots and linked files, with a yes or no for stamped. Sub-items
        /// follow the list's column order.
        /// </summary>
        private void ShowReportPatched(Hashtable ht, ListView lv)
        {
            ListViewContentClear(lv);

            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = ht.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                fp.Increment(1);
                CLinkSource source = (CLinkSource)enumerator.Value;
                // Sub-items in order: folder, link type, status, stamped yes or no, then the skip
                // reason.
                ListViewItem item = lv.Items.Add( source.Filename);
                item.SubItems.Add(source.Pathname);
                item.SubItems.Add(source.LinkType);
                item.SubItems.Add(source.Status);
                if (source.Patched)
                {
                    item.SubItems.Add(Properties.Resources.Yes);
                }
                else
                {
                    item.SubItems.Add(Properties.Resources.No);
                }
                item.SubItems.Add(source.SkippedReason);
            }
            fp.Close();
        }

        /// <summary>
        /// Shows broken links and those already repaired, leaving out skipped entries and working
        /// links. Sub-item 3 is the status and 4 the new path; manualRepairToolStripMenuItem_Click
        /// writes to those indexes.
        /// </summary>
        private void ShowReportRepaired(Hashtable ht, ListView lv)
        {
            ListViewContentClear(lv);

            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = ht.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                fp.Increment(1);

                CLinkSource source = (CLinkSource)enumerator.Value;

                // Skipped entries are left out, whatever their state.
                if (source.Skipped)
                    continue;

                if (source.Exist && !source.Repaired)
                    continue;

                ListViewItem item = lv.Items.Add(source.Filename);
                // Tag holds the entry so the manual repair handler can change it through the
                // selected row.
                item.Tag = source;
                item.SubItems.Add(source.Pathname);
                item.SubItems.Add(source.LinkType);
                item.SubItems.Add(source.Status);
                item.SubItems.Add(source.NewFullFilename);
            }

            fp.Close();
        }

        /// <summary>
        /// Repoints the parent's link to source.NewFullFilename and records the new path under the
        /// child's ID. OLE links are rebuilt as server|document!item. Example: server
        /// Excel.Sheet.12, document D:\New\Book.xlsx and item Sheet1 give
        /// "Excel.Sheet.12|D:\New\Book.xlsx!Sheet1". Returns false after showing the error. The
        /// parent is closed on both paths.
        /// </summary>
        private bool ChangeLinkSource(CLinkSource parent, CLinkSource source)
        {
            bool bretval = false;
            UsingCulture uc = new UsingCulture();
            Excel.Workbook workbook = null;

            try
            {
                uc.Start();

                string link = string.Empty;
                if (source.IsOLELink)
                {
                    link = BuildLinkSource(source.Server, source.NewFullFilename, source.Item, true);
                }
                else
                {
                    link = source.NewFullFilename;
                }

                // Open(false) asks for a writable parent, since ChangeLink and the new record are
                // saved into it.
                workbook = parent.Open(false);
                if (workbook != null)
                {
                    // ChangeLink is attempted only while the parent still holds the old link
                    // string, so a second run does not fail on an already changed link. The
                    // in-memory link is updated either way.
                    if (IsWorkbookHasLinkSource(workbook, source.OldLinkSource))
                    {
                        if (source.IsOLELink)
                        {
                            // The link type passed to ChangeLink must match the kind of link being
                            // replaced, so OLE and Excel links take different calls.
                            workbook.ChangeLink(source.OldLinkSource, link, Excel.XlLinkType.xlLinkTypeOLELinks);
                        }
                        else
                        {
                            workbook.ChangeLink(source.OldLinkSource, link, Excel.XlLinkType.xlLinkTypeExcelLinks);
                        }

                        workbook.Save();
                    }
                    source.ChangeLinkSource(link);

                    // Success is set once the link is changed. The ID handling below only changes
                    // the result if it throws, which the catch turns into false.
                    bretval = true;
                    // A child that was never stamped gets its ID here, so the BLFSRCID record can
                    // be written for it.
                    if (source.LinkID.Length == 0)
                    {
                        // The child is opened writable so SetLinkIDWorkbook can save a new ID into
                        // it.
                        Excel.Workbook wb = source.Open(false);
                        if (wb != null)
                        {
                            string strID = GetLinkIDWorkbook(wb);
                            if (strID.Length == 0)
                            {
                                source.LinkID = SetLinkIDWorkbook(wb);
                            }
                            else
                            {
                                source.LinkID = strID;
                            }
                            // Closed without saving, since SetLinkIDWorkbook already saved any new
                            // ID.
                            CloseWorkbook(ref wb, false);
                        }
                    }

                    if (source.LinkID.Length != 0)
                    {
                        // The record uses the new link string, so the parent now maps this child's
                        // ID to its new place, and a later search can find it by ID.
                        AddLinkIdToWorkbook(workbook, link, source.LinkID);
                    }

                    // No save on close: ChangeLink was followed by Save, and AddLinkIdToWorkbook
                    // saves by itself.
                    CloseWorkbook(ref workbook, false);
                }
                uc.End();
            }
            catch (Exception Ex)
            {
                // On error the parent is closed without saving. Changes saved before the error,
                // such as the changed link, remain in the file.
                if (workbook != null)
                {
                    CloseWorkbook(ref workbook, false);
                }
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bretval = false;
            }

            return bretval;
        }

        /// <summary>
        /// Repoints one Excel link in the workbook at WorkbookPathname and records the new target's
        /// ID there. When LinkID is empty, the target is opened with its stored passwords and
        /// stamped first. Errors close the parent unsaved and are shown.
        /// </summary>
        private void ChangeExcelLinkSource(string WorkbookPathname, string OldLinkSource, string NewLinkSource, string LinkID)
        {
            UsingCulture uc = new UsingCulture();
            Excel.Workbook workbook = null;

            try
            {
                uc.Start();

                string passwordToOpen = string.Empty;
                string passwordToWrite = string.Empty;

                // The parent is opened with empty passwords; a protected parent fails to open, the
                // error is shown, and OpenWorkbook returns null so nothing is changed.
                workbook = OpenWorkbook(WorkbookPathname,
                    0, false, Type.Missing, passwordToOpen, passwordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                if (workbook != null)
                {
                    // Only Excel links are handled here; the link type is fixed.
                    workbook.ChangeLink(OldLinkSource, NewLinkSource, Excel.XlLinkType.xlLinkTypeExcelLinks);
                    workbook.Save();

                    // With no known ID, the new target is opened with any passwords stored for it,
                    // given an ID, and closed without saving because SetLinkIDWorkbook saved it.
                    if (LinkID.Length == 0)
                    {
                        if (htPasswords.ContainsKey(NewLinkSource))
                        {
                            WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[NewLinkSource];
                            passwordToOpen = wbPasswords.PasswordToOpen;
                            passwordToWrite = wbPasswords.PasswordToWrite;
                        }
                        Excel.Workbook wb = OpenWorkbook(NewLinkSource, 0, false, Type.Missing, passwordToOpen, passwordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                        LinkID = SetLinkIDWorkbook(wb);
                        wb.Close(false, Type.Missing, Type.Missing);
                    }

                    // The record stores the new link string under the target's ID, as the stamping
                    // pass does.
                    AddLinkIdToWorkbook(workbook, NewLinkSource, LinkID);
                    CloseWorkbook(ref workbook, false);
                }
                uc.End();
            }
            catch (Exception Ex)
            {
                if (workbook != null)
                {
                    CloseWorkbook(ref workbook, false);
                }
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string FindLinkSource(CLinkSource link, Hashtable htFolders)
        {
            string strRetval = string.Empty;
            bool found = false;

            if (link.LinkID.Length != 0)
            {
                foreach (string folder in htFolders.Values)
                {
                    if (folder.ToLower().Contains("http://"))
                        continue;

                    string ffolder = folder;
                    if (!folder.EndsWith("\\"))
                    {
                        ffolder = folder + "\\";
                    }

                    // The pattern *.xls* matches .xls as well as longer extensions such as .xlsx
                    // or .xlsm. Each match is opened to read its ID, so this pass costs one
                    // workbook open per file.
                    string[] files = Directory.GetFiles(ffolder, "*.xls*");
                    foreach (string s in files)
                    {
                        string strID = GetExcelSourceLinkIDFromFile(s);
                        // IDs are compared upper-cased, so case differences between writers do not
                        // matter.
                        if (strID.ToUpper() == link.LinkID.ToUpper())
                        {
                            strRetval = s;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }

            // An ID match wins over a name match, so a renamed file is found even when a file with
            // the old name sits in another folder.
            if (found) return strRetval;

            foreach (string folder in htFolders.Values)
            {
                if (folder.ToLower().Contains("http://"))
                    continue;

                string ffolder = folder;
                if (!folder.EndsWith("\\"))
                {
                    ffolder = folder + "\\";
                }

                // The link's file name is used as the GetFiles pattern. Without wildcards in it,
                // each folder gives at most one hit, and the first folder with a hit ends the
                // search.
                string[] files = Directory.GetFiles(ffolder, link.Filename);
                if (files.Length != 0)
                {
                    strRetval = files[0];
                    found = true;
                    break;
                }
            }
            return strRetval;
        }

        /// <summary>
        /// Same two-pass search as FindLinkSource, but the ID comes in as LinkID and the name as
        /// es.Name.
        /// </summary>
        private string FindExcelSourceLink(ExcelSource es, Hashtable htFolders, string LinkID)
        {
            string strRetval = string.Empty;
            bool found = false;

            if (LinkID.Length != 0)
            {
                foreach (string folder in htFolders.Values)
                {
                    if (folder.ToLower().Contains("http://"))
                        continue;

                    string ffolder = folder;
                    if (!folder.EndsWith("\\"))
                    {
                        ffolder = folder + "\\";
                    }

                    string[] files = Directory.GetFiles(ffolder, "*.xls*");
                    foreach (string s in files)
                    {
                        string strID = GetExcelSourceLinkIDFromFile(s);
                        if (strID.ToUpper() == LinkID.ToUpper())
                        {
                            strRetval = s;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }

            if (found) return strRetval;

            foreach (string folder in htFolders.Values)
            {
                if (folder.ToLower().Contains("http://"))
                    continue;

                string ffolder = folder;
                if (!folder.EndsWith("\\"))
                {
                    ffolder = folder + "\\";
                }

                string[] files = Directory.GetFiles(ffolder, es.Name);
                if (files.Length != 0)
                {
                    strRetval = files[0];
                    found = true;
                    break;
                }
            }
            return strRetval;
        }

        /// <summary>
        /// Reads a candidate file's ID for the search by opening it read-only. The ID comes from
        /// BLFID's LinkSource, matching how SetLinkIDWorkbook stores it. A file without BLFID gives
        /// an empty string. An open failure shows a message and also gives empty, so the search
        /// moves on.
        /// </summary>
        private string GetExcelSourceLinkIDFromFile(string Pathname)
        {
            UsingCulture uc = new UsingCulture();
            string strRetval = string.Empty;
            try
            {
                uc.Start();

                string passwordToOpen = string.Empty;
                string passwordToWrite = string.Empty;

                // Open hands back a workbook the user has open already; only one it opens is closed.
                int openCount = AddinManager.AppExcel.Workbooks.Count;
                // Opened read-only with empty passwords. A file protected to open throws, which
                // shows a message and gives an empty ID, so the search moves on.
                Excel.Workbook wb = AddinManager.AppExcel.Workbooks.Open(Pathname,
                    0, true, Type.Missing, passwordToOpen, passwordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                if (wb != null)
                {
                    PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                    DocumentProperties dpsCustom = iwb.CustomDocumentProperties;
                    DocumentProperty dpID = null;
                    try
                    {
                        // The indexer throws when the name is absent; the catch leaves dpID null
                        // and the result empty.
                        dpID = dpsCustom["BLFID"];
                    }
                    catch (Exception ex)
                    {
                        string exMsg = ex.Message;
                    }

                    if (dpID != null)
                    {
                        strRetval = dpID.LinkSource;
                    }
                }

                if (AddinManager.AppExcel.Workbooks.Count > openCount)
                    CloseWorkbook(ref wb, false);

                uc.End();
            }
            catch (Exception Ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return strRetval;

        }

        /// <summary>
        /// Finds the ID the parent recorded for this child. Scans the "BLFSRCID…" properties and
        /// returns the suffix of the first whose LinkSource equals source.LinkSource, ignoring
        /// case. Returns empty when none matches. The parent is opened read-only.
        /// </summary>
        private string GetLinkIDFromParentSourcesList(CLinkSource parent, CLinkSource source)
        {
            UsingCulture uc = new UsingCulture();
            string linkIDPrefix = "BLFSRCID";
            string retval = string.Empty;
            try
            {
                uc.Start();

                Excel.Workbook wb = parent.Open(true);
                if (wb != null)
                {
                    PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                    PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;

                    int count = dpsCustom.Count;
                    // Custom property collections are 1-based, hence 1 to Count inclusive.
                    for (int i = 1; i <= count; i++)
                    {
                        PelriRia.Tools.ExcelInvoke.DocumentProperty prop = dpsCustom[i];

                        string docProp = prop.Name;
                        if (docProp.StartsWith(linkIDPrefix))
                        {
                            string strLinkSource = prop.LinkSource;
                            if (strLinkSource.ToUpper() == source.LinkSource.ToUpper())
                            {
                                // Property BLFSRCIDX gives X, the text after the eight-character
                                // prefix.
                                retval = docProp.Substring(linkIDPrefix.Length);
                                break;
                            }
                        }
                    }

                    CloseWorkbook(ref wb, false);
                }
                uc.End();
            }
            catch (Exception Ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retval;
        }

        /// <summary>
        /// Password flow: each workbook's passwords are asked at most once and kept in htPasswords.
        /// A wrong open or write password skips the file with an empty result. The write password
        /// is asked only for actions that modify files.
        /// </summary>
        private string GetExcelLinkIDFromParentList(string ParentWorkbook, string LinkSource)
        {
            UsingCulture uc = new UsingCulture();
            string linkIDPrefix = "BLFSRCID";
            string retval = "";

            try
            {
                uc.Start();

                // проверка открытия файла
                {
                    string passwordToOpen = string.Empty;
                    string passwordToWrite = string.Empty;

                    // A path already stored skips both checks and reuses what was stored,
                    // including empty passwords for unprotected files.
                    if (htPasswords.ContainsKey(ParentWorkbook))
                    {
                        WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[ParentWorkbook];
                        passwordToOpen = wbPasswords.PasswordToOpen;
                        passwordToWrite = wbPasswords.PasswordToWrite;
                    }
                    else
                    {
                        // IsWorkbookHasPasswordToOpen treats any failure to open with an empty
                        // password as protection, so the user may be asked for a password the file
                        // does not have.
                        if(IsWorkbookHasPasswordToOpen(ParentWorkbook))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("The file {0} is protected to open.", ParentWorkbook);
                            passwordToOpen = GetPasswordFromUser(sb.ToString());
                            if (!IsPasswordToOpenCorrect(ParentWorkbook, passwordToOpen))
                            {
                                StringBuilder sbe = new StringBuilder();
                                sbe.AppendFormat("The file \"{0}\" can't be open and will be skipped.", ParentWorkbook);
                                MessageBox.Show(this, sbe.ToString(), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                // A wrong password stores nothing, so a later call for the same
                                // file prompts again.
                                return retval;
                            }
                        }

                        if (!bOpenFileReadOnly && IsWorkbookHasPasswordToWrite(ParentWorkbook))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("The file {0} is protected to write.", ParentWorkbook);
                            passwordToWrite = GetPasswordFromUser(sb.ToString());
                            if (!IsPasswordToWriteCorrect(ParentWorkbook, passwordToWrite))
                            {
                                StringBuilder sbe = new StringBuilder();
                                sbe.AppendFormat("The file \"{0}\" can't be open and will be skipped.", ParentWorkbook);
                                MessageBox.Show(this, sbe.ToString(), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return retval;
                            }
                        }

                        if (htPasswords.ContainsKey(ParentWorkbook))
                        {
                            WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[ParentWorkbook];
                            wbPasswords.PasswordToOpen = passwordToOpen;
                            wbPasswords.PasswordToWrite = passwordToWrite;
                        }
                        else
                        {
                            // Passwords are stored even when both are empty, so an unprotected
                            // file is not probed again.
                            WorkbookPasswords wbPasswords = new WorkbookPasswords();
                            wbPasswords.PasswordToOpen = passwordToOpen;
                            wbPasswords.PasswordToWrite = passwordToWrite;
                            htPasswords.Add(ParentWorkbook, wbPasswords);
                        }
                    }
                }

                {
                    // Reads the stored passwords back, whichever branch stored them, and opens the
                    // parent read-only with them.
                    string passwordToOpen = string.Empty;
                    string passwordToWrite = string.Empty;
                    if (htPasswords.ContainsKey(ParentWorkbook))
                    {
                        WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[ParentWorkbook];
                        passwordToOpen = wbPasswords.PasswordToOpen;
                        passwordToWrite = wbPasswords.PasswordToWrite;
                    }

                    // OpenWorkbook returns an already open workbook as-is, in which case the
                    // passwords here are not used.
                    Excel.Workbook wb = OpenWorkbook(ParentWorkbook,
                        0, true, Type.Missing, passwordToOpen, passwordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);

                    if (wb != null)
                    {
                        PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                        PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;

                        int count = dpsCustom.Count;
                        for (int i = 1; i <= count; i++)
                        {
                            PelriRia.Tools.ExcelInvoke.DocumentProperty prop = dpsCustom[i];

                            string docProp = prop.Name;
                            if (docProp.StartsWith(linkIDPrefix))
                            {
                                string strLinkSource = prop.LinkSource;
                                if (strLinkSource.ToUpper() == LinkSource.ToUpper())
                                {
                                    retval = docProp.Substring(linkIDPrefix.Length);
                                    break;
                                }
                            }
                        }

                        CloseWorkbook(ref wb, false);
                    }
                }

                uc.End();
            }
            catch (Exception Ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retval;
        }



        /// <summary>
        /// Changing the action sets Modified because the skip rules in
        /// CreateLinkedListFromExcelFilesList depend on it. CheckedChanged fires both when the
        /// button is set and when it is cleared, and Checked is not tested here.
        /// </summary>
        private void rdBtnCreateLinksReport_CheckedChanged(object sender, EventArgs e)
        {
            if (enUserAction != UserAction.ActionCreateRepor)
            {
                wizard.Modified = true;
            }
            strUserAction = rdBtnCreateLinksReport.Text;
            enUserAction = UserAction.ActionCreateRepor;
            // Only the report action opens files without asking for write passwords.
            bOpenFileReadOnly = true;

            wizard.NextEnabled = true;
            lblDescription.Text = Properties.Resources.DescriptionCreateReport;
        }

        /// <summary>
        /// Stamping writes into files, so this action and the two below may need write passwords.
        /// </summary>
        private void rdBtnMarkLinkFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (enUserAction != UserAction.ActionMarkLinkedFiles)
            {
                wizard.Modified = true;
            }
            strUserAction = rdBtnMarkLinkFiles.Text;
            enUserAction = UserAction.ActionMarkLinkedFiles;
            // Any action that writes turns off read-only, which makes the password flow ask for
            // write passwords too.
            bOpenFileReadOnly = false;
            wizard.NextEnabled = true;
            lblDescription.Text = Properties.Resources.DescriptionPatchFiles;
        }

        private void rdBtnRepairLinks_CheckedChanged(object sender, EventArgs e)
        {
            if (enUserAction != UserAction.ActionRepairLinks)
            {
                wizard.Modified = true;
            }
            strUserAction = rdBtnRepairLinks.Text;
            enUserAction = UserAction.ActionRepairLinks;
            bOpenFileReadOnly = false;
            wizard.NextEnabled = true;
            lblDescription.Text = Properties.Resources.DescriptionRepairFiles;
        }

        private void rdBtnCopyMoveLinkFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (enUserAction != UserAction.ActionCopyMoveFiles)
            {
                wizard.Modified = true;
            }
            strUserAction = rdBtnCopyMoveLinkFiles.Text;
            enUserAction = UserAction.ActionCopyMoveFiles;
            bOpenFileReadOnly = false;
            wizard.NextEnabled = true;
            lblDescription.Text = Properties.Resources.DescriptionCopyFiles;
        }

        /// <summary>
        /// Uses Excel's own open dialog with multi-select. It returns an array of names on OK and
        /// False on cancel, hence the IsArray test. The form is hidden while the dialog is up and
        /// shown again in finally, even if the call throws.
        /// </summary>
        private void btnAddFilesToList_Click(object sender, EventArgs e)
        {
            string strFilter = Properties.Resources.OpenFileDlgFileFilter;
            string title = Properties.Resources.OpenFileDlgTitle;

            UsingCulture uc = new UsingCulture();
            object retval = null;

            uc.Start();
            try
            {
                this.Hide();
                // The fifth argument true turns on multi-select, so a successful pick returns an
                // array even for a single file.
                retval = AddinManager.AppExcel.GetOpenFilename(strFilter, Type.Missing, title, Type.Missing, true);
            }
            catch (Exception ex)
            {
                // Errors from the dialog are dropped; retval stays null and nothing is added.
                string Msg = ex.Message;
            }
            finally
            {
                Show();
            }
            uc.End();

            // The IsArray test also tells a cancelled dialog apart from a pick, since cancel
            // returns a non-array value.
            if (retval != null && retval.GetType().IsArray)
            {
                Array arrayfiles = (Array)retval;
                if (arrayfiles != null)
                {
                    FormProgress fp = new FormProgress();
                    fp.Minimum = 0;
                    fp.Maximum = arrayfiles.Length;
                    fp.Step = 1;

                    int left = (this.ClientSize.Width - fp.Width) / 2;
                    int top = (this.ClientSize.Height - fp.Height) / 2;
                    fp.Show(this);
                    fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
                    fp.Update();
                    this.Update();

                    // Each name goes through the duplicate check in AddFileToListVewExcelFiles.
                    // Modified is set for every name, duplicates included, so the table is rebuilt
                    // on the next Next.
                    foreach (string filename in arrayfiles)
                    {
                        fp.Increment(1);
                        AddFileToListVewExcelFiles(filename);
                        wizard.Modified = true;
                        _log.Write("Add file to list: " + filename);
                    }
                    fp.Close();
                }
            }
            WizardPage2_ButtonSetting();
        }

        /// <summary>
        /// After removal, the item just before the last removed position is selected. Removing the
        /// item at index 3 selects index 2; removing index 0 selects the new first item.
        /// </summary>
        private void btnRemoveFileFromList_Click(object sender, EventArgs e)
        {
            lvExcelFiles.BeginUpdate();
            try
            {
                int iSelIndex = 0;
                foreach (ListViewItem item in lvExcelFiles.SelectedItems)
                {
                    iSelIndex = item.Index;
                    // Tag holds the full path given when the file was added; it is also the key
                    // under which its passwords are stored.
                    string filename = (string)item.Tag;

                    if (htPasswords.ContainsKey(filename))
                    {
                        htPasswords.Remove(filename);
                    }
                    lvExcelFiles.Items.Remove(item);
                    wizard.Modified = true;
                    _log.Write("Remove file from list: " + filename);
                }

                // iSelIndex holds the index of the last removed item; stepping back one picks the
                // item just before it.
                if (iSelIndex > 0)
                {
                    iSelIndex--;
                }

                if (lvExcelFiles.Items.Count != 0)
                {
                    lvExcelFiles.Items[iSelIndex].Selected = true;
                }
            }
            catch (Exception Ex)
            {
                string Msg = Ex.Message;
            }
            lvExcelFiles.EndUpdate();
            WizardPage2_ButtonSetting();
        }

        /// <summary>
        /// Duplicates are rejected ignoring case. Files are grouped under their folder, also
        /// matched ignoring case. When the creation date cannot be read, the row has no date
        /// column.
        /// </summary>
        private void AddFileToListVewExcelFiles(string Filename)
        {
            string s;
            foreach (ListViewItem item in lvExcelFiles.Items)
            {
                s = (string)item.Tag;
                // Compared lower-cased, so D:\A.xls and d:\a.XLS count as the same file and the
                // second is ignored.
                if (s.ToLower() == Filename.ToLower())
                    return;
            }

            // GetDirectoryName and GetFileName split web addresses at the last '\' or '/', local
            // paths through System.IO.Path.
            string filepath = GetDirectoryName(Filename);
            string filename = GetFileName(Filename);

            ListViewGroup lvGroup = null;
            foreach (ListViewGroup g in lvExcelFiles.Groups)
            {
                if (g.Header.ToLower() == filepath.ToLower())
                {
                    lvGroup = g;
                    break;
                }
            }

            // The group header is the folder path; the loop above finds an existing group by
            // comparing that header, ignoring case.
            if (lvGroup == null)
            {
                lvGroup = new ListViewGroup(filepath);
                lvExcelFiles.Groups.Add(lvGroup);
            }

            // The item is created inside its group, then filled with the bare name and the full
            // path as tooltip.
            ListViewItem lvItem = new ListViewItem(lvGroup);
            lvItem.Tag = Filename;
            lvItem.Text = filename;
            lvItem.ToolTipText = Filename;
            lvItem.ImageIndex = 0;

            ListViewItem.ListViewSubItem lvsiPathname = new ListViewItem.ListViewSubItem();
            lvsiPathname.Text = filepath;
            lvItem.SubItems.Add(lvsiPathname);

            try
            {
                // For a missing file GetCreationTime returns a placeholder default time instead of
                // throwing, so only errors such as an unsupported path leave the date column out.
                DateTime dt = File.GetCreationTime(Filename);

                ListViewItem.ListViewSubItem lvsiCreationDate = new ListViewItem.ListViewSubItem();
                // "g" is the short date and short time pattern of the current culture.
                lvsiCreationDate.Text = dt.ToString("g"); 
                lvItem.SubItems.Add(lvsiCreationDate);
            }
            catch (Exception Ex)
            {
                string Msg = Ex.Message;
            }
            lvExcelFiles.Items.Add(lvItem);
        }

        /// <summary>
        /// Proposes "MLBLFReport_" followed by day, month and two-digit year, six digits in all.
        /// FilterIndex is 1-based and must match the dialog's filter order: 1 workbook, 2 text, 3
        /// HTML. Anything else throws. An existing file is deleted before the report is written.
        /// </summary>
        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            StringBuilder sbReportName = new StringBuilder();
            sbReportName.AppendFormat("MLBLFReport_{0}", DateTime.Now.ToString("ddMMyy"));
            dlgSaveReport.FileName = sbReportName.ToString();

            if (dlgSaveReport.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo fi = new FileInfo(dlgSaveReport.FileName);
                if (fi.Exists)
                {
                    fi.Delete();
                }

                switch (dlgSaveReport.FilterIndex)
                {
                    default:
                        throw new NotSupportedException();
                    case 1:
                        // xlWorkbookNormal writes a workbook, xlTextWindows tab-separated text,
                        // and xlHtml a web page.
                        SaveReport(dlgSaveReport.FileName, Excel.XlFileFormat.xlWorkbookNormal);
                        break;
                    case 2:
                        SaveReport(dlgSaveReport.FileName, Excel.XlFileFormat.xlTextWindows);
                        break;
                    case 3:
                        SaveReport(dlgSaveReport.FileName, Excel.XlFileFormat.xlHtml);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the report into a new workbook. Row 1 holds the title, row 2 a link line, row 4
        /// the caption and row 5 the time in "R" (RFC 1123) form. Roots start at row 7. SaveAs runs
        /// before the rows are filled, and CloseWorkbook with save then stores the rows in the
        /// chosen file and format.
        /// </summary>
        private void SaveReport(string Filename, Excel.XlFileFormat fileFormat)
        {
            Cursor c = Cursor.Current;
            // The caller's cursor is saved here and restored at the end.
            Cursor.Current = Cursors.WaitCursor;

            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = htExcelFiles.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            UsingCulture uc = new UsingCulture();
            uc.Start();
            // Screen updating is turned back on after the try and catch, so it is restored on both
            // paths.
            AddinManager.AppExcel.ScreenUpdating = false;
            uc.End();

            Excel.Workbook wb = null;

            try
            {
                // Taken once, so the caption shows the moment the report began, formatted in RFC
                // 1123 form.
                string dateTime = System.DateTime.Now.ToString("R", DateTimeFormatInfo.CurrentInfo);

                uc.Start();

                wb = NewWorkbook();
                // The report is written on the new workbook's active sheet.
                Excel.Worksheet sheet = (Excel.Worksheet)wb.ActiveSheet;

                // Merge(true) merges each row of the range separately; here that is the single row
                // A1:F1.
                sheet.get_Range("A1:F1", "A1:F1").Merge(true);
                sheet.get_Range("A1:F1", "A1:F1").set_Value(Type.Missing, "Fix Broken Links for Excel");
                // Setting ColumnWidth on A1:F1 widens all six columns to 20, which every later row
                // shares.
                sheet.get_Range("A1:F1", "A1:F1").ColumnWidth = 20;
                sheet.get_Range("A1:F1", "A1:F1").Font.Bold = true;

                sheet.get_Range("A2:F2", "A2:F2").Merge(true);
                sheet.get_Range("A2:F2", "A2:F2").set_Value(Type.Missing, "http://www.addins.example/excel-addins/fix-broken-links.html?dstr");
                sheet.get_Range("A2:F2", "A2:F2").Font.Bold = true;
                sheet.get_Range("A2:F2", "A2:F2").Font.Italic = true;

                sheet.get_Range("A4:F4", "A4:F4").Merge(true);
                sheet.get_Range("A4:F4", "A4:F4").set_Value(Type.Missing, Properties.Resources.Report);
                sheet.get_Range("A4:F4", "A4:F4").Font.Bold = true;

                sheet.get_Range("A5:F5", "A5:F5").Merge(true);
                sheet.get_Range("A5:F5", "A5:F5").set_Value(Type.Missing, dateTime);

                wb.SaveAs(Filename, fileFormat, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Each root takes a header row, then one row per non-skipped link or a "no links"
                // row, then a blank row. Example: a root at row 7 with two links uses rows 7 to 9,
                // and the next root starts at row 11. A skipped root uses its header and a reason
                // row, then leaves one blank. Linked-file entries of the table take no rows.
                int iAddRowsCount = 7;
                IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    fp.Increment(1);

                    CLinkSource source = (CLinkSource)enumerator.Value;
                    if (!source.Root)
                    {
                        continue;
                    }

                    StringBuilder sb = new StringBuilder();

                    // With a row counter of 7 the range is A7:F7, and the root's full name spans
                    // all six columns in bold dark blue.
                    sb.AppendFormat("A{0}:F{0}", iAddRowsCount);
                    sheet.get_Range(sb.ToString(), sb.ToString()).Merge(true);
                    sheet.get_Range(sb.ToString(), sb.ToString()).set_Value(Type.Missing, source.FullFilename);
                    sheet.get_Range(sb.ToString(), sb.ToString()).Font.Bold = true;
                    sheet.get_Range(sb.ToString(), sb.ToString()).Font.Color = System.Drawing.ColorTranslator.ToOle(Color.DarkBlue);
                    iAddRowsCount++;

                    if (source.Skipped)
                    {
                        StringBuilder sbA = new StringBuilder();
                        sbA.AppendFormat("A{0}", iAddRowsCount);
                        // Column A gets the status in red, and columns B to F the merged reason in
                        // red italics.
                        sheet.get_Range(sbA.ToString(), sbA.ToString()).Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);
                        sheet.get_Range(sbA.ToString(), sbA.ToString()).set_Value(Type.Missing, source.Status);

                        StringBuilder sbB = new StringBuilder();
                        sbB.AppendFormat("B{0}:F{0}", iAddRowsCount);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Merge(true);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).set_Value(Type.Missing, source.SkippedReason);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Italic = true;
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);

                        iAddRowsCount++;
                        iAddRowsCount++;

                        continue;
                    }

                    // Each link row holds the status in A and the full link path merged across B
                    // to F in italics.
                    foreach (CLinkSource es in source.ExcelSources)
                    {
                        if(es.Skipped)
                            continue;

                        StringBuilder sbB = new StringBuilder();
                        sbB.AppendFormat("B{0}:F{0}", iAddRowsCount);

                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Merge(true);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).set_Value(Type.Missing, es.FullFilename);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Italic = true;

                        // Red marks a link whose file does not exist.
                        if (!es.Exist || es.Skipped)
                        {
                            sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);
                        }

                        StringBuilder sbA = new StringBuilder();
                        sbA.AppendFormat("A{0}", iAddRowsCount);
                        sheet.get_Range(sbA.ToString(), sbA.ToString()).set_Value(Type.Missing, es.Status);
                        iAddRowsCount++;
                    }

                    foreach (CLinkSource es in source.OLESources)
                    {
                        if (es.Skipped)
                            continue;

                        StringBuilder sbB = new StringBuilder();
                        sbB.AppendFormat("B{0}:F{0}", iAddRowsCount);

                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Merge(true);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).set_Value(Type.Missing, es.FullFilename);
                        sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Italic = true;

                        if (!es.Exist || es.Skipped)
                        {
                            sheet.get_Range(sbB.ToString(), sbB.ToString()).Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);
                        }

                        StringBuilder sbA = new StringBuilder();
                        sbA.AppendFormat("A{0}", iAddRowsCount);
                        sheet.get_Range(sbA.ToString(), sbA.ToString()).set_Value(Type.Missing, es.Status);
                        iAddRowsCount++;
                    }

                    // The no-links row depends only on the lists' sizes, so a root whose links are
                    // all skipped gets just its header and the blank row.
                    if (source.ExcelSources.Count == 0 && source.OLESources.Count == 0)
                    {
                        StringBuilder sb1 = new StringBuilder();
                        sb1.AppendFormat("A{0}:F{0}", iAddRowsCount);
                        sheet.get_Range(sb1.ToString(), sb1.ToString()).Merge(true);
                        sheet.get_Range(sb1.ToString(), sb1.ToString()).set_Value(Type.Missing, Properties.Resources.NoLinks);
                        iAddRowsCount++;
                    }

                    iAddRowsCount++;
                }

                CloseWorkbook(ref wb, true);

                uc.End();
                MessageBox.Show(this, string.Format(Properties.Resources.ReportSavedMsg, Path.GetDirectoryName(Filename), Path.GetFileName(Filename)), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception Ex)
            {
                if (wb != null)
                {
                    // On error the workbook is still saved and closed, keeping the rows written so
                    // far in the chosen file.
                    CloseWorkbook(ref wb, true);
                }
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            fp.Close();

            uc.Start();
            // Screen updating is turned back on after the error handling, so it returns on both
            // paths.
            AddinManager.AppExcel.ScreenUpdating = true;
            uc.End();
            Cursor.Current = c;
        }

        /// <summary>
        /// Reads a file's ID by path: opens it read-only with empty passwords, reads through the
        /// workbook overload, and closes without saving. Any error yields an empty string; a failed
        /// open also shows OpenWorkbook's message.
        /// </summary>
        private string GetLinkIDWorkbook(string Filename)
        {
            UsingCulture uc = new UsingCulture();
            string retval = string.Empty;
            try
            {
                uc.Start();

                string passwordToOpen = string.Empty;
                string passwordToWrite = string.Empty;

                Excel.Workbook wb = OpenWorkbook(Filename, 0, true, Type.Missing, passwordToOpen, passwordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                retval = GetLinkIDWorkbook(wb);
                CloseWorkbook(ref wb, false);

                uc.End();

            }
            catch (Exception Ex)
            {
                uc.End();
                string Msg = Ex.Message;
            }
            return retval;
        }

        /// <summary>
        /// Removes every custom property of the workbook, not only the BLFID and BLFSRCID ones, and
        /// saves. Count is read once and item 1 is deleted each time, because the collection shifts
        /// after each delete: three properties means deleting item 1 three times. Errors are
        /// rethrown to the caller.
        /// </summary>
        private void ClearWorkbookCustomProperties(Excel.Workbook wb)
        {
            UsingCulture uc = new UsingCulture();
            try
            {
                uc.Start();

                PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;
                // Count is read once before the deletes start, so it still says how many times
                // item 1 must be removed.
                int count = dpsCustom.Count;
                for (int i = 1; i <= count; i++)
                {
                    PelriRia.Tools.ExcelInvoke.DocumentProperty prop = dpsCustom[1];
                    prop.Delete();
                }

                // Saved through the wrapper once all properties are gone.
                iwb.Save();

                uc.End();

            }
            catch (Exception Ex)
            {
                uc.End();
                throw Ex;
            }
        }

        /// <summary>
        /// Reads the ID written by SetLinkIDWorkbook. A BLFID that exists but is not linked to
        /// content yields an empty string, so callers fall through to SetLinkIDWorkbook, which
        /// converts it. Never throws; failures also yield empty.
        /// </summary>
        private string GetLinkIDWorkbook(Excel.Workbook wb)
        {
            UsingCulture uc = new UsingCulture();
            string retval = string.Empty;
            try
            {
                uc.Start();
                PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;
                PelriRia.Tools.ExcelInvoke.DocumentProperty bdpid = null;
                try
                {
                    // A missing name throws inside the indexer; catching it leaves bdpid null and
                    // the result empty.
                    bdpid = dpsCustom["BLFID"];
                }
                catch (Exception ex)
                {
                    string exMsg = ex.Message;
                }

                // Only a BLFID linked to content counts; Name is read, but the decision rests on
                // LinkToContent.
                if (bdpid != null)
                {
                    string propName = bdpid.Name;
                    bool bl = bdpid.LinkToContent;
                    if (bl)
                    {
                        retval = bdpid.LinkSource;
                    }
                }

                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                string Msg = ex.Message;
            }

            return retval;
        }

        /// <summary>
        /// Gives the workbook a stable ID in the custom property BLFID and saves it at once. A new
        /// ID is an upper-case hyphenated GUID of 36 characters. The ID is written as the
        /// property's LinkSource with LinkToContent true, and that is the only form the readers
        /// accept. Returns an empty string on any failure; callers treat empty as "not stamped".
        /// </summary>
        private string SetLinkIDWorkbook(Excel.Workbook wb)
        {
            UsingCulture uc = new UsingCulture();
            string retval = string.Empty;
            PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);

            try
            {
                uc.Start();

                PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;

                PelriRia.Tools.ExcelInvoke.DocumentProperty bdpid = null;
                try
                {
                    bdpid = dpsCustom["BLFID"];
                }
                catch (COMException Ex)
                {
                    int ErrorCode = Ex.ErrorCode;
                }
                catch (Exception ex)
                {
                    string exMsg = ex.Message;
                }

                // The indexer throws when BLFID is absent. Both catches above only leave bdpid
                // null, so this branch is what creates the property.
                if (bdpid == null)
                {
                    retval = Guid.NewGuid().ToString().ToUpper();
                    // The arguments are name, LinkToContent true, string type, value left missing,
                    // and the new ID as link source.
                    bdpid = dpsCustom.Add("BLFID", true, Office.MsoDocProperties.msoPropertyTypeString, Type.Missing, retval);
                    iwb.Save();
                }
                else
                {
                    string propName = bdpid.Name;
                    bool isLinkToContent = bdpid.LinkToContent;
                    if (isLinkToContent)
                    {
                        // An already linked BLFID keeps its ID; nothing is written and no save
                        // happens.
                        retval = bdpid.LinkSource;
                    }
                    else
                    {
                        // A BLFID stored as a plain value is read, deleted and added again in the
                        // linked form with the same text, so the ID survives the conversion.
                        retval = (string)bdpid.Value;
                        bdpid.Delete();
                        bdpid = dpsCustom.Add("BLFID", true, Office.MsoDocProperties.msoPropertyTypeString, Type.Missing, retval);
                        iwb.Save();
                    }
                }

                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                string Msg = ex.Message;
            }

            return retval;
        }

        /// <summary>
        /// Records in the parent that the link LinkSource points to the workbook with ID LinkID.
        /// The record is a custom property named "BLFSRCID" followed by the ID, and its LinkSource
        /// holds the path. Example: ID X linked at D:\Data\Book.xlsx gives property "BLFSRCIDX"
        /// with LinkSource D:\Data\Book.xlsx. Returns false without writing when the same ID
        /// already points at the same path, ignoring case. Also returns false after showing an
        /// error. True means a property was added and the workbook saved.
        /// </summary>
        private bool AddLinkIdToWorkbook(Excel.Workbook wb, string LinkSource, string LinkID)
        {
            UsingCulture uc = new UsingCulture();
            string linkIDPrefix = "BLFSRCID";

            try
            {
                uc.Start();

                PelriRia.Tools.ExcelInvoke.Workbook iwb = new PelriRia.Tools.ExcelInvoke.Workbook(wb);
                PelriRia.Tools.ExcelInvoke.DocumentProperties dpsCustom = iwb.CustomDocumentProperties;

                // Count is read once; the loop leaves by return or break before any index could
                // pass the shortened collection.
                int count = dpsCustom.Count;
                for (int i = 1; i <= count; i++)
                {
                    PelriRia.Tools.ExcelInvoke.DocumentProperty prop = dpsCustom[i];

                    string docProp = prop.Name;
                    if (docProp.StartsWith(linkIDPrefix))
                    {
                        string strID = docProp.Substring(linkIDPrefix.Length);
                        if (strID.ToUpper() == LinkID.ToUpper())
                        {
                            string strLinkSource = prop.LinkSource;
                            if (strLinkSource.ToUpper() == LinkSource.ToUpper())
                            {
                                return false;
                            }
                            else
                            {
                                // Same ID with a different path means the link moved, so the old
                                // record is removed and added again below with the new path. The
                                // break is needed because the deletion shifts the collection's
                                // indexes under the loop.
                                prop.Delete();
                                break;
                            }
                        }
                    }
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}{1}", linkIDPrefix, LinkID);
                // Same form as BLFID: linked to content, with the link path kept as the link
                // source and the value left missing.
                dpsCustom.Add(sb.ToString(), true, Office.MsoDocProperties.msoPropertyTypeString, Type.Missing, LinkSource);
                iwb.Save();

                uc.End();
            }
            catch (Exception Ex)
            {
                uc.End();
                // The error title carries an extra marker so this failure can be told apart from
                // the others.
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title + " !DEBUG!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private string GetFilenameFromURL(string strFullPathname)
        {
            int i = strFullPathname.LastIndexOf("/");
            return strFullPathname.Substring(i + 1);
        }

        private string GetPathnameFromURL(string strFullPathname)
        {
            int i = strFullPathname.LastIndexOf("/");
            return strFullPathname.Substring(0, i + 1);
        }

        /// <summary>
        /// Builds "Source: Message" plus the help link on its own line, each part only when
        /// present.
        /// </summary>
        private string ExceptionInfoToString(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            if (ex.Source != null)
            {
                sb.AppendFormat("{0}: ", ex.Source);
            }

            if (ex.Message.Length != 0)
            {
                sb.AppendFormat("{0}\n", ex.Message);
            }

            if (ex.HelpLink != null)
            {
                sb.AppendFormat("{0}\n", ex.HelpLink);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Opens a workbook, or returns the one already open in Excel. UpdateLinks, Notify and
        /// AddToMru are forced to 0, false and false whatever the caller passes, so opening never
        /// refreshes links or adds to the recent list. When the workbook is already open, ReadOnly
        /// and passwords have no effect. Returns null after showing the error.
        /// </summary>
        private Excel.Workbook OpenWorkbook(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru)
        {
            UsingCulture uc = new UsingCulture();
            Excel.Workbook retval = null;
            try
            {
                uc.Start();

                UpdateLinks = 0;
                Notify = false;
                AddToMru = false;

                retval = AddinManager.GetOpenedWorkbook(Filename);
                if (retval == null)
                {
                    // Arguments follow Workbooks.Open order: name, update links, read-only,
                    // format, open password, write password, ignore read-only recommendation,
                    // origin, delimiter, editable, notify, converter, add to recent list.
                    retval = AddinManager.AppExcel.Workbooks.Open(
                            Filename, UpdateLinks, ReadOnly, Format, Password, WriteResPassword, IgnoreReadOnlyRecommended, Origin, Delimiter, Editable, Notify, Converter, AddToMru);
                }

                uc.End();
            }
            catch (Exception Ex)
            {
                uc.End();

                StringBuilder sb1 = new StringBuilder();
                sb1.AppendFormat("Can't open file \"{0}\".\n", Filename);
                sb1.AppendFormat(ExceptionInfoToString(Ex));
                MessageBox.Show(this, sb1.ToString(), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retval;
        }

        /// <summary>
        /// Looks the name up in AddinManager's list of open workbook names, ignoring case. Any
        /// error answers false.
        /// </summary>
        private bool IsWorkbookOpened(string filename)
        {
            bool retval = false;
            UsingCulture uc = new UsingCulture();
            try
            {
                uc.Start();
                string[] names = AddinManager.GetOpenWorkbooksNames();
                foreach (string s in names)
                {
                    if (string.Compare(filename, s, true) == 0)
                    {
                        retval = true;
                        break;
                    }
                }
                uc.End();
            }
            catch (Exception ex)
            {
                String msg = ex.Message;
                uc.End();
            }
            return retval;
        }

        private bool IsWorkbookHasPasswordToOpen(string Filename)
        {
            if (Filename.ToLower().Contains("http://"))
                return false;

            UsingCulture uc = new UsingCulture();
            bool bRetval = false;
            try
            {
                uc.Start();

                // Only an existing local file is opened; otherwise the result stays false.
                FileInfo fi = new FileInfo(Filename);
                if (fi.Exists)
                {
                    Excel.Workbook wb = AddinManager.AppExcel.Workbooks.Open(Filename, 0, true, Type.Missing, string.Empty, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                    CloseWorkbook(ref wb, false);
                }
                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                bRetval = true;
                string Msg = ex.Message;
            }
            return bRetval;
        }

        /// <summary>
        /// Opens for writing with the known open password and an empty write password. Any failure
        /// counts as write-protected.
        /// </summary>
        private bool IsWorkbookHasPasswordToWrite(string Filename)
        {
            if (Filename.ToLower().Contains("http://"))
                return false;

            UsingCulture uc = new UsingCulture();
            bool bRetval = false;

            FileInfo fi = new FileInfo(Filename);
            if (fi.Exists)
            {
                string passwordToOpen = string.Empty;
                if (htPasswords.ContainsKey(Filename))
                {
                    WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[Filename];
                    passwordToOpen = wbPasswords.PasswordToOpen;
                }

                string strPassword = string.Empty;
                try
                {
                    uc.Start();
                    // Opened writable with an empty write password, so a write-protected file
                    // refuses to open and lands in the catch.
                    Excel.Workbook cWB = AddinManager.AppExcel.Workbooks.Open(Filename, 0, false, Type.Missing, passwordToOpen, strPassword, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                    cWB.Close(false, Type.Missing, Type.Missing);
                    bRetval = false;
                    uc.End();

                }
                catch (Exception ex)
                {
                    uc.End();
                    bRetval = true;
                    string Msg = ex.Message;
                }
            }
            return bRetval;
        }

        /// <summary>
        /// Confirms a write password by opening the file writable with the stored open password and
        /// the given write password. Any failure shows the error and answers false; success closes
        /// the file unchanged.
        /// </summary>
        private bool IsPasswordToWriteCorrect(string Filename, string PasswordToWrite)
        {
            UsingCulture uc = new UsingCulture();

            try
            {
                uc.Start();

                string PasswordToOpen = string.Empty;
                if (htPasswords.ContainsKey(Filename))
                {
                    WorkbookPasswords wbPasswords = (WorkbookPasswords)htPasswords[Filename];
                    PasswordToOpen = wbPasswords.PasswordToOpen;
                }
                Excel.Workbook cWB = AddinManager.AppExcel.Workbooks.Open(Filename, 0, false, Type.Missing, PasswordToOpen, PasswordToWrite, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                cWB.Close(false, Type.Missing, Type.Missing);

                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// A cancelled dialog returns an empty password, which the following check tests like any
        /// other.
        /// </summary>
        private string GetPasswordFromUser(string Prompt)
        {
            FormGetPasswordFromUser fgPass = new FormGetPasswordFromUser();
            fgPass.Prompt = Prompt;
            string PasswordToOpen = string.Empty;
            if (fgPass.ShowDialog(this) == DialogResult.OK)
            {
                PasswordToOpen = fgPass.Password;
            }
            return PasswordToOpen;
        }

        /// <summary>
        /// Confirms an open password by opening read-only with it and an empty write password. Any
        /// failure shows the error and answers false.
        /// </summary>
        private bool IsPasswordToOpenCorrect(string Filename, string Password)
        {
            UsingCulture uc = new UsingCulture();

            try
            {
                uc.Start();
                Excel.Workbook cWB = AddinManager.AppExcel.Workbooks.Open(Filename, 0, true, Type.Missing, Password, string.Empty, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                cWB.Close(false, Type.Missing, Type.Missing);
                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a new workbook from Excel's default template for the report. Returns null after
        /// showing the error on failure.
        /// </summary>
        private Excel.Workbook NewWorkbook()
        {
            UsingCulture uc = new UsingCulture();
            Excel.Workbook retval = null;

            try
            {
                uc.Start();

                retval = AddinManager.AppExcel.Workbooks.Add(Type.Missing);

                uc.End();
            }
            catch (Exception ex)
            {
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retval;
        }

        private void lvExcelFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvExcelFiles.SelectedItems.Count > 0)
            {
                // The last selected item is scrolled into view, so a multi-selection made by
                // keyboard stays visible.
                ListViewItem item = lvExcelFiles.SelectedItems[lvExcelFiles.SelectedItems.Count - 1];
                if (item != null)
                {
                    item.EnsureVisible();
                }
                lvExcelFiles.EnsureVisible(lvExcelFiles.SelectedIndices[lvExcelFiles.SelectedIndices.Count - 1]);
            }
            WizardPage2_ButtonSetting();
        }

        private void WizardPage2_ButtonSetting()
        {
            // Next needs at least one file, and Remove needs a file as well as a selection.
            bool bEnabled = (lvExcelFiles.Items.Count > 0);
            wizard.NextEnabled = bEnabled;
            btnRemoveFileFromList.Enabled = bEnabled;
            btnRemoveFileFromList.Enabled &= lvExcelFiles.SelectedItems.Count > 0;
        }

        private void rdBtnCopyOnlyParent_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption1 = CopyOption1.CopyOnlyParent;
        }
        private void rdBtnCopyOnlyChild_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption1 = CopyOption1.CopyOnlyChild;
        }
        private void rdBtnCopyParentAndChild_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption1 = CopyOption1.CopyParentAndChild;
        }

        /// <summary>
        /// enCopyOption2 decides the name-clash branch in CopyLinkSource; each of these handlers
        /// sets it without testing Checked.
        /// </summary>
        private void rdBtnAutomaticRenameFiles_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption2 = CopyOption2.AutomaticRenameExistingFiles;
        }

        private void rdBtnAlwaysOverwriteFiles_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption2 = CopyOption2.AlwaysOverwriteExistingFiles;
        }

        private void rdBtnPromptUser_CheckedChanged(object sender, EventArgs e)
        {
            enCopyOption2 = CopyOption2.PromptUser;
        }

        private void lvExcelPRERepairFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a non-empty selection updates the menu's Tag, so the last selected row stays
            // the target of Manual repair.
            if (lvExcelPRERepairFiles.SelectedItems.Count != 0)
            {
                ListViewItem item = lvExcelPRERepairFiles.SelectedItems[lvExcelPRERepairFiles.SelectedItems.Count - 1];
                if (item != null)
                {
                    item.EnsureVisible();
                    // The selected row reaches the menu handler through the context menu's Tag.
                    lvExcelPRERepairFiles.ContextMenuStrip.Tag = item;
                }
                lvExcelPRERepairFiles.EnsureVisible(lvExcelPRERepairFiles.SelectedItems.Count - 1);
            }
        }

        /// <summary>
        /// Lets the user pick the target of a broken link by hand. Page 6's Next uses the
        /// NewFullFilename and Repaired set here to rewrite the parent. The search pass then leaves
        /// this link alone.
        /// </summary>
        private void manualRepairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListViewItem item = (ListViewItem)lvExcelPRERepairFiles.ContextMenuStrip.Tag;
            if (item != null)
            {
                CLinkSource source = (CLinkSource)item.Tag;
                if (source != null)
                {
                    OpenFileDialog dlgOpenFile = new OpenFileDialog();
                    // The filter shows all files, and CheckFileExists makes the dialog itself
                    // refuse a name that does not exist.
                    dlgOpenFile.Filter = "*.*|*.*";
                    // The dialog starts at the last name picked by hand for this link, if any.
                    dlgOpenFile.FileName = source.RepairedLinkSource;
                    dlgOpenFile.CheckFileExists = true;
                    if (dlgOpenFile.ShowDialog() == DialogResult.OK)
                    {
                        string strNewFilename = dlgOpenFile.FileName;
                        // The chosen file is checked again through IsFileExists before the entry
                        // is changed.
                        bool exist = IsFileExists(strNewFilename);
                        if (exist)
                        {
                            source.Repaired = true;
                            source.RepairedLinkSource = strNewFilename;
                            source.NewFullFilename = strNewFilename;
                            item.SubItems[3].Text = Properties.Resources.OK;
                            item.SubItems[4].Text = strNewFilename;
                            lvExcelPRERepairFiles.Refresh();
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Properties.Resources.TemplateFileNotExist, strNewFilename);
                            MessageBox.Show(this, sb.ToString(), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the button's caption, so the menu item captions must stay distinct.
        /// </summary>
        private void wizard_altTextButton_Click(object sender, EventArgs e)
        {
            PelriRia.Controls.AltTextButton alt = (PelriRia.Controls.AltTextButton)sender;
            if (alt.MainText == helpToolStripMenuItem.Text)
            {
                helpToolStripMenuItem.PerformClick();
                return;
            }

            if (alt.MainText == aboutToolStripMenuItem.Text)
            {
                aboutToolStripMenuItem.PerformClick();
                return;
            }

            if (alt.MainText == registrationToolStripMenuItem.Text)
            {
                registrationToolStripMenuItem.PerformClick();
                return;
            }

            if (alt.MainText == licenceAgreementToolStripMenuItem.Text)
            {
                licenceAgreementToolStripMenuItem.PerformClick();
                return;
            }

            if (alt.MainText == internetHomepageToolStripMenuItem.Text)
            {
                internetHomepageToolStripMenuItem.PerformClick();
                return;
            }

            if(alt.MainText == languageToolStripMenuItem.Text)
            {
                languageToolStripMenuItem.PerformClick();
            }
        }

        private void wizard_altTextButton_ArrowClick(object sender, EventArgs e)
        {
            PelriRia.Controls.AltTextButton alt = (PelriRia.Controls.AltTextButton)sender;
            // The menu opens just below the button, at its left edge.
            cntxMenuAltTextButton.Show(alt, 0, alt.Height);
        }

        private void registrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.Register();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.About();
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        /// <summary>
        /// Language changes go through AddinManager with a culture name.
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.LanguageChange("en-US");
        }

        private void russianToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.LanguageChange("ru-RU");
        }

        private void licenceAgreementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.License(this);
        }

        private void internetHomepageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddinManager.Homepage();
        }

        private void lvExcelFiles_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && lvExcelFiles.SelectedItems.Count != 0)
            {
                // The Delete key reuses the Remove button's handler, including its selection and
                // button updates.
                btnRemoveFileFromList_Click(sender, e);
            }
        }

        /// <summary>
        /// Adds the selected tree node to the search folders and then refreshes the two buttons and
        /// Next.
        /// </summary>
        private void btnAddFolderToList_Click(object sender, EventArgs e)
        {
            if (tvFolderBrowser1.SelectedNode != null)
            {
                TreeNodePath node = tvFolderBrowser1.SelectedNode as TreeNodePath;
                AddFolderToList(node);
            }
            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
        }

        private void btnRemoveFolderFromList_Click(object sender, EventArgs e)
        {
            if (lvSelectedFolders1.SelectedItems.Count != 0)
            {
                int iRow = 0;
                // The selection is copied to an ArrayList first, because removing items changes
                // SelectedItems while the loop runs.
                foreach (ListViewItem item in new ArrayList(lvSelectedFolders1.SelectedItems))
                {
                    iRow = item.Index;
                    TreeNodePath node = item.Tag as TreeNodePath;
                    if(node != null)
                    {
                        // Unchecking the tree node keeps the tree in step with the list before the
                        // item is removed by its key.
                        node.Checked = false;
                        RemoveFolderFromList(node);
                    }
                }

                if (iRow > 0)
                    iRow--;

                if (lvSelectedFolders1.Items.Count != 0)
                {
                    // Math.Min keeps the chosen index inside the shortened list.
                    lvSelectedFolders1.Items[Math.Min(iRow, lvSelectedFolders1.Items.Count - 1)].Selected = true;
                }
                lvSelectedFolders1.Refresh();
            }
            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
        }

        /// <summary>
        /// Virtual shell items ("::{…}") are not added. The list key is the node path, but the text
        /// is the resolved folder, with shortcuts followed to their target. Page 5 searches the
        /// text.
        /// </summary>
        private void AddFolderToList(TreeNodePath node)
        {
            if (node.Path != null && !node.Path.StartsWith("::{"))
            {
                string strPath = string.Empty;
                Shell32.FolderItem item = node.Tag as Shell32.FolderItem;
                if(item != null)
                {
                    if(item.IsLink)
                    {
                        Shell32.IShellLinkDual2 dual = item.GetLink as Shell32.IShellLinkDual2;
                        if(dual != null)
                        {
                            Shell32.FolderItem link = dual.Target;
                            strPath = link.Path;
                        }
                    }
                    else
                    {
                        strPath = item.Path;
                    }
                }

                // The key is the node path, so the same tree node is listed only once.
                if (!lvSelectedFolders1.Items.ContainsKey(node.Path))
                {
                    ListViewItem lvi = lvSelectedFolders1.Items.Add(node.Path, strPath, 0);
                    lvi.Tag = node;
                    lvi.ToolTipText = strPath;
                    ListViewColumnAutoResize(lvSelectedFolders1);
                }
            }

            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
        }

        /// <summary>
        /// Removes the list item whose key is the node path, as AddFolderToList used it, then
        /// refreshes the buttons and Next.
        /// </summary>
        private void RemoveFolderFromList(TreeNodePath node)
        {
            lvSelectedFolders1.Items.RemoveByKey(node.Path);

            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
        }

        private void tvFolderBrowser1_MouseUp(object sender, MouseEventArgs e)
        {
            // Any mouse release in the tree refreshes the add button, since the selection may have
            // changed.
            btnRemoveFolderFromList.Enabled = (lvSelectedFolders1.Items.Count != 0);
            btnAddFolderToList.Enabled = (tvFolderBrowser1.SelectedNode != null);
            wizard.NextEnabled = (lvSelectedFolders1.Items.Count != 0);
        }

        private void tvFolderBrowser1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        private void lvSelectedFolders1_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete removes the selected folders through the button's handler.
            if (e.KeyCode == Keys.Delete)
            {
                btnRemoveFolderFromList_Click(sender, e);
            }
        }

        private void tvFolderBrowser2_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// True when the link string appears among the workbook's Excel links or, failing that, its
        /// OLE links, ignoring case. LinkSources gives no array when there are no links of a kind.
        /// Any error answers false.
        /// </summary>
        private bool IsWorkbookHasLinkSource(Excel.Workbook wb, string LinkSource)
        {
            bool found = false;
            try
            {
                Array arr = (Array)wb.LinkSources(Excel.XlLink.xlExcelLinks);
                if (arr != null)
                {
                    foreach (string s in arr)
                    {
                        if (s.ToLower() == LinkSource.ToLower())
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                    return true;

                Array oarr = (Array)wb.LinkSources(Excel.XlLink.xlOLELinks);
                if (oarr != null)
                {
                    foreach (string s in oarr)
                    {
                        if (s.ToLower() == LinkSource.ToLower())
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                    return true;
            }
            catch (System.Exception Ex)
            {
                string Exmsg = Ex.Message;
                return false;
            }
            return false;
        }

        /// <summary>
        /// ColumnContent sizes each column to its widest cell.
        /// </summary>
        private void ListViewColumnAutoResize(ListView lv)
        {
            foreach (ColumnHeader c in lv.Columns)
            {
                c.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// Groups are cleared too, since every report call adds its own groups.
        /// </summary>
        private void ListViewContentClear(ListView lv)
        {
            lv.Groups.Clear();
            lv.Items.Clear();
        }

        /// <summary>
        /// Keeps one CLinkSource per key. A key already present returns the existing entry
        /// unchanged, so root, parent and OLE flag come from whichever call created it. A chosen
        /// file that is also linked from another chosen file therefore shares one object. The
        /// Hashtable compares keys as plain strings, so paths that differ only in case become
        /// separate entries.
        /// </summary>
        private CLinkSource AddFileToHT(Hashtable ht, bool root, CLinkSource parent, string filename, bool olelink)
        {
            if (!ht.ContainsKey(filename))
            {
                ht.Add(filename, new CLinkSource(root, parent, filename, olelink));
            }

            return (CLinkSource)ht[filename];
        }

        /// <summary>
        /// Rebuilds htExcelFiles from the file list. Each listed file becomes a root, and its Excel
        /// and OLE links become child entries. Skipping is decided here, up front. A workbook
        /// already open in Excel is used as-is for the report but skipped for every action that
        /// writes. A file that fails to open is skipped, with the error as the reason.
        /// </summary>
        private void CreateLinkedListFromExcelFilesList()
        {
            _log.Write("Create Linked List From Excel Files List.");
            // Cleared first, so each build reflects only the files currently in the list.
            htExcelFiles.Clear();

            UsingCulture uc = new UsingCulture();
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = lvExcelFiles.Items.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            int iLinksCount = 0;

            try
            {
                uc.Start();

                foreach (ListViewItem item in lvExcelFiles.Items)
                {
                    fp.Increment(1);

                    // Unregistered use stops at the third file. The counter is 0 and 1 for the
                    // first two files, and 2 > 1 ends the loop with the trial message. Registered
                    // use has no limit.
                    if (iLinksCount > 1 && !AddinManager.Registered)
                    {
                        MessageBox.Show(Properties.Resources.TrialMsg, Properties.Resources.Title, MessageBoxButtons.OK);
                        break;
                    }

                    // Tag is the full path given when the file was added.
                    string filename = (string)item.Tag;
                    _log.Write("File: " + filename);

                    CLinkSource source = AddFileToHT(htExcelFiles, true, null, filename, false);
                    // Root is set even when the key already existed as a link of an earlier root,
                    // making that shared entry a root too.
                    source.Root = true;

                    {
                        iLinksCount++;
                        Excel.Workbook theWorkbook = null;
                        bool OpenedByMe = false;
                        try
                        {
                            // An already open workbook is reused and never closed here. OpenedByMe
                            // marks the only case in which it is closed at the end.
                            theWorkbook = AddinManager.GetOpenedWorkbook(source.FullFilename);
                            if (theWorkbook == null)
                            {
                                OpenedByMe = true;
                                // Open(true) reads the links without needing write access.
                                theWorkbook = source.Open(true);
                            }
                            else
                            {
                                switch (enUserAction)
                                {
                                    case UserAction.ActionCreateRepor:
                                        break;
                                    case UserAction.ActionMarkLinkedFiles:
                                        source.Skipped = true;
                                        source.SkippedReason = string.Format(Properties.Resources.FileAlreadyOpened, filename);
                                        break;
                                    case UserAction.ActionRepairLinks:
                                        source.Skipped = true;
                                        source.SkippedReason = string.Format(Properties.Resources.FileAlreadyOpened, filename);
                                        break;
                                    case UserAction.ActionCopyMoveFiles:
                                        source.Skipped = true;
                                        source.SkippedReason = string.Format(Properties.Resources.FileAlreadyOpened, filename);
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            StringBuilder sb1 = new StringBuilder();
                            sb1.AppendFormat(Properties.Resources.TemplateFileSkipped, filename);
                            sb1.AppendFormat("\n\n{0}", ExceptionInfoToString(ex));
                            MessageBox.Show(this, sb1.ToString(), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);

                            source.Skipped = true;
                            source.SkippedReason = ex.Message;
                        }

                        // A skipped root keeps its entry but gets no links read.
                        if (source.Skipped)
                            continue;

                        // iPosition counts this root's links, Excel and OLE together, for the
                        // trial limit below.
                        int iPosition = 0;
                        {
                            Array arrLinkSources = null;
                            try
                            {
                                // Excel source links
                                arrLinkSources = (Array)theWorkbook.LinkSources(Excel.XlLink.xlExcelLinks);
                            }
                            catch (Exception Ex)
                            {
                                string Exmsg = Ex.Message;
                            }

                            if (arrLinkSources != null)
                            {
                                foreach (string s in arrLinkSources)
                                {
                                    _log.Write("Excel link: " + s);
                                    // The same limit applies per file to links. iPosition counts
                                    // Excel and OLE links together, so when unregistered, two
                                    // Excel links leave no room for an OLE link.
                                    if (iPosition > 1 && !AddinManager.Registered)
                                    {
                                        MessageBox.Show(Properties.Resources.TrialMsg, Properties.Resources.Title, MessageBoxButtons.OK);
                                        break;
                                    }

                                    CLinkSource es = AddFileToHT(htExcelFiles, false, source, s, false);
                                    // The child is appended to this root's list even when its
                                    // entry already existed for another root.
                                    source.AddExcelSource(es);

                                    // The non-workbook check only runs once a link is found, so a
                                    // root without links is not marked.
                                    if (!source.IsWorkbook())
                                    {
                                        source.Skipped = true;
                                        source.SkippedReason = Properties.Resources.NotSupported;
                                    }

                                    iPosition++;
                                }
                            }

                            arrLinkSources = null;
                            try
                            {
                                // OLE source links
                                arrLinkSources = (Array)theWorkbook.LinkSources(Excel.XlLink.xlOLELinks);
                            }
                            catch (Exception Ex)
                            {
                                string Exmsg = Ex.Message;
                            }

                            if (arrLinkSources != null)
                            {
                                foreach (string s in arrLinkSources)
                                {
                                    _log.Write("OLE link: " + s);
                                    if (iPosition > 1 && !AddinManager.Registered)
                                    {
                                        MessageBox.Show(Properties.Resources.TrialMsg, Properties.Resources.Title, MessageBoxButtons.OK);
                                        break;
                                    }

                                    // true marks the entry as an OLE link, whose Server part is
                                    // tested just below.
                                    CLinkSource es = AddFileToHT(htExcelFiles, false, source, s, true);
                                    source.AddOLESource(es);

                                    // Only OLE links whose server starts with "Package" or
                                    // "Excel", ignoring case, are processed. Others stay in the
                                    // report but are skipped.
                                    if (es.Server.StartsWith("Package", StringComparison.InvariantCultureIgnoreCase) == false &&
                                        es.Server.StartsWith("Excel", StringComparison.InvariantCultureIgnoreCase) == false)
                                    {
                                        es.Skipped = true;
                                        es.SkippedReason = Properties.Resources.NotSupported;
                                    }

                                    if (!source.IsWorkbook())
                                    {
                                        source.Skipped = true;
                                        source.SkippedReason = Properties.Resources.NotSupported;
                                    }

                                    iPosition++;
                                }
                            }

                            // Closed without saving; reading the link lists changes nothing that
                            // needs keeping. A workbook found already open is left open.
                            if (OpenedByMe)
                            {
                                CloseWorkbook(ref theWorkbook, false);
                            }
                        }
                    }
                }
                uc.End();
            }
            catch (Exception Ex)
            {
                // An error ends the whole build; entries added so far stay in the table.
                uc.End();
                MessageBox.Show(this, ExceptionInfoToString(Ex), Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            fp.Close();
        }

        /// <summary>
        /// Each non-skipped entry, root or linked file, parses its own links. Skipped entries are
        /// only logged.
        /// </summary>
        private void ParseLinkSources()
        {
            _log.Write("Start parse link sources...");

            // The progress window's maximum comes from the file list, while the loop below steps
            // over every table entry.
            FormProgress fp = new FormProgress();
            fp.Minimum = 0;
            fp.Maximum = lvExcelFiles.Items.Count;
            fp.Step = 1;

            int left = (this.ClientSize.Width - fp.Width) / 2;
            int top = (this.ClientSize.Height - fp.Height) / 2;
            fp.Show(this);
            fp.Location = this.PointToScreen(new System.Drawing.Point(left, top));
            fp.Update();
            this.Update();

            IDictionaryEnumerator enumerator = htExcelFiles.GetEnumerator();
            while (enumerator.MoveNext())
            {
                fp.Increment(1);

                CLinkSource source = (CLinkSource)enumerator.Value;

                if (!source.Skipped)
                {
                    _log.Write("Parse link sources: " + source.LinkSource);
                    source.ParseLinkSources();
                }
                else
                {
                    _log.Write("Skiped linksource: " + source.LinkSource);
                }

                // Status is logged for every entry, skipped or not.
                _log.Write(string.Format("Status: {0} ({1})", source.Status, source.LinkSource));

            }
            fp.Close();
            _log.Write("End parse link sources...");
        }

        /// <summary>
        /// The URL form keeps everything before the last '\' or '/': "a/b/Book.xls" gives "a/b".
        /// Local paths use Path.GetDirectoryName: D:\Data\Book.xlsx gives D:\Data.
        /// </summary>
        private string GetDirectoryName(string filename)
        {
            string path = string.Empty;

            Uri uri = new Uri(filename);
            if (uri.IsFile)
            {
                path = Path.GetDirectoryName(filename);
            }
            else
            {
                path = filename.Substring(0, filename.LastIndexOfAny(new char[] { '\\', '/' }));
            }
            return path;
        }

        /// <summary>
        /// The same split gives the name: "a/b/Book.xls" gives "Book.xls".
        /// </summary>
        private string GetFileName(string filename)
        {
            string file = string.Empty;

            Uri uri = new Uri(filename);
            if (uri.IsFile)
            {
                file = Path.GetFileName(filename);
            }
            else
            {
                file = filename.Substring(filename.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            }
            return file;
        }

        /// <summary>
        /// For an OLE link the document part sits between the last '|' and the last '!':
        /// "Excel.Sheet.12|D:\New\Book.xlsx!Sheet1" gives D:\New\Book.xlsx. With no '!' it runs to
        /// the end, and with no '|' from the start. Excel links come back unchanged.
        /// </summary>
        private string GetFileNameFromLinkSource(string linksource, bool olelink)
        {
            _log.Write(string.Format("Get Filename from linksource: {0}, {1}", linksource, olelink.ToString()));
            
            string file = string.Empty;
            if (!olelink)
            {
                file = linksource;
            }
            else
            {
                int iPos1 = linksource.LastIndexOf('|');
                int iPos2 = linksource.LastIndexOf('!');
                if (iPos2 == -1) iPos2 = linksource.Length;
                file = linksource.Substring(iPos1 + 1, iPos2 - iPos1 - 1);
            }
            return file;
        }

        /// <summary>
        /// Builds an OLE link string as server|document!item. Other links are just the document
        /// path.
        /// </summary>
        private string BuildLinkSource(string server, string document, string item, bool olelink)
        {
            if (olelink)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}|{1}!{2}", server, document, item);
                return sb.ToString();
            }
            return document;
        }

        /// <summary>
        /// Save errors are swallowed so the close still runs, and Close(false) never prompts. wb is
        /// set to null only after a successful close, so callers can tell whether it is still open.
        /// </summary>
        private void CloseWorkbook(ref Excel.Workbook wb, bool save)
        {
            if (wb != null)
            {
                UsingCulture uc = new UsingCulture();
                try
                {
                    uc.Start();
                    if (save)
                    {
                        try
                        {
                            wb.Save();
                        }
                        catch (Exception ex)
                        {
                            string exMsg = ex.Message;
                        }
                    }
                    wb.Close(false, Type.Missing, Type.Missing);
                    wb = null;
                }
                catch (Exception ex)
                {
                    string exMsg = ex.Message;
                }
                finally
                {
                    uc.End();
                }
            }
        }

        /// <summary>
        /// Every page's help event opens the same help through AddinManager.
        /// </summary>
        private void wizardPage1_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage2_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage3_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage4_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage5_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage6_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage6_1_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage7_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage8_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        private void wizardPage9_ShowHelp(object sender, EventArgs e)
        {
            AddinManager.Help(this);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The wizard's pages are wired in InitializeComponent; the page handlers above run on
        /// their show and close events.
        /// </summary>
        private PelriRia.Controls.Wizard.Wizard wizard;
        private PelriRia.Controls.Wizard.WizardPage wizardPage1;
        private PelriRia.Controls.Wizard.InfoPage infoPage;
        private RadioButton rdBtnCopyMoveLinkFiles;
        private RadioButton rdBtnMarkLinkFiles;
        private RadioButton rdBtnRepairLinks;
        private RadioButton rdBtnCreateLinksReport;
        private GroupBox groupBox2;
        private Label lblDescription;
        private PelriRia.Controls.Wizard.WizardPage wizardPage2;
        private PelriRia.Controls.Wizard.Header header1;
        private PelriRia.Controls.Wizard.WizardPage wizardPage3;
        private PelriRia.Controls.Wizard.WizardPage wizardPage4;
        private PelriRia.Controls.Wizard.WizardPage wizardPage5;
        private ListView lvExcelFiles;
        private Button btnRemoveFileFromList;
        private Button btnAddFilesToList;
        private PelriRia.Controls.Wizard.Header header2;
        private ListView lvExcelLinkedFiles;
        private ColumnHeader colSource;
        private ColumnHeader colPath;
        private ColumnHeader colType;
        private ColumnHeader colStatus;
        private Button btnSaveReport;
        private ColumnHeader colFilename;
        private ColumnHeader colPathname;
        private OpenFileDialog dlgOpenExcelFile;
        private SaveFileDialog dlgSaveReport;
        private PelriRia.Controls.Wizard.Header header4;
        private PelriRia.Controls.Wizard.Header header3;
        private FolderBrowserDialog dlgFolderBrowser;
        private PelriRia.Controls.Wizard.WizardPage wizardPage6;
        private PelriRia.Controls.Wizard.Header header5;
        private ListView lvExcelPRERepairFiles;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private PelriRia.Controls.Wizard.WizardPage wizardPage7;
        private PelriRia.Controls.Wizard.Header header6;
        private ImageList imageListChecked;
        private CheckBox checkBoxShowOnlyBroken;
        private ListView lvReportAfterPatched;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private ImageList imageListLinksReport;
        private RadioButton rdBtnCopyOnlyParent;
        private RadioButton rdBtnCopyParentAndChild;
        private RadioButton rdBtnCopyOnlyChild;
        private CheckBox checkBoxDeleteSourceAfterCopy;
        private ImageList imageListFolders;
        private PelriRia.Controls.Wizard.WizardPage wizardPage8;
        private PelriRia.Controls.Wizard.Header header7;
        private RadioButton rdBtnAutomaticRenameFiles;
        private RadioButton rdBtnPromptUser;
        private RadioButton rdBtnAlwaysOverwriteFiles;
        private SaveFileDialog dlgSelectNewFilename;
        private Label label2;
        private Label lblRepairedFilesCount;
        private ContextMenuStrip cntxMenuManualRepair;
        private ToolStripMenuItem manualRepairToolStripMenuItem;
        private Label lblPatchedFilesCount;
        private Label label3;
        private Label label6;
        private Label label5;
        private Label label4;
        private GroupBox groupBox3;
        private GroupBox groupBox1;
        private ContextMenuStrip cntxMenuAltTextButton;
        private ToolStripMenuItem registrationToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem licenceAgreementToolStripMenuItem;
        private ToolStripMenuItem internetHomepageToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem russianToolStripMenuItem;
        private ColumnHeader columnHeader10;
        private ImageList imageExcel;
        private TreeViewFolderBrowser tvFolderBrowser1;
        private ListView lvSelectedFolders1;
        private Label label1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Label label7;
        private Panel panel6;
        private Label label8;
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel8;
        private Panel panel9;
        private Panel panel10;
        private Button btnRemoveFolderFromList;
        private Button btnAddFolderToList;
        private Panel panel5;
        private Label label10;
        private Label label9;
        private ColumnHeader columnHeader12;
        private ColumnHeader colFileCreationDate;
        private SplitContainer splitContainer1;
        private TreeViewFolderBrowser tvFolderBrowser2;
        private Label label11;
        private PelriRia.Controls.Wizard.WizardPage wizardPage9;
        private Label label12;
        private PelriRia.Controls.Wizard.WizardPage wizardPage6_1;
        private Panel panel7;
        private PelriRia.Controls.Wizard.Header header8;
        private Label label13;
        private ListView lvExcelRepairFiles;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader13;
        private ColumnHeader columnHeader14;
        private ColumnHeader columnHeader15;
        private CheckBox checkBoxClearPatch;
        private ColumnHeader colComment;
        private ColumnHeader columnHeader16;
        private ColumnHeader columnHeader17;
        private ColumnHeader columnHeader11;
        private ListView lvAfterCopyReport;
        private ColumnHeader columnHeader18;
        private ColumnHeader columnHeader19;
        private ColumnHeader columnHeader20;
        private ColumnHeader columnHeader21;
        private ColumnHeader columnHeader22;

        /// <summary>
        /// Releases the designer's components, such as the image lists and context menus, then the
        /// form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control texts and layout come from the resource manager, and every page event is hooked
        /// up here, so a handler renamed above must be renamed here too.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.splitContainer1 = new SplitContainer();
            this.tvFolderBrowser2 = new TreeViewFolderBrowser();
            this.label11 = new Label();
            this.checkBoxDeleteSourceAfterCopy = new CheckBox();
            this.groupBox3 = new GroupBox();
            this.rdBtnAutomaticRenameFiles = new RadioButton();
            this.rdBtnPromptUser = new RadioButton();
            this.rdBtnAlwaysOverwriteFiles = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.rdBtnCopyParentAndChild = new RadioButton();
            this.rdBtnCopyOnlyParent = new RadioButton();
            this.rdBtnCopyOnlyChild = new RadioButton();
            this.dlgOpenExcelFile = new OpenFileDialog();
            this.dlgSaveReport = new SaveFileDialog();
            this.dlgFolderBrowser = new FolderBrowserDialog();
            this.imageListChecked = new ImageList(this.components);
            this.imageListFolders = new ImageList(this.components);
            this.cntxMenuManualRepair = new ContextMenuStrip(this.components);
            this.manualRepairToolStripMenuItem = new ToolStripMenuItem();
            this.imageListLinksReport = new ImageList(this.components);
            this.dlgSelectNewFilename = new SaveFileDialog();
            this.cntxMenuAltTextButton = new ContextMenuStrip(this.components);
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.registrationToolStripMenuItem = new ToolStripMenuItem();
            this.licenceAgreementToolStripMenuItem = new ToolStripMenuItem();
            this.internetHomepageToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.languageToolStripMenuItem = new ToolStripMenuItem();
            this.englishToolStripMenuItem = new ToolStripMenuItem();
            this.russianToolStripMenuItem = new ToolStripMenuItem();
            this.imageExcel = new ImageList(this.components);
            this.wizard = new PelriRia.Controls.Wizard.Wizard();
            this.wizardPage9 = new PelriRia.Controls.Wizard.WizardPage();
            this.wizardPage8 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel5 = new Panel();
            this.lvAfterCopyReport = new ListView();
            this.columnHeader18 = new ColumnHeader();
            this.columnHeader19 = new ColumnHeader();
            this.columnHeader20 = new ColumnHeader();
            this.columnHeader21 = new ColumnHeader();
            this.columnHeader22 = new ColumnHeader();
            this.label10 = new Label();
            this.header7 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage7 = new PelriRia.Controls.Wizard.WizardPage();
            this.header6 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage6_1 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel7 = new Panel();
            this.lvExcelRepairFiles = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader13 = new ColumnHeader();
            this.columnHeader14 = new ColumnHeader();
            this.columnHeader15 = new ColumnHeader();
            this.columnHeader11 = new ColumnHeader();
            this.label13 = new Label();
            this.header8 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage6 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel6 = new Panel();
            this.label9 = new Label();
            this.lvExcelPRERepairFiles = new ListView();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader17 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.lblRepairedFilesCount = new Label();
            this.label2 = new Label();
            this.header5 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage5 = new PelriRia.Controls.Wizard.WizardPage();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.panel8 = new Panel();
            this.tvFolderBrowser1 = new TreeViewFolderBrowser();
            this.label5 = new Label();
            this.panel9 = new Panel();
            this.btnRemoveFolderFromList = new Button();
            this.btnAddFolderToList = new Button();
            this.panel10 = new Panel();
            this.lvSelectedFolders1 = new ListView();
            this.columnHeader12 = new ColumnHeader();
            this.label6 = new Label();
            this.header4 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage4 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel4 = new Panel();
            this.label8 = new Label();
            this.lvReportAfterPatched = new ListView();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this.columnHeader9 = new ColumnHeader();
            this.columnHeader10 = new ColumnHeader();
            this.columnHeader16 = new ColumnHeader();
            this.lblPatchedFilesCount = new Label();
            this.label3 = new Label();
            this.header3 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage3 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel3 = new Panel();
            this.label7 = new Label();
            this.lvExcelLinkedFiles = new ListView();
            this.colSource = new ColumnHeader();
            this.colPath = new ColumnHeader();
            this.colType = new ColumnHeader();
            this.colStatus = new ColumnHeader();
            this.colComment = new ColumnHeader();
            this.checkBoxShowOnlyBroken = new CheckBox();
            this.btnSaveReport = new Button();
            this.header2 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage2 = new PelriRia.Controls.Wizard.WizardPage();
            this.panel1 = new Panel();
            this.lvExcelFiles = new ListView();
            this.colFilename = new ColumnHeader();
            this.colPathname = new ColumnHeader();
            this.colFileCreationDate = new ColumnHeader();
            this.label1 = new Label();
            this.btnAddFilesToList = new Button();
            this.btnRemoveFileFromList = new Button();
            this.header1 = new PelriRia.Controls.Wizard.Header();
            this.wizardPage1 = new PelriRia.Controls.Wizard.WizardPage();
            this.infoPage = new PelriRia.Controls.Wizard.InfoPage();
            this.panel2 = new Panel();
            this.checkBoxClearPatch = new CheckBox();
            this.label4 = new Label();
            this.rdBtnCreateLinksReport = new RadioButton();
            this.rdBtnCopyMoveLinkFiles = new RadioButton();
            this.label12 = new Label();
            this.rdBtnMarkLinkFiles = new RadioButton();
            this.rdBtnRepairLinks = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.lblDescription = new Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.cntxMenuManualRepair.SuspendLayout();
            this.cntxMenuAltTextButton.SuspendLayout();
            this.wizard.SuspendLayout();
            this.wizardPage8.SuspendLayout();
            this.panel5.SuspendLayout();
            this.wizardPage7.SuspendLayout();
            this.wizardPage6_1.SuspendLayout();
            this.panel7.SuspendLayout();
            this.wizardPage6.SuspendLayout();
            this.panel6.SuspendLayout();
            this.wizardPage5.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.wizardPage4.SuspendLayout();
            this.panel4.SuspendLayout();
            this.wizardPage3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.wizardPage1.SuspendLayout();
            this.infoPage.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tvFolderBrowser2);
            this.splitContainer1.Panel1.Controls.Add(this.label11);
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel2.Controls.Add(this.checkBoxDeleteSourceAfterCopy);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // tvFolderBrowser2
            // 
            this.tvFolderBrowser2.CheckboxBehaviorMode = CheckboxBehaviorMode.None;
            this.tvFolderBrowser2.DataSource = null;
            resources.ApplyResources(this.tvFolderBrowser2, "tvFolderBrowser2");
            this.tvFolderBrowser2.DriveTypes = DriveTypes.NoRootDirectory | DriveTypes.LocalDisk | DriveTypes.NetworkDrive;
            this.tvFolderBrowser2.FullRowSelect = true;
            this.tvFolderBrowser2.HideSelection = false;
            this.tvFolderBrowser2.Name = "treeViewFolderBrowser1";
            this.tvFolderBrowser2.RootFolder = Environment.SpecialFolder.Desktop;
            this.tvFolderBrowser2.SelectedDirectories = (System.Collections.Specialized.StringCollection)resources.GetObject("tvFolderBrowser2.SelectedDirectories");
            this.tvFolderBrowser2.ShowLines = false;
            this.tvFolderBrowser2.ShowRootLines = false;
            this.tvFolderBrowser2.MouseUp += new MouseEventHandler(this.tvFolderBrowser2_MouseUp);
            this.tvFolderBrowser2.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvFolderBrowser2_NodeMouseClick);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // checkBoxDeleteSourceAfterCopy
            // 
            resources.ApplyResources(this.checkBoxDeleteSourceAfterCopy, "checkBoxDeleteSourceAfterCopy");
            this.checkBoxDeleteSourceAfterCopy.Name = "checkBoxDeleteSourceAfterCopy";
            this.checkBoxDeleteSourceAfterCopy.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.rdBtnAutomaticRenameFiles);
            this.groupBox3.Controls.Add(this.rdBtnPromptUser);
            this.groupBox3.Controls.Add(this.rdBtnAlwaysOverwriteFiles);
            this.groupBox3.FlatStyle = FlatStyle.System;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // rdBtnAutomaticRenameFiles
            // 
            resources.ApplyResources(this.rdBtnAutomaticRenameFiles, "rdBtnAutomaticRenameFiles");
            this.rdBtnAutomaticRenameFiles.Name = "rdBtnAutomaticRenameFiles";
            this.rdBtnAutomaticRenameFiles.UseVisualStyleBackColor = true;
            this.rdBtnAutomaticRenameFiles.CheckedChanged += new EventHandler(this.rdBtnAutomaticRenameFiles_CheckedChanged);
            // 
            // rdBtnPromptUser
            // 
            resources.ApplyResources(this.rdBtnPromptUser, "rdBtnPromptUser");
            this.rdBtnPromptUser.Name = "rdBtnPromptUser";
            this.rdBtnPromptUser.UseVisualStyleBackColor = true;
            this.rdBtnPromptUser.CheckedChanged += new EventHandler(this.rdBtnPromptUser_CheckedChanged);
            // 
            // rdBtnAlwaysOverwriteFiles
            // 
            resources.ApplyResources(this.rdBtnAlwaysOverwriteFiles, "rdBtnAlwaysOverwriteFiles");
            this.rdBtnAlwaysOverwriteFiles.Checked = true;
            this.rdBtnAlwaysOverwriteFiles.Name = "rdBtnAlwaysOverwriteFiles";
            this.rdBtnAlwaysOverwriteFiles.TabStop = true;
            this.rdBtnAlwaysOverwriteFiles.UseVisualStyleBackColor = true;
            this.rdBtnAlwaysOverwriteFiles.CheckedChanged += new EventHandler(this.rdBtnAlwaysOverwriteFiles_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rdBtnCopyParentAndChild);
            this.groupBox1.Controls.Add(this.rdBtnCopyOnlyParent);
            this.groupBox1.Controls.Add(this.rdBtnCopyOnlyChild);
            this.groupBox1.FlatStyle = FlatStyle.System;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rdBtnCopyParentAndChild
            // 
            resources.ApplyResources(this.rdBtnCopyParentAndChild, "rdBtnCopyParentAndChild");
            this.rdBtnCopyParentAndChild.Checked = true;
            this.rdBtnCopyParentAndChild.Name = "rdBtnCopyParentAndChild";
            this.rdBtnCopyParentAndChild.TabStop = true;
            this.rdBtnCopyParentAndChild.UseVisualStyleBackColor = true;
            this.rdBtnCopyParentAndChild.CheckedChanged += new EventHandler(this.rdBtnCopyParentAndChild_CheckedChanged);
            // 
            // rdBtnCopyOnlyParent
            // 
            resources.ApplyResources(this.rdBtnCopyOnlyParent, "rdBtnCopyOnlyParent");
            this.rdBtnCopyOnlyParent.Name = "rdBtnCopyOnlyParent";
            this.rdBtnCopyOnlyParent.UseVisualStyleBackColor = true;
            this.rdBtnCopyOnlyParent.CheckedChanged += new EventHandler(this.rdBtnCopyOnlyParent_CheckedChanged);
            // 
            // rdBtnCopyOnlyChild
            // 
            resources.ApplyResources(this.rdBtnCopyOnlyChild, "rdBtnCopyOnlyChild");
            this.rdBtnCopyOnlyChild.Name = "rdBtnCopyOnlyChild";
            this.rdBtnCopyOnlyChild.UseVisualStyleBackColor = true;
            this.rdBtnCopyOnlyChild.CheckedChanged += new EventHandler(this.rdBtnCopyOnlyChild_CheckedChanged);
            // 
            // dlgOpenExcelFile
            // 
            resources.ApplyResources(this.dlgOpenExcelFile, "dlgOpenExcelFile");
            this.dlgOpenExcelFile.Multiselect = true;
            // 
            // dlgSaveReport
            // 
            this.dlgSaveReport.FileName = "MLBLFReport";
            resources.ApplyResources(this.dlgSaveReport, "dlgSaveReport");
            // 
            // dlgFolderBrowser
            // 
            this.dlgFolderBrowser.RootFolder = Environment.SpecialFolder.MyComputer;
            this.dlgFolderBrowser.ShowNewFolderButton = false;
            // 
            // imageListChecked
            // 
            this.imageListChecked.ImageStream = (ImageListStreamer)resources.GetObject("imageListChecked.ImageStream");
            this.imageListChecked.TransparentColor = Color.Transparent;
            this.imageListChecked.Images.SetKeyName(0, "");
            this.imageListChecked.Images.SetKeyName(1, "");
            // 
            // imageListFolders
            // 
            this.imageListFolders.ImageStream = (ImageListStreamer)resources.GetObject("imageListFolders.ImageStream");
            this.imageListFolders.TransparentColor = Color.Transparent;
            this.imageListFolders.Images.SetKeyName(0, "Folder 2.bmp");
            this.imageListFolders.Images.SetKeyName(1, "Folder 2 Check.bmp");
            // 
            // cntxMenuManualRepair
            // 
            this.cntxMenuManualRepair.Items.AddRange(new ToolStripItem[] {
            this.manualRepairToolStripMenuItem});
            this.cntxMenuManualRepair.Name = "cntxMenuManualRepair";
            this.cntxMenuManualRepair.ShowImageMargin = false;
            resources.ApplyResources(this.cntxMenuManualRepair, "cntxMenuManualRepair");
            // 
            // manualRepairToolStripMenuItem
            // 
            this.manualRepairToolStripMenuItem.Name = "manualRepairToolStripMenuItem";
            resources.ApplyResources(this.manualRepairToolStripMenuItem, "manualRepairToolStripMenuItem");
            this.manualRepairToolStripMenuItem.Click += new EventHandler(this.manualRepairToolStripMenuItem_Click);
            // 
            // imageListLinksReport
            // 
            this.imageListLinksReport.ImageStream = (ImageListStreamer)resources.GetObject("imageListLinksReport.ImageStream");
            this.imageListLinksReport.TransparentColor = Color.Transparent;
            this.imageListLinksReport.Images.SetKeyName(0, "FileImage.bmp");
            this.imageListLinksReport.Images.SetKeyName(1, "link.bmp");
            this.imageListLinksReport.Images.SetKeyName(2, "broken_link.bmp");
            // 
            // dlgSelectNewFilename
            // 
            resources.ApplyResources(this.dlgSelectNewFilename, "dlgSelectNewFilename");
            // 
            // cntxMenuAltTextButton
            // 
            this.cntxMenuAltTextButton.Items.AddRange(new ToolStripItem[] {
            this.helpToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.registrationToolStripMenuItem,
            this.licenceAgreementToolStripMenuItem,
            this.internetHomepageToolStripMenuItem,
            this.toolStripSeparator1,
            this.languageToolStripMenuItem});
            this.cntxMenuAltTextButton.Name = "cntxMenuAltTextButton";
            this.cntxMenuAltTextButton.ShowItemToolTips = false;
            resources.ApplyResources(this.cntxMenuAltTextButton, "cntxMenuAltTextButton");
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Image = Properties.Resources.help_16;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.Click += new EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // registrationToolStripMenuItem
            // 
            this.registrationToolStripMenuItem.Image = Properties.Resources.key_16;
            this.registrationToolStripMenuItem.Name = "registrationToolStripMenuItem";
            resources.ApplyResources(this.registrationToolStripMenuItem, "registrationToolStripMenuItem");
            this.registrationToolStripMenuItem.Click += new EventHandler(this.registrationToolStripMenuItem_Click);
            // 
            // licenceAgreementToolStripMenuItem
            // 
            this.licenceAgreementToolStripMenuItem.Image = Properties.Resources.license_agreement_16;
            this.licenceAgreementToolStripMenuItem.Name = "licenceAgreementToolStripMenuItem";
            resources.ApplyResources(this.licenceAgreementToolStripMenuItem, "licenceAgreementToolStripMenuItem");
            this.licenceAgreementToolStripMenuItem.Click += new EventHandler(this.licenceAgreementToolStripMenuItem_Click);
            // 
            // internetHomepageToolStripMenuItem
            // 
            this.internetHomepageToolStripMenuItem.Image = Properties.Resources.web_page_16;
            this.internetHomepageToolStripMenuItem.Name = "internetHomepageToolStripMenuItem";
            resources.ApplyResources(this.internetHomepageToolStripMenuItem, "internetHomepageToolStripMenuItem");
            this.internetHomepageToolStripMenuItem.Click += new EventHandler(this.internetHomepageToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.russianToolStripMenuItem});
            this.languageToolStripMenuItem.Image = Properties.Resources.lang_16;
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            resources.ApplyResources(this.languageToolStripMenuItem, "languageToolStripMenuItem");
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // russianToolStripMenuItem
            // 
            this.russianToolStripMenuItem.Name = "russianToolStripMenuItem";
            resources.ApplyResources(this.russianToolStripMenuItem, "russianToolStripMenuItem");
            this.russianToolStripMenuItem.Click += new EventHandler(this.russianToolStripMenuItem_Click);
            // 
            // imageExcel
            // 
            this.imageExcel.ImageStream = (ImageListStreamer)resources.GetObject("imageExcel.ImageStream");
            this.imageExcel.TransparentColor = Color.Transparent;
            this.imageExcel.Images.SetKeyName(0, "Excel.ico");
            // 
            // wizard
            // 
            this.wizard.AltTextButtonEnabled = true;
            this.wizard.AltTextButtonVisible = true;
            this.wizard.Controls.Add(this.wizardPage1);
            this.wizard.Controls.Add(this.wizardPage9);
            this.wizard.Controls.Add(this.wizardPage8);
            this.wizard.Controls.Add(this.wizardPage7);
            this.wizard.Controls.Add(this.wizardPage6_1);
            this.wizard.Controls.Add(this.wizardPage6);
            this.wizard.Controls.Add(this.wizardPage5);
            this.wizard.Controls.Add(this.wizardPage4);
            this.wizard.Controls.Add(this.wizardPage3);
            this.wizard.Controls.Add(this.wizardPage2);
            resources.ApplyResources(this.wizard, "wizard");
            this.wizard.Modified = false;
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new PelriRia.Controls.Wizard.WizardPage[] {
            this.wizardPage1,
            this.wizardPage2,
            this.wizardPage3,
            this.wizardPage4,
            this.wizardPage5,
            this.wizardPage6,
            this.wizardPage6_1,
            this.wizardPage7,
            this.wizardPage8,
            this.wizardPage9});
            this.wizard.Load += new EventHandler(this.wizard_Load);
            this.wizard.altTextButton_ArrowClick += new EventHandler(this.wizard_altTextButton_ArrowClick);
            this.wizard.altTextButton_Click += new EventHandler(this.wizard_altTextButton_Click);
            // 
            // wizardPage9
            // 
            resources.ApplyResources(this.wizardPage9, "wizardPage9");
            this.wizardPage9.IsFinishPage = false;
            this.wizardPage9.Name = "wizardPage9";
            this.wizardPage9.ShowHelp += new EventHandler(this.wizardPage9_ShowHelp);
            // 
            // wizardPage8
            // 
            this.wizardPage8.Controls.Add(this.panel5);
            this.wizardPage8.Controls.Add(this.header7);
            resources.ApplyResources(this.wizardPage8, "wizardPage8");
            this.wizardPage8.IsFinishPage = false;
            this.wizardPage8.Name = "wizardPage8";
            this.wizardPage8.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage8_CloseFromNext);
            this.wizardPage8.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage8_CloseFromBack);
            this.wizardPage8.ShowHelp += new EventHandler(this.wizardPage8_ShowHelp);
            this.wizardPage8.ShowFromNext += new EventHandler(this.wizardPage8_ShowFromNext);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lvAfterCopyReport);
            this.panel5.Controls.Add(this.label10);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // lvAfterCopyReport
            // 
            resources.ApplyResources(this.lvAfterCopyReport, "lvAfterCopyReport");
            this.lvAfterCopyReport.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader18,
            this.columnHeader19,
            this.columnHeader20,
            this.columnHeader21,
            this.columnHeader22});
            this.lvAfterCopyReport.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvAfterCopyReport.MultiSelect = false;
            this.lvAfterCopyReport.Name = "lvAfterCopyReport";
            this.lvAfterCopyReport.ShowItemToolTips = true;
            this.lvAfterCopyReport.SmallImageList = this.imageListLinksReport;
            this.lvAfterCopyReport.UseCompatibleStateImageBehavior = false;
            this.lvAfterCopyReport.View = View.Details;
            // 
            // columnHeader18..22
            // 
            resources.ApplyResources(this.columnHeader18, "columnHeader18");
            resources.ApplyResources(this.columnHeader19, "columnHeader19");
            resources.ApplyResources(this.columnHeader20, "columnHeader20");
            resources.ApplyResources(this.columnHeader21, "columnHeader21");
            resources.ApplyResources(this.columnHeader22, "columnHeader22");
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // header7
            // 
            this.header7.BackColor = SystemColors.Control;
            this.header7.CausesValidation = false;
            resources.ApplyResources(this.header7, "header7");
            this.header7.Image = Properties.Resources.wizard_top;
            this.header7.Name = "header7";
            // 
            // wizardPage7
            // 
            this.wizardPage7.Controls.Add(this.splitContainer1);
            this.wizardPage7.Controls.Add(this.header6);
            resources.ApplyResources(this.wizardPage7, "wizardPage7");
            this.wizardPage7.IsFinishPage = false;
            this.wizardPage7.Name = "wizardPage7";
            this.wizardPage7.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage7_CloseFromNext);
            this.wizardPage7.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage7_CloseFromBack);
            this.wizardPage7.ShowHelp += new EventHandler(this.wizardPage7_ShowHelp);
            this.wizardPage7.ShowFromNext += new EventHandler(this.wizardPage7_ShowFromNext);
            // 
            // header6
            // 
            this.header6.BackColor = SystemColors.Control;
            this.header6.CausesValidation = false;
            resources.ApplyResources(this.header6, "header6");
            this.header6.Image = Properties.Resources.wizard_top;
            this.header6.Name = "header6";
            // 
            // wizardPage6_1
            // 
            this.wizardPage6_1.Controls.Add(this.panel7);
            this.wizardPage6_1.Controls.Add(this.header8);
            resources.ApplyResources(this.wizardPage6_1, "wizardPage6_1");
            this.wizardPage6_1.IsFinishPage = false;
            this.wizardPage6_1.Name = "wizardPage6_1";
            this.wizardPage6_1.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage6_1_CloseFromNext);
            this.wizardPage6_1.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage6_1_CloseFromBack);
            this.wizardPage6_1.ShowFromBack += new EventHandler(this.wizardPage6_1_ShowFromBack);
            this.wizardPage6_1.ShowHelp += new EventHandler(this.wizardPage6_1_ShowHelp);
            this.wizardPage6_1.ShowFromNext += new EventHandler(this.wizardPage6_1_ShowFromNext);
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.lvExcelRepairFiles);
            this.panel7.Controls.Add(this.label13);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // lvExcelRepairFiles
            // 
            resources.ApplyResources(this.lvExcelRepairFiles, "lvExcelRepairFiles");
            this.lvExcelRepairFiles.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader13,
            this.columnHeader14,
            this.columnHeader15,
            this.columnHeader11});
            this.lvExcelRepairFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvExcelRepairFiles.MultiSelect = false;
            this.lvExcelRepairFiles.Name = "lvExcelRepairFiles";
            this.lvExcelRepairFiles.ShowItemToolTips = true;
            this.lvExcelRepairFiles.SmallImageList = this.imageListLinksReport;
            this.lvExcelRepairFiles.UseCompatibleStateImageBehavior = false;
            this.lvExcelRepairFiles.View = View.Details;
            // 
            // columnHeader1, 13, 14, 15, 11
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            resources.ApplyResources(this.columnHeader13, "columnHeader13");
            resources.ApplyResources(this.columnHeader14, "columnHeader14");
            resources.ApplyResources(this.columnHeader15, "columnHeader15");
            resources.ApplyResources(this.columnHeader11, "columnHeader11");
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FlatStyle = FlatStyle.System;
            this.label13.Name = "label13";
            // 
            // header8
            // 
            this.header8.BackColor = SystemColors.Control;
            this.header8.CausesValidation = false;
            resources.ApplyResources(this.header8, "header8");
            this.header8.Image = Properties.Resources.wizard_top;
            this.header8.Name = "header8";
            // 
            // wizardPage6
            // 
            this.wizardPage6.Controls.Add(this.panel6);
            this.wizardPage6.Controls.Add(this.header5);
            resources.ApplyResources(this.wizardPage6, "wizardPage6");
            this.wizardPage6.IsFinishPage = false;
            this.wizardPage6.Name = "wizardPage6";
            this.wizardPage6.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage6_CloseFromNext);
            this.wizardPage6.ShowHelp += new EventHandler(this.wizardPage6_ShowHelp);
            this.wizardPage6.ShowFromNext += new EventHandler(this.wizardPage6_ShowFromNext);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.lvExcelPRERepairFiles);
            this.panel6.Controls.Add(this.lblRepairedFilesCount);
            this.panel6.Controls.Add(this.label2);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // lvExcelPRERepairFiles
            // 
            resources.ApplyResources(this.lvExcelPRERepairFiles, "lvExcelPRERepairFiles");
            this.lvExcelPRERepairFiles.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader17,
            this.columnHeader5});
            this.lvExcelPRERepairFiles.ContextMenuStrip = this.cntxMenuManualRepair;
            this.lvExcelPRERepairFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvExcelPRERepairFiles.MultiSelect = false;
            this.lvExcelPRERepairFiles.Name = "lvExcelPRERepairFiles";
            this.lvExcelPRERepairFiles.ShowItemToolTips = true;
            this.lvExcelPRERepairFiles.SmallImageList = this.imageListLinksReport;
            this.lvExcelPRERepairFiles.UseCompatibleStateImageBehavior = false;
            this.lvExcelPRERepairFiles.View = View.Details;
            this.lvExcelPRERepairFiles.SelectedIndexChanged += new EventHandler(this.lvExcelPRERepairFiles_SelectedIndexChanged);
            // 
            // columnHeader2, 3, 4, 17, 5
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            resources.ApplyResources(this.columnHeader17, "columnHeader17");
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // lblRepairedFilesCount
            // 
            resources.ApplyResources(this.lblRepairedFilesCount, "lblRepairedFilesCount");
            this.lblRepairedFilesCount.Name = "lblRepairedFilesCount";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // header5
            // 
            this.header5.BackColor = SystemColors.Control;
            this.header5.CausesValidation = false;
            resources.ApplyResources(this.header5, "header5");
            this.header5.Image = Properties.Resources.wizard_top;
            this.header5.Name = "header5";
            // 
            // wizardPage5
            // 
            this.wizardPage5.Controls.Add(this.tableLayoutPanel2);
            this.wizardPage5.Controls.Add(this.header4);
            resources.ApplyResources(this.wizardPage5, "wizardPage5");
            this.wizardPage5.IsFinishPage = false;
            this.wizardPage5.Name = "wizardPage5";
            this.wizardPage5.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage5_CloseFromNext);
            this.wizardPage5.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage5_CloseFromBack);
            this.wizardPage5.ShowHelp += new EventHandler(this.wizardPage5_ShowHelp);
            this.wizardPage5.ShowFromNext += new EventHandler(this.wizardPage5_ShowFromNext);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panel8, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel9, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel10, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tvFolderBrowser1);
            this.panel8.Controls.Add(this.label5);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // tvFolderBrowser1
            // 
            this.tvFolderBrowser1.CheckboxBehaviorMode = CheckboxBehaviorMode.None;
            this.tvFolderBrowser1.DataSource = null;
            resources.ApplyResources(this.tvFolderBrowser1, "tvFolderBrowser1");
            this.tvFolderBrowser1.DriveTypes = DriveTypes.LocalDisk | DriveTypes.NetworkDrive | DriveTypes.CompactDisc;
            this.tvFolderBrowser1.FullRowSelect = true;
            this.tvFolderBrowser1.HideSelection = false;
            this.tvFolderBrowser1.Name = "treeViewFolderBrowser1";
            this.tvFolderBrowser1.RootFolder = Environment.SpecialFolder.Desktop;
            this.tvFolderBrowser1.SelectedDirectories = (System.Collections.Specialized.StringCollection)resources.GetObject("tvFolderBrowser1.SelectedDirectories");
            this.tvFolderBrowser1.ShowLines = false;
            this.tvFolderBrowser1.ShowRootLines = false;
            this.tvFolderBrowser1.MouseUp += new MouseEventHandler(this.tvFolderBrowser1_MouseUp);
            this.tvFolderBrowser1.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvFolderBrowser1_NodeMouseClick);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.btnRemoveFolderFromList);
            this.panel9.Controls.Add(this.btnAddFolderToList);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // btnRemoveFolderFromList
            // 
            resources.ApplyResources(this.btnRemoveFolderFromList, "btnRemoveFolderFromList");
            this.btnRemoveFolderFromList.Name = "btnRemoveFolderFromList";
            this.btnRemoveFolderFromList.UseVisualStyleBackColor = true;
            this.btnRemoveFolderFromList.Click += new EventHandler(this.btnRemoveFolderFromList_Click);
            // 
            // btnAddFolderToList
            // 
            resources.ApplyResources(this.btnAddFolderToList, "btnAddFolderToList");
            this.btnAddFolderToList.Name = "btnAddFolderToList";
            this.btnAddFolderToList.UseVisualStyleBackColor = true;
            this.btnAddFolderToList.Click += new EventHandler(this.btnAddFolderToList_Click);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.lvSelectedFolders1);
            this.panel10.Controls.Add(this.label6);
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            // 
            // lvSelectedFolders1
            // 
            this.lvSelectedFolders1.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader12});
            resources.ApplyResources(this.lvSelectedFolders1, "lvSelectedFolders1");
            this.lvSelectedFolders1.FullRowSelect = true;
            this.lvSelectedFolders1.HeaderStyle = ColumnHeaderStyle.None;
            this.lvSelectedFolders1.HideSelection = false;
            this.lvSelectedFolders1.Name = "lvSelectedFolders1";
            this.lvSelectedFolders1.ShowItemToolTips = true;
            this.lvSelectedFolders1.Sorting = SortOrder.Ascending;
            this.lvSelectedFolders1.UseCompatibleStateImageBehavior = false;
            this.lvSelectedFolders1.View = View.Details;
            this.lvSelectedFolders1.KeyUp += new KeyEventHandler(this.lvSelectedFolders1_KeyUp);
            // 
            // columnHeader12
            // 
            resources.ApplyResources(this.columnHeader12, "columnHeader12");
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // header4
            // 
            this.header4.BackColor = SystemColors.Control;
            this.header4.CausesValidation = false;
            resources.ApplyResources(this.header4, "header4");
            this.header4.Image = Properties.Resources.wizard_top;
            this.header4.Name = "header4";
            // 
            // wizardPage4
            // 
            this.wizardPage4.Controls.Add(this.panel4);
            this.wizardPage4.Controls.Add(this.header3);
            resources.ApplyResources(this.wizardPage4, "wizardPage4");
            this.wizardPage4.IsFinishPage = false;
            this.wizardPage4.Name = "wizardPage4";
            this.wizardPage4.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage4_CloseFromNext);
            this.wizardPage4.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage4_CloseFromBack);
            this.wizardPage4.ShowHelp += new EventHandler(this.wizardPage4_ShowHelp);
            this.wizardPage4.ShowFromNext += new EventHandler(this.wizardPage4_ShowFromNext);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.lvReportAfterPatched);
            this.panel4.Controls.Add(this.lblPatchedFilesCount);
            this.panel4.Controls.Add(this.label3);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FlatStyle = FlatStyle.System;
            this.label8.Name = "label8";
            // 
            // lvReportAfterPatched
            // 
            resources.ApplyResources(this.lvReportAfterPatched, "lvReportAfterPatched");
            this.lvReportAfterPatched.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader16});
            this.lvReportAfterPatched.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvReportAfterPatched.MultiSelect = false;
            this.lvReportAfterPatched.Name = "lvReportAfterPatched";
            this.lvReportAfterPatched.ShowItemToolTips = true;
            this.lvReportAfterPatched.SmallImageList = this.imageListLinksReport;
            this.lvReportAfterPatched.UseCompatibleStateImageBehavior = false;
            this.lvReportAfterPatched.View = View.Details;
            // 
            // columnHeader6..10, 16
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            resources.ApplyResources(this.columnHeader16, "columnHeader16");
            // 
            // lblPatchedFilesCount
            // 
            resources.ApplyResources(this.lblPatchedFilesCount, "lblPatchedFilesCount");
            this.lblPatchedFilesCount.FlatStyle = FlatStyle.System;
            this.lblPatchedFilesCount.Name = "lblPatchedFilesCount";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FlatStyle = FlatStyle.System;
            this.label3.Name = "label3";
            // 
            // header3
            // 
            this.header3.BackColor = SystemColors.Control;
            this.header3.CausesValidation = false;
            resources.ApplyResources(this.header3, "header3");
            this.header3.Image = Properties.Resources.wizard_top;
            this.header3.Name = "header3";
            // 
            // wizardPage3
            // 
            this.wizardPage3.Controls.Add(this.panel3);
            this.wizardPage3.Controls.Add(this.header2);
            resources.ApplyResources(this.wizardPage3, "wizardPage3");
            this.wizardPage3.IsFinishPage = false;
            this.wizardPage3.Name = "wizardPage3";
            this.wizardPage3.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage3_CloseFromNext);
            this.wizardPage3.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage3_CloseFromBack);
            this.wizardPage3.ShowHelp += new EventHandler(this.wizardPage3_ShowHelp);
            this.wizardPage3.ShowFromNext += new EventHandler(this.wizardPage3_ShowFromNext);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.lvExcelLinkedFiles);
            this.panel3.Controls.Add(this.checkBoxShowOnlyBroken);
            this.panel3.Controls.Add(this.btnSaveReport);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FlatStyle = FlatStyle.System;
            this.label7.Name = "label7";
            // 
            // lvExcelLinkedFiles
            // 
            resources.ApplyResources(this.lvExcelLinkedFiles, "lvExcelLinkedFiles");
            this.lvExcelLinkedFiles.Columns.AddRange(new ColumnHeader[] {
            this.colSource,
            this.colPath,
            this.colType,
            this.colStatus,
            this.colComment});
            this.lvExcelLinkedFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvExcelLinkedFiles.MultiSelect = false;
            this.lvExcelLinkedFiles.Name = "lvExcelLinkedFiles";
            this.lvExcelLinkedFiles.ShowItemToolTips = true;
            this.lvExcelLinkedFiles.SmallImageList = this.imageListLinksReport;
            this.lvExcelLinkedFiles.UseCompatibleStateImageBehavior = false;
            this.lvExcelLinkedFiles.View = View.Details;
            // 
            // colSource, colPath, colType, colStatus, colComment
            // 
            resources.ApplyResources(this.colSource, "colSource");
            resources.ApplyResources(this.colPath, "colPath");
            resources.ApplyResources(this.colType, "colType");
            resources.ApplyResources(this.colStatus, "colStatus");
            resources.ApplyResources(this.colComment, "colComment");
            // 
            // checkBoxShowOnlyBroken
            // 
            resources.ApplyResources(this.checkBoxShowOnlyBroken, "checkBoxShowOnlyBroken");
            this.checkBoxShowOnlyBroken.Name = "checkBoxShowOnlyBroken";
            this.checkBoxShowOnlyBroken.UseVisualStyleBackColor = true;
            this.checkBoxShowOnlyBroken.CheckedChanged += new EventHandler(this.checkBoxShowOnlyBroken_CheckedChanged);
            // 
            // btnSaveReport
            // 
            resources.ApplyResources(this.btnSaveReport, "btnSaveReport");
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.UseVisualStyleBackColor = true;
            this.btnSaveReport.Click += new EventHandler(this.btnSaveReport_Click);
            // 
            // header2
            // 
            this.header2.BackColor = SystemColors.Control;
            this.header2.CausesValidation = false;
            resources.ApplyResources(this.header2, "header2");
            this.header2.Image = Properties.Resources.wizard_top;
            this.header2.Name = "header2";
            // 
            // wizardPage2
            // 
            this.wizardPage2.Controls.Add(this.panel1);
            this.wizardPage2.Controls.Add(this.header1);
            resources.ApplyResources(this.wizardPage2, "wizardPage2");
            this.wizardPage2.IsFinishPage = false;
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage2_CloseFromNext);
            this.wizardPage2.CloseFromBack += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage2_CloseFromBack);
            this.wizardPage2.ShowFromBack += new EventHandler(this.wizardPage2_ShowFromBack);
            this.wizardPage2.ShowHelp += new EventHandler(this.wizardPage2_ShowHelp);
            this.wizardPage2.ShowFromNext += new EventHandler(this.wizardPage2_ShowFromNext);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lvExcelFiles);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnAddFilesToList);
            this.panel1.Controls.Add(this.btnRemoveFileFromList);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lvExcelFiles
            // 
            resources.ApplyResources(this.lvExcelFiles, "lvExcelFiles");
            this.lvExcelFiles.Columns.AddRange(new ColumnHeader[] {
            this.colFilename,
            this.colPathname,
            this.colFileCreationDate});
            this.lvExcelFiles.FullRowSelect = true;
            this.lvExcelFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvExcelFiles.LargeImageList = this.imageExcel;
            this.lvExcelFiles.Name = "lvExcelFiles";
            this.lvExcelFiles.ShowItemToolTips = true;
            this.lvExcelFiles.SmallImageList = this.imageExcel;
            this.lvExcelFiles.UseCompatibleStateImageBehavior = false;
            this.lvExcelFiles.View = View.Details;
            this.lvExcelFiles.SelectedIndexChanged += new EventHandler(this.lvExcelFiles_SelectedIndexChanged);
            this.lvExcelFiles.KeyUp += new KeyEventHandler(this.lvExcelFiles_KeyUp);
            // 
            // colFilename, colPathname, colFileCreationDate
            // 
            resources.ApplyResources(this.colFilename, "colFilename");
            resources.ApplyResources(this.colPathname, "colPathname");
            resources.ApplyResources(this.colFileCreationDate, "colFileCreationDate");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = FlatStyle.System;
            this.label1.Name = "label1";
            // 
            // btnAddFilesToList
            // 
            resources.ApplyResources(this.btnAddFilesToList, "btnAddFilesToList");
            this.btnAddFilesToList.Name = "btnAddFilesToList";
            this.btnAddFilesToList.UseVisualStyleBackColor = true;
            this.btnAddFilesToList.Click += new EventHandler(this.btnAddFilesToList_Click);
            // 
            // btnRemoveFileFromList
            // 
            resources.ApplyResources(this.btnRemoveFileFromList, "btnRemoveFileFromList");
            this.btnRemoveFileFromList.Name = "btnRemoveFileFromList";
            this.btnRemoveFileFromList.UseVisualStyleBackColor = true;
            this.btnRemoveFileFromList.Click += new EventHandler(this.btnRemoveFileFromList_Click);
            // 
            // header1
            // 
            this.header1.BackColor = SystemColors.Control;
            this.header1.CausesValidation = false;
            resources.ApplyResources(this.header1, "header1");
            this.header1.Image = Properties.Resources.wizard_top;
            this.header1.Name = "header1";
            // 
            // wizardPage1
            // 
            this.wizardPage1.Controls.Add(this.infoPage);
            resources.ApplyResources(this.wizardPage1, "wizardPage1");
            this.wizardPage1.IsFinishPage = false;
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.CloseFromNext += new PelriRia.Controls.Wizard.PageEventHandler(this.wizardPage1_CloseFromNext);
            this.wizardPage1.ShowFromBack += new EventHandler(this.wizardPage1_ShowFromBack);
            this.wizardPage1.ShowHelp += new EventHandler(this.wizardPage1_ShowHelp);
            this.wizardPage1.ShowFromNext += new EventHandler(this.wizardPage1_ShowFromNext);
            // 
            // infoPage
            // 
            this.infoPage.BackColor = Color.White;
            this.infoPage.Controls.Add(this.panel2);
            resources.ApplyResources(this.infoPage, "infoPage");
            this.infoPage.Image = Properties.Resources.broken_links;
            this.infoPage.Name = "infoPage";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.checkBoxClearPatch);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.rdBtnCreateLinksReport);
            this.panel2.Controls.Add(this.rdBtnCopyMoveLinkFiles);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.rdBtnMarkLinkFiles);
            this.panel2.Controls.Add(this.rdBtnRepairLinks);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Name = "panel2";
            // 
            // checkBoxClearPatch
            // 
            resources.ApplyResources(this.checkBoxClearPatch, "checkBoxClearPatch");
            this.checkBoxClearPatch.Name = "checkBoxClearPatch";
            this.checkBoxClearPatch.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FlatStyle = FlatStyle.System;
            this.label4.Name = "label4";
            // 
            // rdBtnCreateLinksReport
            // 
            resources.ApplyResources(this.rdBtnCreateLinksReport, "rdBtnCreateLinksReport");
            this.rdBtnCreateLinksReport.Checked = true;
            this.rdBtnCreateLinksReport.Name = "rdBtnCreateLinksReport";
            this.rdBtnCreateLinksReport.TabStop = true;
            this.rdBtnCreateLinksReport.UseVisualStyleBackColor = true;
            this.rdBtnCreateLinksReport.CheckedChanged += new EventHandler(this.rdBtnCreateLinksReport_CheckedChanged);
            // 
            // rdBtnCopyMoveLinkFiles
            // 
            resources.ApplyResources(this.rdBtnCopyMoveLinkFiles, "rdBtnCopyMoveLinkFiles");
            this.rdBtnCopyMoveLinkFiles.Name = "rdBtnCopyMoveLinkFiles";
            this.rdBtnCopyMoveLinkFiles.UseVisualStyleBackColor = true;
            this.rdBtnCopyMoveLinkFiles.CheckedChanged += new EventHandler(this.rdBtnCopyMoveLinkFiles_CheckedChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // rdBtnMarkLinkFiles
            // 
            resources.ApplyResources(this.rdBtnMarkLinkFiles, "rdBtnMarkLinkFiles");
            this.rdBtnMarkLinkFiles.Name = "rdBtnMarkLinkFiles";
            this.rdBtnMarkLinkFiles.UseVisualStyleBackColor = true;
            this.rdBtnMarkLinkFiles.CheckedChanged += new EventHandler(this.rdBtnMarkLinkFiles_CheckedChanged);
            // 
            // rdBtnRepairLinks
            // 
            resources.ApplyResources(this.rdBtnRepairLinks, "rdBtnRepairLinks");
            this.rdBtnRepairLinks.Name = "rdBtnRepairLinks";
            this.rdBtnRepairLinks.UseVisualStyleBackColor = true;
            this.rdBtnRepairLinks.CheckedChanged += new EventHandler(this.rdBtnRepairLinks_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblDescription);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.FlatStyle = FlatStyle.System;
            this.lblDescription.Name = "lblDescription";
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "FormMain";
            this.Load += new EventHandler(this.FormMain_Load);
            this.FormClosed += new FormClosedEventHandler(this.FormMain_FormClosed);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.cntxMenuManualRepair.ResumeLayout(false);
            this.cntxMenuAltTextButton.ResumeLayout(false);
            this.wizard.ResumeLayout(false);
            this.wizardPage8.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.wizardPage7.ResumeLayout(false);
            this.wizardPage6_1.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.wizardPage6.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.wizardPage5.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.wizardPage4.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.wizardPage3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.wizardPage2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.wizardPage1.ResumeLayout(false);
            this.infoPage.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
