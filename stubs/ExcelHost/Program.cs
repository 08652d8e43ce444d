// Stand-in for Excel as the add-in's host: makes the Excel stand-in (its version from
// EXCEL_STANDIN_VERSION), loads Connect as Excel loads a COM add-in, and shows the add-in's ribbon
// (Excel 12 and up) or the command bar it built (below 12). Closing the window unloads the add-in.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;
using PelriRia.FixBrokenLinksAddin;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Excel.Application excel = new Excel.Application();
            Connect connect = new Connect();
            Array custom = new object[0];
            connect.OnConnection(excel, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            connect.OnStartupComplete(ref custom);
            Application.Run(new HostForm(connect, excel));
            connect.OnBeginShutdown(ref custom);
            connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }
    }

    class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, string tag)
        {
            Id = id;
            Tag = tag;
        }

        public string Id { get; private set; }
        public string Tag { get; private set; }
    }

    class HostForm : Form
    {
        private readonly FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Fill };

        public HostForm(object addin, Excel.Application excel)
        {
            Text = "Excel " + excel.Version + " (stand-in)";
            Width = 900;
            Height = 160;
            Controls.Add(bar);
            int major;
            int.TryParse(excel.Version.Split('.')[0], out major);
            // Below version 12 every control of every command bar is shown in one flat row,
            // whatever its Position, Left, Top or RowIndex, unlike Excel, which places each bar by
            // them.
            if (major >= 12)
                ShowRibbon(addin);
            else
                foreach (CommandBar commandBar in excel.CommandBars)
                    foreach (CommandBarControl control in commandBar.Controls)
                        bar.Controls.Add(CommandBarButton(control));
        }

        /// <summary>Each button of the ribbon XML, wired to the add-in's callbacks by name.</summary>
        private void ShowRibbon(object addin)
        {
            string xml = ((IRibbonExtensibility)addin).GetCustomUI("Microsoft.Excel.Workbook");
            if (string.IsNullOrEmpty(xml))
            {
                bar.Controls.Add(new Label { Text = "The add-in gave no ribbon.", AutoSize = true });
                return;
            }
            // Only button elements become controls. Tabs, groups and every other control kind are
            // passed over, unlike Excel, which lays out the whole customUI tree.
            foreach (XElement e in XDocument.Parse(xml).Descendants().Where(x => x.Name.LocalName == "button"))
            {
                RibbonControl control = new RibbonControl((string)e.Attribute("id"), (string)e.Attribute("tag"));
                Button button = new Button { Text = (string)e.Attribute("label"), AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText };
                if (e.Attribute("getImage") != null)
                {
                    MLCL.PictureDisp picture = Callback(addin, (string)e.Attribute("getImage"), control) as MLCL.PictureDisp;
                    if (picture != null)
                        button.Image = picture.Image;
                }
                if (e.Attribute("getVisible") != null)
                    button.Visible = !false.Equals(Callback(addin, (string)e.Attribute("getVisible"), control));
                string action = (string)e.Attribute("onAction");
                button.Click += delegate { Callback(addin, action, control); };
                bar.Controls.Add(button);
            }
        }

        private static object Callback(object addin, string name, IRibbonControl control)
        {
            return Guard(() => addin.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance).Invoke(addin, new object[] { control }));
        }

        /// <summary>Runs an add-in's code as Excel does: an error is shown and the host stays open.</summary>
        private static object Guard(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                Exception error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                MessageBox.Show(error.Message, "Add-in error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        private static Control CommandBarButton(CommandBarControl control)
        {
            Button button = new Button { Text = control.Caption, AutoSize = true, Visible = control.Visible };
            CommandBarButton commandButton = control as CommandBarButton;
            if (commandButton != null)
                button.Click += delegate { Guard(() => { commandButton.Execute(); return null; }); };
            CommandBarPopup popup = control as CommandBarPopup;
            if (popup != null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                foreach (CommandBarControl child in popup.Controls)
                {
                    CommandBarButton item = child as CommandBarButton;
                    menu.Items.Add(child.Caption, null, delegate { Guard(() => { item.Execute(); return null; }); });
                }
                button.Click += delegate { menu.Show(button, 0, button.Height); };
            }
            return button;
        }
    }
}
