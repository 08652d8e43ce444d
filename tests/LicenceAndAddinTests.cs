/*
 * Runs the add-in's licence, language, help, registration, ribbon and command-bar paths end to
 * end, each test inside Ui.Run. Forms that the code opens go to the delegate in
 * Ui.Dialogs.Handler, which a test swaps between steps so that it can answer each dialog in turn,
 * often reading private fields through Reflect.Field. The environment variables
 * EXCEL_STANDIN_VERSION and HH_STANDIN_LOG set the Excel version the code sees and the file that
 * help calls are written to. Several tests put back what they change, such as the language, the
 * settings and the trial, before they end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Extensibility;
using PelriRia.FixBrokenLinksAddin;
using PelriRia.FixBrokenLinksAddin.Properties;
using PelriRia.Licensing;
using PelriRia.TrialWizards;
using Xunit;
using Core = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace FixBrokenLinks.Tests
{
    public class LicenceAndAddinTests
    {
        [Fact]
        public void LicenceGateStartsOnlyWithinTheTrial()
        {
            Ui.Run(() =>
            {
                AddinManager.Initialize();
                AddinManager.InitLicense();
                // The licence file is deleted first, so GetLicense finds no trial and is expected
                // to show the start wizard.
                File.Delete(Ui.LicenseFile);
                string shown = null;
                Ui.Dialogs.Handler = f =>
                {
                    shown = f.GetType().Name;
                    // The wizard's footer is a protected field, so the test reaches it by
                    // reflection and presses Cancel. Cancel closes the wizard without calling
                    // Finish, so no trial starts. Any other form is just closed.
                    if (f is FormTrialWizard)
                        ((PelriRia.TabWizard.FooterPanel)Reflect.Field<object>(f, "FooterPanel")).CancelButton.PerformClick();
                    else
                        f.Close();
                    return true;
                };
                Assert.Null(AddinManager.GetLicense());
                Assert.Equal("FormTrialWizard", shown);
                Assert.False(File.Exists(Ui.LicenseFile));

                // Finish starts the trial and closes with OK, so this time GetLicense returns a
                // new trial licence with no days used and no registration.
                Ui.Dialogs.Handler = f => { ((StartWizard)f).Finish(); return true; };
                MlLicense lic = AddinManager.GetLicense();
                Assert.Equal(LicenseType.Trial, lic.LicenseType);
                Assert.Equal(0, lic.ActivityDays);
                Assert.False(AddinManager.Registered);

                // The licence file holds only the trial's start date as yyyy-MM-dd. A start date
                // 21 days back and one a day ahead are both expected to end in the end wizard and
                // no licence.
                foreach (int days in new[] { -21, 1 })
                {
                    File.WriteAllText(Ui.LicenseFile, DateTime.Today.AddDays(days).ToString("yyyy-MM-dd"));
                    shown = null;
                    Ui.Dialogs.Handler = f => { shown = f.GetType().Name; f.Close(); return true; };
                    Assert.Null(AddinManager.GetLicense());
                    Assert.Equal("EndWizard", shown);
                }
                // Starts a new trial so that the test ends with a running trial in place.
                File.Delete(Ui.LicenseFile);
                MlLicenseManager.StartTrial();
            });
        }

        [Fact]
        public void LanguageChoiceIsStoredAndGivesRussianResources()
        {
            Ui.Run(() =>
            {
                AddinManager.Initialize();
                // The choice is expected in three places: the stored product settings, a message
                // that names «Русский», and the Russian text of the Next button's resource.
                AddinManager.LanguageChange("ru-RU");
                PelriRia.Tools.MLProductSettings stored = new PelriRia.Tools.MLProductSettings();
                stored.Load();
                Assert.Equal("ru-RU", stored.Language);
                Assert.Contains(Ui.Dialogs.Messages, m => m.Contains("«Русский»"));
                Assert.Equal("Далее", Resources.ResourceManager.GetString("ButtonNextText", new CultureInfo(stored.Language)));
                // Switches back to English so the Russian choice does not stay in effect.
                AddinManager.Language = "en-US";
            });
        }

        [Fact]
        public void HelpAndLicenceReachTheHelpViewerWithFileAndTopic()
        {
            Ui.Run(() =>
            {
                string log = Path.Combine(Ui.Home, "hh.log");
                // The help calls are written to this log, one line per call, so the test can read
                // what was launched.
                Environment.SetEnvironmentVariable("HH_STANDIN_LOG", log);
                string folder = Path.GetDirectoryName(typeof(AddinManager).Assembly.Location);
                AddinManager.Help((object)new Connect());
                AddinManager.ShowLicense();
                // The calls may finish later, so the test waits until the log exists and holds
                // both lines. The Contains checks below also let the two lines come in either
                // order.
                Ui.Pump(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
                // Mono's Process.Start reads a backslash in the argument string as an escape.
                string[] lines = File.ReadAllLines(log);
                // The Help call opens topic 101 of help.chm in the add-in's folder, and the
                // licence call opens licenselicense.rtf inside that file.
                Assert.Contains("hh.exe -mapid 101 " + Path.Combine(folder, "help.chm"), lines);
                Assert.Contains("hh.exe " + folder + "help.chm::/licenselicense.rtf", lines);
            });
        }

        [Fact]
        public void RegistrationRefusesAnyKeyAndAboutShowsTheTrial()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                string result = null, state = null;
                // One handler serves both dialogs. The registration form gets a key in its last
                // text box and is told to register. The About form gives up its licence text.
                Ui.Dialogs.Handler = f =>
                {
                    FormRegistration registration = f as FormRegistration;
                    if (registration != null)
                    {
                        registration.Controls.OfType<TextBox>().Last().Text = "AAAA-BBBB-CCCC-DDDD";
                        registration.Register();
                        result = registration.Result;
                    }
                    else
                        state = ((PelriRia.Dialogs.About)f).LicenseState;
                    f.Close();
                    return true;
                };
                AddinManager.Register();
                AddinManager.About();
                Assert.Contains("refused", result);
                Assert.False(AddinManager.Registered);
                // About shows the trial period minus the days used, never below zero, so 20 here
                // is that difference just after StartProgram.
                Assert.Equal("Trial: 20 days left", state);
            });
        }

        [Fact]
        public void TrialWizardGivesRibbonTextFromExcel2007On()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                // Each pair gives the Excel version the code sees and the instruction text the
                // wizard should show. 14.0 gives the 2007 text, while 11.0 and an empty version
                // give the 2003 text.
                foreach (var version in new[] { Tuple.Create("14.0", Resources.TrialInst2007), Tuple.Create("11.0", Resources.TrialInst2003), Tuple.Create("", Resources.TrialInst2003) })
                {
                    Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", version.Item1);
                    // For the empty version the add-in is disconnected first, and the wizard is
                    // expected to give the 2003 text with no Excel connected.
                    if (version.Item1 == "")
                        AddinManager.Disconnect();
                    using (FormTrialWizard wizard = new FormTrialWizard())
                    {
                        wizard.Show();
                        // label8 is private to the wizard, so its text is read by reflection once
                        // Show has built the form.
                        Assert.Equal(version.Item2, Reflect.Field<Label>(wizard, "label8").Text);
                        wizard.Close();
                    }
                }
                Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", null);
            });
        }

        [Fact]
        public void RibbonNamesEveryCallbackOfConnect()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                Excel.Application app = new Excel.Application();
                Connect connect = new Connect();
                Array custom = new object[0];
                connect.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                XDocument ui = XDocument.Parse(connect.GetCustomUI("Microsoft.Excel.Workbook"));
                // Collects the values of every attribute whose name starts with on or get, such as
                // onAction or getLabel, each value once and sorted.
                string[] named = ui.Descendants().SelectMany(e => e.Attributes())
                    .Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).Select(a => a.Value).Distinct().OrderBy(s => s).ToArray();
                // Collects the names of Connect's public methods that take a single
                // IRibbonControl, sorted the same way. Equal arrays mean that each named callback
                // exists and each such method is named.
                string[] callbacks = typeof(Connect).GetMethods().Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Core.IRibbonControl))
                    .Select(m => m.Name).OrderBy(s => s).ToArray();
                Assert.Equal(callbacks, named);
                // The language buttons carry the tags fbl_en and fbl_ru, in that order, and no
                // other element has a tag.
                Assert.Equal(new[] { "fbl_en", "fbl_ru" }, ui.Descendants().Select(e => (string)e.Attribute("tag")).Where(t => t != null));
                // While the ribbon is in use, no command bar is added.
                Assert.Equal(0, app.CommandBars.Count);

                connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                Assert.False(AddinManager.IsConnected);
            });
        }

        [Fact]
        public void BeforeExcel2007TheCommandBarIsBuiltAndItsPlaceSaved()
        {
            Ui.Run(() =>
            {
                Ui.StartProgram();
                // Version 11.0 makes the add-in build a command bar instead. The variable is
                // cleared right after connecting so it affects no later step.
                Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", "11.0");
                Excel.Application app = new Excel.Application();
                Connect connect = new Connect();
                Array custom = new object[0];
                connect.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", null);

                Core.CommandBar bar = app.CommandBars[Resources.Title];
                Assert.Equal(new[] { Resources.BtnProgramCaption, Resources.MenuHelpCaption, Resources.BtnLanguageCaption },
                    bar.Controls.Cast<Core.CommandBarControl>().Select(c => c.Caption));
                // Office command-bar collections count from 1, so index 2 is the help menu and
                // index 3 is the language menu.
                Core.CommandBarPopup help = (Core.CommandBarPopup)bar.Controls[2];
                Assert.Equal(new[] { Resources.BtnHelpCaption, Resources.BtnAboutCaption, Resources.BtnRegistrationCaption, Resources.BtnLicenseCaption, Resources.BtnHomepageCaption },
                    help.Controls.Cast<Core.CommandBarControl>().Select(c => c.Caption));
                // In the language menu, the second button gives ru-RU and the first gives en-US.
                Core.CommandBarPopup language = (Core.CommandBarPopup)bar.Controls[3];
                ((Core.CommandBarButton)language.Controls[2]).Execute();
                Assert.Equal("ru-RU", AddinManager.Language);
                ((Core.CommandBarButton)language.Controls[1]).Execute();
                Assert.Equal("en-US", AddinManager.Language);

                // The bar is moved and hidden before shutdown to check that OnDisconnection saves
                // its place and visibility and then removes it.
                bar.Left = 42;
                bar.Visible = false;
                connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                Assert.Equal(42, Settings.Default.CmdBarLeft);
                Assert.False(Settings.Default.CmdBarVisible);
                Assert.Equal(0, app.CommandBars.Count);
                // Reset restores the default settings so the saved place does not carry into other
                // runs.
                Settings.Default.Reset();
            });
        }
    }
}
