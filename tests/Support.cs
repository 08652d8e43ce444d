/*
 * Supplies the test harness: a single STA thread that runs each test body in turn inside a
 * temporary home folder, and a timer that closes message boxes and records their text. It also
 * gives reflection helpers for the main form's private members, a wrapper that shows the wizard
 * and drives its first two pages, and builders that write workbooks with external and OLE links
 * straight into Open XML. A test calls Ui.Run, then Ui.StartProgram to set up the licence and
 * add-in, then makes books with Books and drives a MainWizard. Books reads results back from disk
 * through new Excel instances. Parallel runs are turned off because the queue, the environment
 * variables and the Dialogs field are shared by the whole process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using PelriRia.FixBrokenLinksAddin;
using PelriRia.Licensing;
using X = DocumentFormat.OpenXml.Spreadsheet;
using Excel = Microsoft.Office.Interop.Excel;
using Core = Microsoft.Office.Core;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FixBrokenLinks.Tests
{
    /// <summary>
    /// Runs the tests' window work on one UI thread, as the program has, with the user's folders
    /// (licence, settings) in a fresh temporary home.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Work for the UI thread; the thread started in the static constructor takes items one at
        /// a time in order, so test bodies never overlap on it.
        /// </summary>
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        /// <summary>
        /// A new folder per test process, so licence and settings files from earlier runs are not
        /// found.
        /// </summary>
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "fbl-tests-" + Guid.NewGuid().ToString("N"));

        static Ui()
        {
            Directory.CreateDirectory(Home);
            // HOME and the XDG variables are redirected when Ui is first used, so special folders
            // such as ApplicationData resolve inside Home.
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
            // The consuming loop blocks while the queue is empty and never ends; as a background
            // thread it does not keep the process alive when the tests finish.
            Thread thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            // Windows Forms and COM automation need a single-threaded apartment, and the apartment
            // must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The current test's answers to message boxes and dialogs.</summary>
        public static Dialogs Dialogs;

        /// <summary>
        /// Queues the action on the UI thread and blocks the caller until it ends, with a fresh
        /// Dialogs answering windows meanwhile. An exception from the action is rethrown on the
        /// calling thread with its original stack trace.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            queue.Add(() =>
            {
                // Dialogs is created on the UI thread so its Forms timer ticks there whenever the
                // action pumps messages.
                Dialogs = new Dialogs();
                try { action(); }
                catch (Exception ex) { error = ex; }
                finally { Dialogs.Dispose(); done.Set(); }
            });
            // After two minutes the test fails with the names and titles of the forms last seen
            // open, which shows which window the flow is waiting on.
            if (!done.Wait(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("the UI thread did not finish; open: " + string.Join(", ", Dialogs.Open));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Processes window messages every 10 ms until the condition holds or 15 seconds pass; on
        /// timeout it returns without error, so callers check the state themselves.
        /// </summary>
        public static void Pump(Func<bool> until)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.Elapsed < TimeSpan.FromSeconds(15))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>The program's start after the licence step: the trial begun as its wizard begins it.</summary>
        public static Excel.Application StartProgram()
        {
            // Follows the program's start order: the add-in is initialised, its licence loaded,
            // the trial started, and only then is an Excel application created and connected. The
            // assertion stops the test early when no licence resulted.
            AddinManager.Initialize();
            AddinManager.InitLicense();
            MlLicenseManager.StartTrial();
            Excel.Application app = new Excel.Application();
            Xunit.Assert.NotNull(AddinManager.GetLicense());
            AddinManager.Connect(app);
            return app;
        }

        public static string LicenseFile
        {
            get
            {
                // The licence file's place under ApplicationData, which the static constructor has
                // pointed inside Home.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PelriRia",
                    "FixBrokenLinks-0500ceb4a4cf4755b63373f70bf24928.lic");
            }
        }
    }

    /// <summary>
    /// Answers the windows a flow opens while it runs: message boxes are closed and their text
    /// kept; any other new window goes to the handler.
    /// </summary>
    class Dialogs : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer, so Answer runs on the UI thread about every 100 ms while messages
        /// are pumped.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// Forms already answered, so a box is recorded only once and a handled form is not passed
        /// to Handler again.
        /// </summary>
        private readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Name and title of each form open at the last tick; Run uses this list in its timeout
        /// message.
        /// </summary>
        public readonly List<string> Open = new List<string>();

        /// <summary>Gets each new window that is not a message box; true when it was answered.</summary>
        public Func<Form, bool> Handler;

        public Dialogs()
        {
            timer.Tick += delegate { Answer(); };
            timer.Start();
        }

        /// <summary>
        /// On each tick, hidden or already seen forms are skipped and message boxes are closed once
        /// their text is recorded. Every other form goes to Handler, which is asked again on later
        /// ticks until it returns true.
        /// </summary>
        private void Answer()
        {
            Open.Clear();
            // A copy of the list is taken because closing a form changes Application.OpenForms
            // during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                Open.Add(f.GetType().Name + " '" + f.Text + "'");
                if (!f.Visible || seen.Contains(f))
                    continue;
                // Message boxes are recognised by a type name that contains MessageBox.
                if (f.GetType().FullName.Contains("MessageBox"))
                {
                    seen.Add(f);
                    // The box text is read from every non-public string field of the form and
                    // joined with '|', so tests match message text with Contains rather than
                    // equality.
                    Messages.Add(string.Join("|", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f))));
                    Console.Error.WriteLine("message box: " + Messages.Last());
                    f.Close();
                }
                else if (Handler != null && Handler(f))
                {
                    seen.Add(f);
                }
            }
        }

        /// <summary>
        /// Stopping the timer ends answering for this test; Run calls this before the next test
        /// makes its own Dialogs.
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }

    static class Reflect
    {
        /// <summary>
        /// Reads an instance field, public or not, by name; an unknown name makes GetField return
        /// null, so the call throws NullReferenceException.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes an instance method, public or not, by name, letting the argument types choose
        /// the overload.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            try
            {
                return o.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, o, args);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the target's own exception with its stack trace instead of the
                // reflection wrapper; the throw after it only satisfies the compiler, as Throw
                // does not return.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    /// <summary>FormMain shown as the program shows it, with its wizard on page 1.</summary>
    class MainWizard : IDisposable
    {
        /// <summary>
        /// Created together with the wrapper, so the constructor can fetch the wizard field before
        /// the form is shown.
        /// </summary>
        public readonly FormMain Form = new FormMain();
        public readonly PelriRia.Controls.Wizard.Wizard Wizard;

        public MainWizard()
        {
            Wizard = Get<PelriRia.Controls.Wizard.Wizard>("wizard");
            // Pumps after Show until the wizard reports a current page, so tests start on a loaded
            // form; after 15 seconds it carries on regardless.
            Form.Show();
            Ui.Pump(() => Wizard.CurrentPage != null);
        }

        public T Get<T>(string name) { return Reflect.Field<T>(Form, name); }

        public object Call(string name, params object[] args) { return Reflect.Call(Form, name, args); }

        /// <summary>
        /// Name of the wizard's current page, which tests compare with names such as wizardPage3.
        /// </summary>
        public string Page { get { return Wizard.CurrentPage.Name; } }

        /// <summary>Page 1 with the action's button, page 2 with the workbooks, then Next.</summary>
        public void Begin(string action, params string[] workbooks)
        {
            // The radio button picks the action that the wizard's later pages carry out.
            Get<RadioButton>(action).Checked = true;
            Wizard.Next();
            foreach (string wb in workbooks)
                Call("AddFileToListVewExcelFiles", wb);
            // Modified is set by hand after the files are added through the private method; the
            // Next that follows then runs the chosen action on them.
            Wizard.Modified = true;
            Wizard.Next();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }

    /// <summary>Workbooks as a user makes them, with external workbook links and OLE links.</summary>
    static class Books
    {
        public static string Folder(string name)
        {
            // A random eight-character folder under Home/work keeps each test's files apart even
            // when folder names repeat.
            string dir = Path.Combine(Ui.Home, "work", Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a minimal one-sheet workbook as an Open XML package, with one external link part
        /// for each entry in links and in oleLinks. When id is given, the file is then opened in
        /// Excel to store it as the BLFID custom property. Returns the path.
        /// </summary>
        public static string Make(string path, string[] links = null, string[] oleLinks = null, string id = null)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart wb = doc.AddWorkbookPart();
                WorksheetPart ws = wb.AddNewPart<WorksheetPart>();
                ws.Worksheet = new X.Worksheet(new X.SheetData());
                wb.Workbook = new X.Workbook(new X.Sheets(new X.Sheet { Name = "Sheet1", SheetId = 1, Id = wb.GetIdOfPart(ws) }));
                X.ExternalReferences refs = new X.ExternalReferences();
                foreach (string link in links ?? new string[0])
                {
                    ExternalWorkbookPart part = wb.AddNewPart<ExternalWorkbookPart>();
                    // Each external part has its own relationships, so every part can reuse the id
                    // rId1 for its target.
                    part.ExternalLink = new X.ExternalLink(new X.ExternalBook { Id = "rId1" });
                    // The target becomes an absolute file URI, so link paths given here must be
                    // full paths.
                    part.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath", new Uri(link), "rId1");
                    refs.AppendChild(new X.ExternalReference { Id = wb.GetIdOfPart(part) });
                }
                foreach (string link in oleLinks ?? new string[0])
                {
                    ExternalWorkbookPart part = wb.AddNewPart<ExternalWorkbookPart>();
                    // An OLE link to Sheet1 of the target with a workbook ProgId; Excel lists it
                    // among its OLE links as ProgId|path!Sheet1.
                    part.ExternalLink = new X.ExternalLink(new X.OleLink(new X.OleItems(new X.OleItem { Name = "Sheet1" })) { Id = "rId1", ProgId = "Excel.Sheet.12" });
                    part.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject", new Uri(link), "rId1");
                    refs.AppendChild(new X.ExternalReference { Id = wb.GetIdOfPart(part) });
                }
                // The externalReferences element is added only when there is at least one link, so
                // plain books carry none.
                if (refs.HasChildren)
                    wb.Workbook.AppendChild(refs);
            }
            if (id != null)
            {
                // The custom property is written through Excel rather than Open XML, after the
                // package has been closed.
                Excel.Workbook w = Open(path, false);
                Properties(w).Add("BLFID", true, Core.MsoDocProperties.msoPropertyTypeString, Type.Missing, id);
                w.Save();
                w.Close(false, Type.Missing, Type.Missing);
            }
            return path;
        }

        public static Excel.Workbook Open(string path, bool readOnly = true)
        {
            // Each call starts a new Excel application, so reads here see the file as saved on
            // disk. Links are not updated (0), read-only recommendations are ignored, and no
            // notify or recent-file entry is made.
            return new Excel.Application().Workbooks.Open(path, 0, readOnly, Type.Missing, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
        }

        public static Core.DocumentProperties Properties(Excel.Workbook wb)
        {
            return (Core.DocumentProperties)wb.CustomDocumentProperties;
        }

        /// <summary>Custom property name to link source (or value) as a new Open reads them.</summary>
        public static Dictionary<string, string> PropertiesOf(string path)
        {
            Excel.Workbook wb = Open(path);
            // Each property maps to its link source when it has one, otherwise to its value as
            // text, so link records can be compared with plain paths.
            return Properties(wb).Cast<Core.DocumentProperty>().ToDictionary(p => p.Name, p => p.LinkSource ?? Convert.ToString(p.Value));
        }

        public static string[] LinksOf(string path, Excel.XlLink kind = Excel.XlLink.xlExcelLinks)
        {
            // LinkSources returns null when the workbook has no links of that kind, which becomes
            // an empty array. Only Excel links are normalised, since OLE entries hold more than a
            // path. The result is sorted.
            string[] links = (string[])Open(path).LinkSources(kind);
            if (links == null)
                return new string[0];
            return links.Select(s => kind == Excel.XlLink.xlExcelLinks ? Norm(s) : s).OrderBy(s => s).ToArray();
        }

        /// <summary>A path as this file system spells it; the code joins folders with '\'.</summary>
        public static string Norm(string path)
        {
            // Backslashes become '/' and GetFullPath makes the path absolute and collapses '..'
            // parts, so a path built with '..' compares equal to its plain form.
            return Path.GetFullPath(path.Replace('\\', '/'));
        }

        /// <summary>The folder's node in a folder tree, reached by expanding from Computer.</summary>
        public static PelriRia.Windows.Forms.TreeNodePath Node(TreeView tree, string folder)
        {
            // Starts from the root's first child whose path begins with '::', expands it and takes
            // its first child as the start of the absolute path. It then expands one level for
            // each '/'-separated part, matching node text exactly; a part that is not found makes
            // First throw.
            TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => ((PelriRia.Windows.Forms.TreeNodePath)n).Path.StartsWith("::"));
            node.Expand();
            node = node.Nodes[0];
            foreach (string part in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
            }
            return (PelriRia.Windows.Forms.TreeNodePath)node;
        }
    }
}
