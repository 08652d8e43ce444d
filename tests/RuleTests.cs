/*
 * Checks three rules of the main form in isolation by calling its private methods through
 * reflection on the shared UI thread. The rules are the choice of a free file name, one link
 * record per id in a workbook's custom properties, and the trial's limit on how many workbooks and
 * links a report reads. Each test first starts the program so a trial licence and an Excel
 * application exist. It then builds its workbooks in a fresh folder before opening the wizard
 * form.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelriRia.FixBrokenLinksAddin;
using PelriRia.FixBrokenLinksAddin.Properties;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace FixBrokenLinks.Tests
{
    public class RuleTests
    {
        [Fact]
        public void GenerateNewFilenameTakesTheFirstFreeNumber()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string dir = Books.Folder("names");
                string book = Books.Make(Path.Combine(dir, "Book.xlsx"));
                Books.Make(Path.Combine(dir, "Book1.xlsx"));
                using (MainWizard w = new MainWizard())
                {
                    // With Book.xlsx and Book1.xlsx both taken, the suffix steps past 1 to give
                    // Book2.xlsx; Norm is applied because the returned path may spell its
                    // separators differently.
                    Assert.Equal(Path.Combine(dir, "Book2.xlsx"), Books.Norm((string)w.Call("GenerateNewFilename", book)));
                    string unused = Path.Combine(dir, "Other.xlsx");
                    // A name that is not taken comes back unchanged, with no number added.
                    Assert.Equal(unused, w.Call("GenerateNewFilename", unused));
                }
            });
        }

        [Fact]
        public void AddLinkIdToWorkbookKeepsOneRecordPerId()
        {
            Ui.Run(() =>
            {
                Excel.Application app = Ui.StartProgram();
                string dir = Books.Folder("records");
                string parent = Books.Make(Path.Combine(dir, "Parent.xlsx"));
                using (MainWizard w = new MainWizard())
                {
                    // The workbook is opened writable in the test's own application so the method
                    // can write custom properties into it.
                    Excel.Workbook wb = app.Workbooks.Open(parent, 0, false, Type.Missing, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                    Assert.True((bool)w.Call("AddLinkIdToWorkbook", wb, "/old/Book.xlsx", "ID1"));
                    // The same source and id in different letter case are refused, so both path
                    // and id compare without regard to case.
                    Assert.False((bool)w.Call("AddLinkIdToWorkbook", wb, "/OLD/book.xlsx", "id1"));
                    // A new path for an id already recorded is accepted and takes the place of the
                    // old one.
                    Assert.True((bool)w.Call("AddLinkIdToWorkbook", wb, "/new/Book.xlsx", "ID1"));
                    wb.Close(false, Type.Missing, Type.Missing);
                    // After closing without saving, exactly one property remains: BLFSRCID
                    // followed by the id, pointing to the latest path.
                    Assert.Equal(new[] { "BLFSRCIDID1=/new/Book.xlsx" }, Books.PropertiesOf(parent).Select(p => p.Key + "=" + p.Value));
                }
            });
        }

        [Fact]
        public void UnregisteredReadsTwoWorkbooksAndTwoLinksEach()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string dir = Books.Folder("trial");
                string[] links = Enumerable.Range(1, 3).Select(i => Path.Combine(dir, "L" + i + ".xlsx")).ToArray();
                // The three linked files are never created; only the link entries inside each
                // workbook matter here.
                string[] books = Enumerable.Range(1, 3).Select(i => Books.Make(Path.Combine(dir, "B" + i + ".xlsx"), links)).ToArray();
                using (MainWizard w = new MainWizard())
                {
                    w.Begin("rdBtnCreateLinksReport", books);
                    Hashtable table = w.Get<Hashtable>("htExcelFiles");
                    // Under the trial only the first two workbooks enter the table, and only two
                    // link targets appear across them, so the limit applies both to workbooks and
                    // to links per workbook.
                    Assert.Equal(new[] { books[0], books[1] }, table.Keys.Cast<string>().Where(k => k.Contains("/B")).OrderBy(k => k));
                    Assert.Equal(2, table.Keys.Cast<string>().Count(k => k.Contains("/L")));
                    // Only the first line of the trial message is matched, because the captured
                    // box text is the box's string fields joined by '|'.
                    Assert.Contains(Ui.Dialogs.Messages, m => m.Contains(Resources.TrialMsg.Split('\n')[0]));
                }
            });
        }
    }
}
