// Stand-in for the maker's licensing library (PelriRia.Licensing). The licence is a file under
// the user's application-data folder holding the day the trial began; it is written once, when
// the trial starts. No key is ever accepted: registration asks LicenseServer, a stand-in for the
// maker's licence server, which always refuses, so no Release licence can arise.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace PelriRia.Licensing
{
    public enum LicenseType { Trial, Release }

    public class DefaultLicenseProvider
    {
        private readonly byte[] productKeyData;

        public DefaultLicenseProvider(string productName, string productCode, Guid productId, Guid componentId, string version, int trialDays, byte[] productKeyData, DateTime releaseDate, string homepage, string purchaseUrl)
        {
            ProductName = productName;
            ProductCode = productCode;
            ProductId = productId;
            Version = version;
            TrialDays = trialDays;
            this.productKeyData = productKeyData;
            Homepage = homepage;
            PurchaseUrl = purchaseUrl;
        }

        public string ProductName { get; private set; }
        public string ProductCode { get; private set; }
        public Guid ProductId { get; private set; }
        public string Version { get; private set; }
        public int TrialDays { get; private set; }
        public string Homepage { get; private set; }
        public string PurchaseUrl { get; private set; }

        internal string LicenseFile
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PelriRia");
                return Path.Combine(folder, ProductCode + "-" + ProductId.ToString("N") + ".lic");
            }
        }
    }

    public class MlLicense
    {
        internal MlLicense(LicenseType type, DateTime started)
        {
            LicenseType = type;
            Started = started;
        }

        public LicenseType LicenseType { get; private set; }
        private DateTime Started { get; set; }

        /// <summary>Whole days since the trial began; negative when the clock was set back.</summary>
        public int ActivityDays
        {
            get
            {
                if (Started == DateTime.MinValue)
                    return int.MaxValue;
                return (int)(DateTime.Today - Started.Date).TotalDays;
            }
        }
    }

    public static class MlLicenseManager
    {
        private static DefaultLicenseProvider provider;

        public static void Init(DefaultLicenseProvider licenseProvider)
        {
            provider = licenseProvider;
        }

        public static DefaultLicenseProvider Provider { get { return provider; } }

        public static int TrialPeriod { get { return provider.TrialDays; } }

        /// <summary>The licence from its file, or null when there is none.</summary>
        public static MlLicense LoadLicense()
        {
            if (provider == null || !File.Exists(provider.LicenseFile))
                return null;
            DateTime started;
            if (!DateTime.TryParseExact(File.ReadAllText(provider.LicenseFile).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out started))
                started = DateTime.MinValue;
            return new MlLicense(LicenseType.Trial, started);
        }

        /// <summary>Writes today's date as the trial's start, once; a later call changes nothing.</summary>
        public static void StartTrial()
        {
            if (File.Exists(provider.LicenseFile))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(provider.LicenseFile));
            File.WriteAllText(provider.LicenseFile, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>Asks the licence server to accept the key.</summary>
        public static bool Register(string name, string key)
        {
            return LicenseServer.Activate(provider.ProductCode, name, key);
        }
    }

    /// <summary>Stand-in for the maker's licence server: it refuses every key.</summary>
    internal static class LicenseServer
    {
        internal static bool Activate(string product, string name, string key)
        {
            return false;
        }
    }

    /// <summary>Name and key; Register asks the licence server and says what it answered.</summary>
    public class FormRegistration : Form
    {
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtKey = new TextBox();
        private readonly Label lblResult = new Label();

        public FormRegistration()
        {
            Text = "Registration";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(360, 170);
            Label lblName = new Label { Text = "Name:", Location = new Point(12, 15), AutoSize = true };
            Label lblKey = new Label { Text = "Key:", Location = new Point(12, 47), AutoSize = true };
            txtName.SetBounds(80, 12, 265, 22);
            txtKey.SetBounds(80, 44, 265, 22);
            lblResult.SetBounds(12, 78, 333, 40);
            Button btnRegister = new Button { Text = "Register", Location = new Point(184, 130) };
            Button btnClose = new Button { Text = "Close", Location = new Point(270, 130), DialogResult = DialogResult.Cancel };
            btnRegister.Click += delegate { Register(); };
            Controls.AddRange(new Control[] { lblName, lblKey, txtName, txtKey, lblResult, btnRegister, btnClose });
            AcceptButton = btnRegister;
            CancelButton = btnClose;
        }

        public string Result { get { return lblResult.Text; } }

        public void Register()
        {
            lblResult.Text = MlLicenseManager.Register(txtName.Text, txtKey.Text)
                ? "Thank you for registering."
                : "The licence server refused this key. The program stays in its trial.";
        }
    }
}
