/*
 * Drives whole wizard flows the way a user would: building the workbook list, the links report,
 * marking link files with ids, repairing moved links, and copying or moving linked files. Each
 * test opens the form on page 1 and picks an action and workbooks through MainWizard.Begin. It
 * then checks the page reached, the lists the form shows, and the resulting workbooks as read back
 * from disk through Books. Flows return to page 1 with one more Next from their last page, and
 * options set on the form stay set for the next run within the same test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelriRia.FixBrokenLinksAddin.Properties;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace FixBrokenLinks.Tests
{
    public class WizardJobTests
    {
        [Fact]
        public void WorkbookListRejectsCaseDuplicatesAndRemovingSelectsTheNeighbour()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string dir = Books.Folder("list");
                string a = Books.Make(Path.Combine(dir, "a.xlsx")), b = Books.Make(Path.Combine(dir, "b.xlsx")), c = Books.Make(Path.Combine(dir, "c.xlsx"));
                using (MainWizard w = new MainWizard())
                {
                    // Moves to page 2, where the workbook list is, without choosing an action
                    // first.
                    w.Wizard.Next();
                    // The upper-cased copy of a is refused as a duplicate, so the list compares
                    // paths without regard to case and holds three items.
                    foreach (string f in new[] { a, a.ToUpperInvariant(), b, c })
                        w.Call("AddFileToListVewExcelFiles", f);
                    ListView list = w.Get<ListView>("lvExcelFiles");
                    Assert.Equal(3, list.Items.Count);

                    list.Items[1].Selected = true;
                    // Removing b, the second item, leaves a and c, and the selection moves to the
                    // item before it, a at index 0.
                    w.Call("btnRemoveFileFromList_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { a, c }, list.Items.Cast<ListViewItem>().Select(i => (string)i.Tag));
                    Assert.True(list.Items[0].Selected);
                }
            });
        }

        [Fact]
        public void LinksReportShowsStatesFiltersBrokenAndSavesText()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string dir = Books.Folder("report");
                string child = Books.Make(Path.Combine(dir, "Child.xlsx"));
                string missing = Path.Combine(dir, "Missing.xlsx");
                // The parent has an Excel link to an existing child and an OLE link to a file that
                // is never made.
                string parent = Books.Make(Path.Combine(dir, "Parent.xlsx"), new[] { child }, new[] { missing });
                using (MainWizard w = new MainWizard())
                {
                    w.Begin("rdBtnCreateLinksReport", parent);
                    Assert.Equal("wizardPage3", w.Page);
                    ListView report = w.Get<ListView>("lvExcelLinkedFiles");
                    // The fourth column holds each link's state: OK for the child, and the
                    // not-found text naming the file for the missing one.
                    Assert.Equal(new[] { "Child.xlsx " + Resources.OK, "Missing.xlsx " + string.Format(Resources.SourceNotFound, "Missing.xlsx") },
                        report.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[3].Text).OrderBy(s => s));

                    // Ticking the box filters the list at once, leaving only the broken link.
                    w.Get<CheckBox>("checkBoxShowOnlyBroken").Checked = true;
                    Assert.Equal(new[] { "Missing.xlsx" }, report.Items.Cast<ListViewItem>().Select(i => i.Text));

                    string saved = Path.Combine(dir, "report.txt");
                    // The tab-separated text starts with a title line, has the workbook's path on
                    // its seventh line and one state-and-path line per link after that. The OK
                    // link is still written although the view hides it.
                    w.Call("SaveReport", saved, Excel.XlFileFormat.xlTextWindows);
                    string[] lines = File.ReadAllLines(saved);
                    Assert.Equal("Fix Broken Links for Excel", lines[0]);
                    Assert.Equal(parent, lines[6]);
                    Assert.Equal(new[] { Resources.OK + "\t" + child, string.Format(Resources.SourceNotFound, "Missing.xlsx") + "\t" + missing }, lines.Skip(7).Take(2).OrderBy(s => s));
                    // Saving ends with a message naming the folder and the file.
                    Assert.Contains(Ui.Dialogs.Messages, m => m.Contains(string.Format(Resources.ReportSavedMsg, dir, "report.txt")));
                }
            });
        }

        [Fact]
        public void MarkingStampsFilesAndRecordsLinksAndTheClearBoxRemovesAll()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string dir = Books.Folder("mark");
                // An upper-case GUID, stamped on one child beforehand as if from an earlier
                // marking.
                string earlier = Guid.NewGuid().ToString().ToUpper();
                string stamped = Books.Make(Path.Combine(dir, "Stamped.xlsx"), id: earlier);
                string fresh = Books.Make(Path.Combine(dir, "Fresh.xlsx"));
                string parent = Books.Make(Path.Combine(dir, "Parent.xlsx"), new[] { stamped, fresh });
                using (MainWizard w = new MainWizard())
                {
                    // Marking keeps the existing id, stamps a new one on the child without one,
                    // gives the parent its own BLFID, and records each child's path under BLFSRCID
                    // plus that child's id.
                    w.Begin("rdBtnMarkLinkFiles", parent);
                    Assert.Equal("wizardPage4", w.Page);

                    var p = Books.PropertiesOf(parent);
                    string freshId = Books.PropertiesOf(fresh)["BLFID"];
                    Assert.Equal(earlier, Books.PropertiesOf(stamped)["BLFID"]);
                    Assert.True(p.ContainsKey("BLFID"));
                    Assert.Equal(stamped, p["BLFSRCID" + earlier]);
                    Assert.Equal(fresh, p["BLFSRCID" + freshId]);

                    // Next from page 4 goes back to page 1; with the clear box ticked, the same
                    // action then removes the properties instead.
                    w.Wizard.Next();
                    Assert.Equal("wizardPage1", w.Page);
                    w.Get<CheckBox>("checkBoxClearPatch").Checked = true;
                    w.Begin("rdBtnMarkLinkFiles", parent);
                    // Every property is gone from the parent and both children, including the id
                    // stamped beforehand.
                    foreach (string f in new[] { parent, stamped, fresh })
                        Assert.Empty(Books.PropertiesOf(f));
                }
            });
        }

        [Fact]
        public void RepairFindsMovedFilesByIdThenByNameAndRewritesTheLinks()
        {
            Ui.Run(() =>
            {
                Excel.Application app = Ui.StartProgram();
                string dir = Books.Folder("repair"), moved = Books.Folder("moved"), other = Books.Folder("other"), gone = Books.Folder("gone");
                string a = Books.Make(Path.Combine(dir, "A.xlsx"));
                // The parent links to A and has an OLE link to B, which does not exist yet.
                string parent = Books.Make(Path.Combine(dir, "Parent.xlsx"), new[] { a }, new[] { Path.Combine(dir, "B.xlsx") });
                using (MainWizard w = new MainWizard())
                {
                    // Marking first gives A an id, so it can still be found after a rename.
                    w.Begin("rdBtnMarkLinkFiles", parent);
                    w.Wizard.Next();

                    string renamed = Path.Combine(moved, "Renamed.xlsx");
                    // A is renamed into another folder, and files named A.xlsx and B.xlsx are made
                    // there. The search must take the renamed file by its id over the same-named
                    // A, and B by name since B has no id.
                    File.Move(a, renamed);
                    Books.Make(Path.Combine(moved, "B.xlsx"));
                    Books.Make(Path.Combine(moved, "A.xlsx"));

                    w.Begin("rdBtnRepairLinks", parent);
                    Assert.Equal("wizardPage5", w.Page);
                    TreeView tree = w.Get<TreeView>("tvFolderBrowser1");
                    ListView folders = w.Get<ListView>("lvSelectedFolders1");
                    // Folders are added by selecting their tree nodes; other is then removed again
                    // so that only moved is searched.
                    foreach (string f in new[] { other, moved })
                    {
                        tree.SelectedNode = Books.Node(tree, f);
                        w.Call("btnAddFolderToList_Click", null, EventArgs.Empty);
                    }
                    folders.Items.Cast<ListViewItem>().First(i => i.Text == other).Selected = true;
                    w.Call("btnRemoveFolderFromList_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { moved }, folders.Items.Cast<ListViewItem>().Select(i => i.Text));

                    // A file the search reads that the user has open in Excel stays open.
                    Excel.Workbook mine = app.Workbooks.Open(renamed, 0, false, Type.Missing, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                    w.Wizard.Next();
                    Assert.Equal("wizardPage6", w.Page);
                    // The same COM object is still in the application's collection, so the search
                    // neither closed nor reopened it.
                    Assert.Same(mine, app.Workbooks["Renamed.xlsx"]);
                    mine.Close(false, Type.Missing, Type.Missing);
                    ListView found = w.Get<ListView>("lvExcelPRERepairFiles");
                    // The fifth column holds the path that was found, passed through Norm because
                    // of its separators.
                    Assert.Equal(new[] { "A.xlsx " + renamed, "B.xlsx " + Path.Combine(moved, "B.xlsx") },
                        found.Items.Cast<ListViewItem>().Select(i => i.Text + " " + Books.Norm(i.SubItems[4].Text)).OrderBy(s => s));

                    // This Next carries out the repair, rewriting both the Excel link and the OLE
                    // link in the parent.
                    w.Wizard.Next();
                    Assert.Equal("wizardPage6_1", w.Page);
                    Assert.Equal(new[] { renamed }, Books.LinksOf(parent));
                    Assert.Equal(new[] { "Excel.Sheet.12|" + Path.Combine(moved, "B.xlsx") + "!Sheet1" }, Books.LinksOf(parent, Excel.XlLink.xlOLELinks));

                    // A search folder that is gone is reported, and the search closes its progress.
                    File.Delete(renamed);
                    // Next from the repair's last page returns to page 1 for a second run.
                    w.Wizard.Next();
                    w.Begin("rdBtnRepairLinks", parent);
                    tree.SelectedNode = Books.Node(tree, gone);
                    w.Call("btnAddFolderToList_Click", null, EventArgs.Empty);
                    // The folder is deleted after it was added to the list, so the search meets a
                    // folder that is missing.
                    Directory.Delete(gone);
                    w.Wizard.Next();
                    // The flow still reaches the results page, a message names the missing folder,
                    // and no progress form is left open.
                    Assert.Equal("wizardPage6", w.Page);
                    Assert.Contains(Ui.Dialogs.Messages, m => m.Contains(gone));
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "FormProgress");
                }
            });
        }

        [Fact]
        public void CopyMovesLinksWithTheCopiesRenamesOnClashAndDeletesOnlyCopiedOriginals()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string src = Books.Folder("src");
                string child = Books.Make(Path.Combine(src, "Child.xlsx"));
                string parent = Books.Make(Path.Combine(src, "Parent.xlsx"), new[] { child });
                string d1 = Books.Folder("dest"), d2 = Books.Folder("clash"), d3 = Books.Folder("move");
                string shortcut = Path.Combine(src, "..", "shortcut");
                // A symbolic link to dest, made with the ln command, checks that a destination
                // chosen through a link receives the files in its target.
                System.Diagnostics.Process.Start("ln", "-s " + d1 + " " + shortcut).WaitForExit();
                Books.Make(Path.Combine(d2, "Child.xlsx"));
                using (MainWizard w = new MainWizard())
                {
                    // Runs the copy action for the parent into dest: page 7 picks the folder in
                    // its tree, and the two Nexts from there carry out the copy.
                    Action<string> copyTo = dest =>
                    {
                        w.Begin("rdBtnCopyMoveLinkFiles", parent);
                        Assert.Equal("wizardPage7", w.Page);
                        TreeView tree = w.Get<TreeView>("tvFolderBrowser2");
                        tree.SelectedNode = Books.Node(tree, dest);
                        w.Wizard.Next();
                        Assert.Equal("wizardPage8", w.Page);
                        w.Wizard.Next();
                    };

                    copyTo(Books.Norm(shortcut));
                    // Through the shortcut the copies land in dest, and the copied parent links to
                    // the copied child there.
                    Assert.Equal(new[] { Path.Combine(d1, "Child.xlsx") }, Books.LinksOf(Path.Combine(d1, "Parent.xlsx")));

                    // With automatic rename, the Child.xlsx already in clash makes the copy
                    // Child1.xlsx, and the copied parent's link follows the new name.
                    w.Get<RadioButton>("rdBtnAutomaticRenameFiles").Checked = true;
                    copyTo(d2);
                    Assert.Equal(new[] { Path.Combine(d2, "Child1.xlsx") }, Books.LinksOf(Path.Combine(d2, "Parent.xlsx")));

                    // Copying only the child, with deletion after copying, moves it: the original
                    // child is deleted, the parent stays in place and is not copied, and its link
                    // now points to the child in move.
                    w.Get<RadioButton>("rdBtnCopyOnlyChild").Checked = true;
                    w.Get<CheckBox>("checkBoxDeleteSourceAfterCopy").Checked = true;
                    copyTo(d3);
                    Assert.False(File.Exists(child));
                    Assert.True(File.Exists(parent));
                    Assert.False(File.Exists(Path.Combine(d3, "Parent.xlsx")));
                    Assert.Equal(new[] { Path.Combine(d3, "Child.xlsx") }, Books.LinksOf(parent));
                }
            });
        }
    }
}
