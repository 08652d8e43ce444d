/*
 * Acts as the add-in's static hub around one Excel instance, its single-instance mutex, per-user
 * settings and licensing. A host obtains Excel through CreateApplication, stores it with Connect,
 * and Disconnect later clears it; the workbook and version helpers read that stored object.
 * IsAlreadyStarted takes a machine-wide named mutex that Close releases. InitLicense configures
 * MlLicenseManager before GetLicense loads the license, runs the trial or expiry wizards and sets
 * Registered. The Language setting drives the UI thread culture in Initialize and GetLicense.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using PelriRia.Licensing;
using PelriRia.Tools;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using PelriRia.FixBrokenLinksAddin.Properties;

namespace PelriRia.FixBrokenLinksAddin
{
    /// <summary>
    /// Provides core functionality of the Addin
    /// </summary>
    public static class AddinManager
    {   
        #region Private fields

        private static Exception lastException;
        /// <summary>
        /// Set by Initialize so settings are loaded and the culture applied once per process.
        /// </summary>
        private static bool init;
        /// <summary>
        /// Set by Connect and cleared by Disconnect; every Excel helper below reads it through
        /// AppExcel.
        /// </summary>
        private static Excel.Application appExcel;
        private static bool registered;        
        private static bool connected;
        /// <summary>
        /// Holds the named mutex from a successful IsAlreadyStarted until Close releases it.
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// Created when the type initializes, so Language can be read or written before Initialize
        /// has loaded the stored values.
        /// </summary>
        private static MLProductSettings userSettings = new MLProductSettings();
        #endregion Private fields

        #region Public methods
        /// <summary>
        /// Initialize the addin. Loads settings, enviroment, etc
        /// </summary>
        public static void Initialize()
        {
            // Later calls return at once, so a changed Language is not reapplied here.
            if (!init)
            {
                userSettings.Load();
                // changing language
                try
                {
                    // An unknown culture name makes the CultureInfo constructor throw; the
                    // exception is swallowed and the UI culture stays as it was, yet init is still
                    // set.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(Language);
                }
                catch (Exception ex)
                {
                    string s = ex.Message;
                }
                init = true;
            }
        }

        /// <summary>
        /// Gets a reference to the AppExcel application object
        /// </summary>
        public static Excel.Application AppExcel
        {
            get { return appExcel; }
        }

        /// <summary>
        /// Gets whether the applcation is registered
        /// </summary>
        public static bool Registered
        {
            get { return registered; }
        }

        /// <summary>
        /// Connects the application
        /// </summary>
        /// <param name="application">Current AppExcel object</param>
        public static void Connect(Excel.Application application)
        {
            // No null check: IsConnected reports this flag, not whether a usable application
            // reference is stored.
            appExcel = application;
            connected = true;
        }

        /// <summary>
        /// Disconnects the application
        /// </summary>
        public static void Disconnect()
        {
            appExcel = null;
            connected = false;
        }

        /// <summary>
        /// Gets whether the application is connected
        /// </summary>
        public static bool IsConnected
        {
            get { return connected; }
        }

        /// <summary>
        /// Determines whether the other instance of the addin is already running
        /// </summary>
        /// <returns></returns>
        public static bool IsAlreadyStarted()
        {
            bool createdNew = true;
            bool status = false;
            try
            {
                // The first argument asks for initial ownership, and status receives whether this
                // call created the mutex. The Global prefix makes the name visible across all
                // sessions on the machine, so a second instance finds the existing mutex with
                // status false.
                mutex = new Mutex(createdNew, @"Global\DFA5EA95-1E04-472f-88B2-E36AD277D74D", out status);
                if (!createdNew || !status)
                {
                    MessageBox.Show(Resources.AlreadyStarted,
                        Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);;
                    // The handle is closed without release because this instance never owned the
                    // mutex, and the null field keeps Close from touching it.
                    mutex.Close();
                    mutex = null;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // On any error the user is told, but false is returned, so startup continues as if
                // no other instance were running.
                MessageBox.Show(ex.Message, Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Closes the addin
        /// </summary>
		public static void Close()
		{
			try
			{
                if (mutex != null)
                {
                    // Releases the ownership taken at creation so another instance can later
                    // start. Exceptions are swallowed, so Close never throws.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
			}
			catch ( System.Exception ex)
			{
				string s = ex.Message;
			}
		}

        /// <summary>
        /// Creates current AppExcel object, if Excel is allready running it uses its current object
        /// </summary>
        /// <returns>Current AppExcel object</returns>
        public static Excel.Application CreateApplication()
        {
            string excelProgID = "Excel.Application";
            Excel.Application app = null;
            try
            {
                // getting active (running) application
                app = (Excel.Application)Marshal.GetActiveObject(excelProgID);
            }
            catch (System.Exception)
            {
                app = null;
            }
            
            // the app isn't running - starting new app
            if (app == null)
            {
                try
                {
                    // Starts a new Excel process through COM.
                    app = new Excel.Application();
                }
                catch (System.Exception ex)
                {
                    app = null;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(ex.Source);
                    sb.AppendLine("---");
                    sb.AppendLine(ex.Message);

                    // Returns null after showing the error, so callers must check the result
                    // before calling Connect.
                    MessageBox.Show(sb.ToString(), "Fix Broken Links for Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return app;
        }

        /// <summary>
        /// Gets Excel version
        /// </summary>
        /// <returns>Excel version</returns>
        public static string ExcelVersion
        {
            get
            {
                string version = string.Empty;
                //change the culture
                UsingCulture culture = new UsingCulture();
                try
                {
                    culture.Start();
                    // If AppExcel is null the resulting exception is caught, and the property
                    // returns an empty string rather than throwing.
                    version = AppExcel.Version;
                    culture.End();
                }
                catch(System.Exception)
                {
                    // End is repeated here because the try block skips its own End when Version
                    // throws.
                    culture.End();
                }
                return version;
            }
        }

        /// <summary>
        /// Creates list of current opened workbooks
        /// </summary>
        /// <returns>current opened workbooks</returns>
        public static string[] GetOpenWorkbooksNames()
        {
            // Stays null when Excel is not connected, has no open workbooks, or the collection
            // cannot be read; an empty array is never returned.
            string[] opened = null;

            if (AppExcel != null)
            {
                //change the culture
                UsingCulture culture = new UsingCulture();
                try
                {
                    culture.Start();
                    int count = AppExcel.Workbooks.Count;
                    if (count != 0)
                    {
                        // to avoid resizing
                        List<string> awbBookNames = new List<string>(count);

                        // The Workbooks collection is 1-based, hence 1 to count inclusive.
                        for (int i = 1; i <= count; i++)
                        {
                            try
                            {
                                awbBookNames.Add(AppExcel.Workbooks[i].Name);
                            }
                            catch (System.Exception)
                            {
                                // A workbook whose name cannot be read is skipped, so the array
                                // can be shorter than count: with 3 workbooks and the second
                                // failing, 2 names are returned.
                                continue;
                            }
                        }
                        opened = awbBookNames.ToArray();
                    }
                    
                    culture.End();
                }
                catch (System.Exception)
                {
                    culture.End();
                }
            }
            return opened;
        }

        /// <summary>
        /// Gets the opened workbook object matching the file name
        /// </summary>
        /// <param name="filename">file name</param>
        /// <returns>Workbook</returns>
        public static Excel.Workbook GetOpenedWorkbook(string filename)
        {
            Excel.Workbook wbook = null;

            if (AppExcel != null)
            {
                //change the culture
                UsingCulture culture = new UsingCulture();
                try
                {
                    culture.Start();
                    int count = AppExcel.Workbooks.Count;
                    if (count != 0)
                    {
                        for (int i = 1; i <= count; i++)
                        {
                            try
                            {
                                Excel.Workbook workbook = AppExcel.Workbooks[i];
                                // FullName includes the path, so filename must be a full path; the
                                // comparison ignores case, and the first match ends the loop.
                                if (string.Compare(filename, workbook.FullName, true) == 0)
                                {
                                    wbook = workbook;
                                    break;
                                }
                            }
                            catch (System.Exception)
                            {
                                continue;
                            }
                        }
                    }
                    culture.End();
                }
                catch (System.Exception)
                {
                    culture.End();
                }
            }
            return wbook;
        }

        /// <summary>
        /// Shows the main form of the Addin
        /// </summary>
        public static void Start()
        {

            FormMain frm = new FormMain();
            // Blocks until the main form closes, then its resources are released.
            frm.ShowDialog();
            frm.Dispose();
            frm = null;
        }

        /// <summary>
        /// Opens Help
        /// </summary>
        /// <param name="page">page to open</param>
        public static void Help(string page)
        {
            StringBuilder param = new StringBuilder();
            // hh.exe accepts "file::/topic" to open a given page inside a compiled help file.
            param.AppendFormat("{0}::/{1}", GetHelpFilePath(), page);
            Process.Start("hh.exe", param.ToString());
        }

        /// <summary>
        /// Shows Help
        /// </summary>
        /// <param name="parent">parent window</param>
        public static void Help(Object parent)
        {
            PelriRia.HTMLHelp.Helper.ShowTopic(parent, "help", 0x65);
        }

        /// <summary>
        /// Shows Help
        /// </summary>
        public static void ShowHelp()
        {
            string helpPath = GetHelpFilePath();

            // Without a topic, hh.exe opens the help file at its default page.
            Process.Start("hh.exe", helpPath);
        }

        /// <summary>
        /// Shows License
        /// </summary>
        /// <param name="parent"></param>
        public static void License(Object parent)
        {
            PelriRia.HTMLHelp.Helper.ShowTopic(parent, "help", 0x66);
        }

        /// <summary>
        /// Shows License
        /// </summary>
        public static void ShowLicense()
        {
            StringBuilder param = new StringBuilder();
            param.AppendFormat("{0}::/{1}", GetHelpFilePath(), Resources.LicenseAgreementPath);
            Process.Start("hh.exe", param.ToString());
        }

        public static void LanguageChange(string language)
        {
            // The new value is only stored. The thread culture changes later, through Initialize
            // or GetLicense, which is why the notice is read from the resources of the chosen
            // culture and appears in that language straight away.
            Language = language;

            MessageBox.Show(Resources.ResourceManager.GetString("LanguageChange", new CultureInfo(language)),
                Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows Registration Form
        /// </summary>
        public static void Register()
        {
            FormRegistration formRegistration = new FormRegistration();
            formRegistration.ShowDialog();
        }

        /// <summary>
        /// Shows About Form
        /// </summary>
        public static void About()
        {
            FormAbout formAbout = new FormAbout();
            formAbout.ShowDialog();
        }

        /// <summary>
        /// Opens product web site
        /// </summary>
        public static void Homepage()
        {
            Process.Start("http://www.addin-vendor.example/addins/fix-broken-links.html?dstr");
        }

        /// <summary>
        /// Creates license manager instance. If license file does not exist, sets license to trial
        /// </summary>
        public static void InitLicense()
        {
            Guid AddinID = new Guid("0500CEB4-A4CF-4755-B633-73F70BF24928");
            Guid AppGuid = new Guid("{275A9540-F254-41E3-84CE-805A5713841D}");

            // Passes the product's identity, version, timing values and web links to
            // MlLicenseManager; GetLicense then loads through the same manager.
            MlLicenseManager.Init(new DefaultLicenseProvider(
                "Fix Broken Links for Excel",
                "FixBrokenLinks",
                AddinID,
                AppGuid,
                "1.1.4",
                20,
                Resources.blf_su,
                new DateTime(2010, 2, 14),
                Resources.HomepageURL,
                "http://www.addin-vendor.example/addins/fix-broken-links/purchase.html?dstr")
            );
        }

        /// <summary>
        /// Loads current license. Shows the trial wizard if license file does not exist or is not valid
        /// </summary>
        /// <returns>Current License</returns>
        public static MlLicense GetLicense()
        {
            MlLicense lic = MlLicenseManager.LoadLicense();
            if (lic == null)
            {
                // changing language
                try
                {
                    // Applies the stored language first, so the trial wizard opens in it; an
                    // invalid name leaves the current culture unchanged.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(Language);
                }
                catch (Exception)
                {
                }

                bool again = true;
                // Repeats only while no license exists and the user changed language. The wizard
                // is rebuilt in the new culture, and that culture name is saved to Language.
                // Closing it without changing language ends the loop, and null may then be
                // returned.
                while (again && lic == null)
                {
                    FormTrialWizard trialWizard = new FormTrialWizard();
                    trialWizard.ShowDialog();

                    object witem = trialWizard.WizardResult;
                    again = trialWizard.languageChanged;
                    if (again)
                    {
                        Language = Thread.CurrentThread.CurrentUICulture.Name;
                    }
                    lic = MlLicenseManager.LoadLicense();
                }
            }
            else
            {
                if (lic.LicenseType == LicenseType.Trial)
                {
                    // A trial counts as expired when ActivityDays is negative or above
                    // TrialPeriod: with a period of 30, day 31 or day -1 is expired, and day 0
                    // through 30 is valid.
                    if (lic.ActivityDays < 0 || lic.ActivityDays > MlLicenseManager.TrialPeriod)
                    {
                        // expired
                        PelriRia.TrialWizards.EndWizard fmEnd = new PelriRia.TrialWizards.EndWizard();
                        fmEnd.ShowDialog();
                        lic = MlLicenseManager.LoadLicense();
                        // If the end wizard did not produce a non-trial license, null is returned,
                        // so the caller treats the add-in as unlicensed.
                        if (lic.LicenseType == LicenseType.Trial)
                        {
                            lic = null;
                        }
                    }
                }
            }

            if (lic != null)
            {
                // True only for a Release license. When lic is null the field keeps its previous
                // value.
                registered = (lic.LicenseType == LicenseType.Release);
            }

            return lic;
        }

        #endregion Public methods
        /// <summary>
        /// Gets/Sets the current language
        /// </summary>
        public static string Language
        {
            // Reads and writes the loaded settings object directly, with no caching, so a change
            // is visible at once to Initialize and GetLicense.
            get { return userSettings.Language; }
            set { userSettings.Language = value; }
        }
        #region Private methods

        /// <summary>
        /// Gets the current help file location
        /// </summary>
        /// <returns>help file path</returns>
        public static string GetHelpFilePath()
        {
            // No separator is inserted between the assembly folder and Resources.HelpPath, so any
            // separator must come from HelpPath itself.
            string filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Resources.HelpPath;
            return filename;
        }

        #endregion Private methods
    }
}
