namespace PelriRia.FixBrokenLinksAddin
{
    partial class FormAbout
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            ((System.ComponentModel.ISupportInitialize)(this.productPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // helpButton
            // 
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // productPicture
            // 
            this.productPicture.BackgroundImage = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.fix_broken_links_for_excel_48;
            resources.ApplyResources(this.productPicture, "productPicture");
            this.productPicture.InitialImage = null;
            // 
            // FormAbout
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FormAbout";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.FormAbout_HelpButtonClicked);
            ((System.ComponentModel.ISupportInitialize)(this.productPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
