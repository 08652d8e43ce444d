/*
 * Starts the program, sets up AddinManager and then picks a path by the first argument. With no
 * arguments it stops if AddinManager reports an earlier start. Otherwise it loads the license and,
 * if one is found, asks AddinManager for an Excel application, connects it and runs FormMain until
 * that form closes. Afterwards it releases the Excel wrapper and closes AddinManager. The
 * arguments "help" and "license" only show those pages.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using Excel = Microsoft.Office.Interop.Excel;

namespace PelriRia.FixBrokenLinks
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            FixBrokenLinksAddin.AddinManager.Initialize();

            if (args.Length == 0)
            {
                if (FixBrokenLinksAddin.AddinManager.IsAlreadyStarted())
                {
                    // A second start ends here, skipping Close.
                    return;
                }

                FixBrokenLinksAddin.AddinManager.InitLicense();
                if (FixBrokenLinksAddin.AddinManager.GetLicense() != null)
                {
                    Excel.Application ea = null;
                    try
                    {
                        ea = FixBrokenLinksAddin.AddinManager.CreateApplication();
                        if (ea != null)
                        {
                            FixBrokenLinksAddin.AddinManager.Connect(ea);
                            FixBrokenLinksAddin.FormMain fm = new FixBrokenLinksAddin.FormMain();
                            Application.Run(fm);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from creating, connecting or running the form are shown as
                        // source, then a '---' line, then the message.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(ex.Source);
                        sb.AppendLine("---");
                        sb.AppendLine(ex.Message);
                        MessageBox.Show(sb.ToString(), "Fix Broken Links for Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        if (ea != null)
                        {
                            if (Marshal.IsComObject(ea))
                                Marshal.ReleaseComObject(ea);
                            // Forces a full garbage collection before returning, after
                            // ReleaseComObject has dropped the wrapper's reference count.
                            GC.GetTotalMemory(true);

                            ea = null;
                        }
                    }
                }
                FixBrokenLinksAddin.AddinManager.Close();
            }
            else
            {
                // Matching is exact and case-sensitive. Any other argument ends the program with
                // nothing shown, and Close is not called on this path.
                switch (args[0])
                {
                    case "help":
                        FixBrokenLinksAddin.AddinManager.ShowHelp();
                        break;

                    case "license":
                        FixBrokenLinksAddin.AddinManager.ShowLicense();
                        break;
                }
            }
        }
    }
}
