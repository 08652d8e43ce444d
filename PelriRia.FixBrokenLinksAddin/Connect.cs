/*
 * Excel COM add-in entry point. OnConnection initializes AddinManager and stops if AddinManager
 * reports the add-in already started. Otherwise it loads the license, and only when one exists
 * does it connect the manager to Excel and call InitializeCommandBar for Excel versions before 12.
 * For newer versions GetCustomUI supplies the ribbon XML. The command-bar click handlers and the
 * ribbon callbacks forward to the same AddinManager methods. OnDisconnection closes the manager,
 * saves the command bar's placement and visibility to user settings, and deletes its controls.
 */
using System;
using Extensibility;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using stdole;
using PelriRia.Tools;
using System.Drawing;
using PelriRia.Dialogs;
using System.ComponentModel;
using PelriRia.HTMLHelp;
using System.Threading;
using System.Globalization;
using PelriRia.Licensing;
using PelriRia.TrialWizards;
using MLCL;
using Office = Microsoft.Office.Core;
using System.Windows.Forms;


namespace PelriRia.FixBrokenLinksAddin
{
	/// <summary>
	///   The object for implementing an Add-in.
	///   The public class must be named "Connect".
	/// </summary>
	[GuidAttribute("51E7B2EF-6FF7-4A23-AD7F-33AC9F70DBFB"), ProgId("PELRIRIA.FixBrokenLinksAddin.Connect")]
	public partial class Connect : IDTExtensibility2, Office.IRibbonExtensibility
    {
        /// <summary>
        /// Set in OnConnection and handed to AddinManager.Connect.
        /// </summary>
        Excel.Application appExcel = null;

        private object                    addInInstance = null;

        /// <summary>
        /// When CmdBar is non-null, OnDisconnection calls Delete on every control field below
        /// without a null check. If one is null, the resulting exception lands in that method's
        /// catch and the remaining deletes are skipped.
        /// </summary>
        private Microsoft.Office.Core.CommandBar CmdBar = null;
        private Microsoft.Office.Core.CommandBarButton btnProgram = null;
        private Microsoft.Office.Core.CommandBarPopup menuHelp = null;
        private Microsoft.Office.Core.CommandBarButton btnHelp = null;
        private Microsoft.Office.Core.CommandBarButton btnAbout = null;
        private Microsoft.Office.Core.CommandBarButton btnRegistration = null;
        private Microsoft.Office.Core.CommandBarButton btnLicense = null;
        private Microsoft.Office.Core.CommandBarButton btnHomepage = null;
        private Microsoft.Office.Core.CommandBarPopup menuLanguage = null;
        private Microsoft.Office.Core.CommandBarButton btnEng = null;
        private Microsoft.Office.Core.CommandBarButton btnRus = null;

        /// <summary>
        /// Set by CheckLicense to whether the loaded license is of type Release.
        /// </summary>
        private bool hasRegistration = false;

        public Connect()
        {
        }
        /// <summary>
		/// Implements the OnConnection method of the IDTExtensibility2 interface.
		/// Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param name="application">
		/// Root object of the host application.
		/// </param>
		/// <param name="connectMode">
		/// Describes how the Add-in is being loaded.
		/// </param>
		/// <param name="addInInst">
		/// Object representing this Add-in.
		/// </param>
		/// <param name="custom">
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(System.Object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            this.appExcel = (Excel.Application)application;
            this.addInInstance = addInInst;
            try
            {
                // SetCompatibleTextRenderingDefault throws if a window was already created in the
                // process. The catch absorbs that so loading continues.
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            }
            catch (System.Exception exc)
            {
                string sLogStr = exc.Message;
            }
            AddinManager.Initialize();
            // A second start returns before licensing, so this instance neither connects to Excel
            // nor calls InitializeCommandBar.
            if (AddinManager.IsAlreadyStarted())
            {
                return;
            }
            AddinManager.InitLicense();
            MlLicense lic = AddinManager.GetLicense();
            // Without a license the add-in stays loaded but AddinManager.Connect is not called.
            // GetCustomUI returns a ribbon only when AddinManager.IsConnected is true.
            if (lic != null)
            {
                AddinManager.Connect(this.appExcel);                
                try
                {
                    string excelVer = AddinManager.ExcelVersion;
                    int majorVer;
                    // The major version is the text before the first '.': "11.0" gives 11, which
                    // gets the command bar, while "12.0" gives 12, which relies on the ribbon.
                    // Text that does not parse as an int also gets the command bar. A string with
                    // no '.' makes Substring throw, and the catch leaves the add-in with no
                    // command bar.
                    if (int.TryParse(excelVer.Substring(0, excelVer.IndexOf('.')), out majorVer))
                    {
                        // before 2007
                        if (majorVer < 12)
                        {
                            InitializeCommandBar();
                        }
                    }
                    else
                    {
                        InitializeCommandBar();
                    }
                }
                catch (System.Exception exc)
                {
                    string sLogStr = exc.Message;
                }
            }
        }
        /// <summary>
        /// Command-bar click handlers. Each one only forwards to the AddinManager call that the
        /// matching ribbon callback also makes, so both UIs behave alike. The language buttons pass
        /// the culture names "ru-RU" and "en-US".
        /// </summary>
        void btnRus_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.LanguageChange("ru-RU");
        }

        void btnEng_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.LanguageChange("en-US");
        }

        void btnHomepage_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.Homepage();
        }

        void btnLicense_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.License(this);
        }

        void btnRegistration_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.Register();
        }

        void btnAbout_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.About();
        }

        void btnHelp_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.Help(this);
        }

        void btnProgram_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            AddinManager.Start();
        }
        
		/// <summary>
		/// Implements the OnDisconnection method of the IDTExtensibility2 interface.
		/// Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param name="disconnectMode">
		/// Describes how the Add-in is being unloaded.
		/// </param>
		/// <param name="custom">
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // The manager is disconnected and closed before the toolbar cleanup, so a failure
            // there does not keep the manager open.
            AddinManager.Disconnect();

            AddinManager.Close();

            try
            {
                if (CmdBar != null)
                {
                    // Position, left, top, row index and visibility are read before Delete,
                    // because the bar cannot be read once deleted. Save writes them to user
                    // settings.
                    Properties.Settings.Default.CmdBarPosition = this.CmdBar.Position;
                    Properties.Settings.Default.CmdBarLeft = this.CmdBar.Left;
                    Properties.Settings.Default.CmdBarTop = this.CmdBar.Top;
                    Properties.Settings.Default.CmdBarRowIndex = this.CmdBar.RowIndex;
                    Properties.Settings.Default.CmdBarVisible = this.CmdBar.Visible;
                    Properties.Settings.Default.Save();

                    // Buttons are deleted before their popups and the popups before the bar. Each
                    // field is then nulled so later code does not reuse a deleted COM control.
                    this.btnProgram.Delete();
                    this.btnProgram = null;
                    this.btnRegistration.Delete();
                    this.btnRegistration = null;
                    this.btnAbout.Delete();
                    this.btnAbout = null;
                    this.btnHelp.Delete();
                    this.btnHelp = null;
                    this.btnLicense.Delete();
                    this.btnLicense = null;
                    this.btnHomepage.Delete();
                    this.btnHomepage = null;
                    this.btnRus.Delete();
                    this.btnRus = null;
                    this.btnEng.Delete();
                    this.btnEng = null;
                    this.menuLanguage.Delete();
                    this.menuLanguage = null;
                    this.menuHelp.Delete();
                    this.menuHelp = null;

                    this.CmdBar.Delete();
                    this.CmdBar = null;
   
                }
            }
            catch (System.Exception exc)
            {
                string sLogStr = exc.Message;
            }
        }
        
		/// <summary>
		/// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		/// Receives notification that the collection of Add-ins has changed.
		/// </summary>
		/// <param name="custom">
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
        {
        }
        
		/// <summary>
		/// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		/// Receives notification that the host application has completed loading.
		/// </summary>
		/// <param name="custom">
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
        {
        }
        
		/// <summary>
		/// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		/// Receives notification that the host application is being unloaded.
		/// </summary>
		/// <param name="custom">
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
        {
        }
        /// <summary>
        /// Initializes the license manager with the product data and loads a license. With none, it
        /// shows the trial wizard; with an expired trial, it shows the end wizard. It returns true
        /// and sets hasRegistration only when a license remains at the end.
        /// </summary>
        private bool CheckLicense()
        {
            Guid UID_PRODUCT = new Guid("{0500CEB4-A4CF-4755-B633-73F70BF24928}");
            Guid UID_COMPONENT = new Guid("{275A9540-F254-41E3-84CE-805A5713841D}");
            MlLicenseManager.Init(new DefaultLicenseProvider("Fix Broken Links for Excel", "FixBrokenLinks", UID_PRODUCT, UID_COMPONENT, "1.1.4", 20, Properties.Resources.blf_su, new DateTime(2010, 2, 14), Properties.Resources.HomepageURL, "http://shop.example/excel-addins/fix-broken-links/purchase.html?dstr"));
            MlLicense license = MlLicenseManager.LoadLicense();
            if (license == null)
            {
                string CurrrentLang = AddinManager.Language;
                // The UI culture is set from the stored language before the wizard is shown, so
                // the wizard opens in that language.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(CurrrentLang);

                bool IsLanguageChanged = true;
                // The wizard is shown again each time the user switches language in it and no
                // license has appeared yet. The new culture name is saved to
                // AddinManager.Language. The loop ends as soon as a license loads, or when the
                // wizard closes without a language change.
                while (IsLanguageChanged)
                {
                    FormTrialWizard dlg = new FormTrialWizard();
                    dlg.ShowDialog();
                    DialogResult res = dlg.WizardResult;
                    IsLanguageChanged = dlg.languageChanged;
                    if (IsLanguageChanged)
                    {
                        AddinManager.Language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                    }
                    license = MlLicenseManager.LoadLicense();
                    if (license != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (license.LicenseType == LicenseType.Trial)
                {
                    // A trial with ActivityDays below 0 or above TrialPeriod counts as expired.
                    // For a period of N days, values 0 through N pass. After the end wizard the
                    // license is reloaded, and a license that is still a trial is treated as no
                    // license.
                    if (license.ActivityDays < 0 || license.ActivityDays > MlLicenseManager.TrialPeriod)
                    {
                        EndWizard dlg = new EndWizard();
                        dlg.ShowDialog();
                        license = MlLicenseManager.LoadLicense();
                        if (license.LicenseType == LicenseType.Trial)
                        {
                            license = null;
                        }
                    }
                }
            }
            if (license != null)
            {
                this.hasRegistration = (license.LicenseType == LicenseType.Release);
                return true;
            }
            return false;
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// The UI culture is set from AddinManager.Language before the Ribbon resource is read, so
        /// the ribbon XML is looked up for that culture. An empty string is returned when
        /// AddinManager is not connected, which leaves the ribbon without a custom UI.
        /// </summary>
        public string GetCustomUI(string RibbonID)
        {
            AddinManager.Initialize();
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AddinManager.Language);
            if (AddinManager.IsConnected)
            {
                return Properties.Resources.Ribbon;
            }
            return "";
        }

        #endregion

        #region Ribbon Callbacks

        public void OnStart(Office.IRibbonControl ctrl)
        {
            AddinManager.Start();
        }

        public void OnHelp(Office.IRibbonControl ctrl)
        {
            AddinManager.Help(this);
        }

        public void OnLicense(Office.IRibbonControl ctrl)
        {
            AddinManager.License(this);
        }

        /// <summary>
        /// The control's tag is lowercased before matching, so "FBL_EN" works as well. Tags other
        /// than fbl_en and fbl_ru do nothing.
        /// </summary>
        public void OnLanguageChange(Office.IRibbonControl ctrl)
        {
            switch (ctrl.Tag.ToLower())
            {
                case "fbl_en":
                    AddinManager.LanguageChange("en-US");
                    break;
                case "fbl_ru":
                    AddinManager.LanguageChange("ru-RU");
                    break;
            }
        }

        public void OnRegistration(Office.IRibbonControl ctrl)
        {
            AddinManager.Register();
        }

        public void OnHomepage(Office.IRibbonControl ctrl)
        {
            AddinManager.Homepage();
        }

        /// <summary>
        /// Does the same as OnHomepage.
        /// </summary>
        public void OnUrlOpen(Office.IRibbonControl ctrl)
        {
            AddinManager.Homepage();
        }

        public void OnAbout(Office.IRibbonControl ctrl)
        {
            AddinManager.About();
        }

        /// <summary>
        /// Ribbon image callbacks convert a resource icon to a Bitmap, then pass it through
        /// CustomAxHost.GetIPictureDispFromImage to get the IPictureDisp the ribbon accepts.
        /// </summary>
        public IPictureDisp GetImage(Office.IRibbonControl control)
        {
            Bitmap bmp = Properties.Resources.fix_broken_links_for_excel_ico.ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        /// <summary>
        /// Takes icon 1 from the MultiIcon built from the resource, rather than the icon's default
        /// image.
        /// </summary>
        public IPictureDisp GetImageLanguageSwitch(Office.IRibbonControl control)
        {
            MultiIcon ico = new MultiIcon(Properties.Resources.language);
            Bitmap bmp = ico.BuildIcon(1).ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        public IPictureDisp GetHelpImage(Office.IRibbonControl control)
        {
            Bitmap bmp = Properties.Resources.help.ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        public IPictureDisp GetHomepageImage(Office.IRibbonControl control)
        {
            MultiIcon ico = new MultiIcon(Properties.Resources.web_page);
            Bitmap bmp = ico.BuildIcon(1).ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        public IPictureDisp GetRegistrationImage(Office.IRibbonControl control)
        {
            MultiIcon ico = new MultiIcon(Properties.Resources.register);
            Bitmap bmp = ico.BuildIcon(1).ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        public IPictureDisp GetLicenseImage(Office.IRibbonControl control)
        {
            MultiIcon ico = new MultiIcon(Properties.Resources.license_agreement);
            Bitmap bmp = ico.BuildIcon(1).ToBitmap();
            return CustomAxHost.GetIPictureDispFromImage(bmp);
        }
        /// <summary>
        /// Reloads the license on each call and hides the registration control only for a Release
        /// license. With no license, or with any other license type, the control stays visible.
        /// </summary>
        public bool GetRegistrationVisible(Office.IRibbonControl control)
        {
            MlLicense license = MlLicenseManager.LoadLicense();
            if (license != null && license.LicenseType == LicenseType.Release)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
