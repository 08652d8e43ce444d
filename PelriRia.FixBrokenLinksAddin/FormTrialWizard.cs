/*
 * Extends the StartWizard trial wizard with an extra picture page and this add-in's images and
 * localized texts. InitializeComponent builds the page and wires the help and Load handlers. On
 * Load, the page moves before the last tab and gets a picture and instructions chosen from the
 * major number of AddinManager.ExcelVersion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PelriRia.Controls.Wizard;
using PelriRia.TrialWizards;
using PelriRia.TabWizard;
using PelriRia.FixBrokenLinksAddin.Properties;

namespace PelriRia.FixBrokenLinksAddin
{
	public class FormTrialWizard : StartWizard
	{
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TabPage pictPage;
		private Header header2;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label8;
		private System.ComponentModel.IContainer components = null;
		
		public FormTrialWizard()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hooked to the footer's help button in InitializeComponent.
		/// </summary>
		private void FooterPanel_WizHelp(object sender, EventArgs e)
		{
			AddinManager.Help(this);
		}

		private void FormTrialWizard_Load(object sender, EventArgs e)
		{
			// Places the picture page just before the last tab: after removal, with six pages
			// left, inserting at index 5 pushes the last page to 6.
			tabControl.TabPages.Remove(this.pictPage);
			// Count is read after the removal, so the page lands before whichever tab is last.
			tabControl.TabPages.Insert(tabControl.TabPages.Count - 1, this.pictPage);

            // Versions from 12 (Excel 2007) up get the ribbon picture and text; earlier or
            // unknown versions get the menu instructions.
            int majorVer;
            // Only the text before the first dot is parsed, so "16.0" gives 16 and takes the
            // ribbon branch.
            if (!int.TryParse(AddinManager.ExcelVersion.Split('.')[0], out majorVer) || majorVer < 12)
            {
                pictureBox1.Image = Resources.excel;
				label8.Text = Resources.TrialInst2003;
            }
            else
            {
                pictureBox1.Image = Resources.ribbon1;
				label8.Text = Resources.TrialInst2007;
            }
        }
				
		/// <summary>
		/// Designer components are freed only on explicit disposal, not from a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Layout stays suspended while every page is set up and resumes once at the end.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTrialWizard));
			this.label7 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.pictPage = new System.Windows.Forms.TabPage();
			this.panel5 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label8 = new System.Windows.Forms.Label();
			this.header2 = new Header();
			this.infoPage1.SuspendLayout();
			this.infoPage2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.infoPage3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.selectLangPage.SuspendLayout();
			this.programInfoPage.SuspendLayout();
			this.trialInfoPage.SuspendLayout();
			this.completingPage.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.pictPage.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// infoPage1
			// 
			this.infoPage1.Image = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.broken_links;
			resources.ApplyResources(this.infoPage1, "infoPage1");
			this.infoPage1.Controls.SetChildIndex(this.label6, 0);
			// 
			// infoPage2
			// 
			this.infoPage2.Image = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.broken_links;
			resources.ApplyResources(this.infoPage2, "infoPage2");
			this.infoPage2.Controls.SetChildIndex(this.panel2, 0);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label7);
			resources.ApplyResources(this.panel2, "panel2");
			// 
			// header1
			// 
			this.header1.Image = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.wizard_top;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.textBox1);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Controls.SetChildIndex(this.textBox1, 0);
			this.panel3.Controls.SetChildIndex(this.label2, 0);
			this.panel3.Controls.SetChildIndex(this.label5, 0);
			// 
			// infoPage3
			// 
			this.infoPage3.Image = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.broken_links;
			resources.ApplyResources(this.infoPage3, "infoPage3");
			this.infoPage3.Controls.SetChildIndex(this.panel4, 0);
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			// 
			// supportLink
			// 
			resources.ApplyResources(this.supportLink, "supportLink");
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			// 
			// selectLangPage
			// 
			resources.ApplyResources(this.selectLangPage, "selectLangPage");
			// 
			// programInfoPage
			// 
			resources.ApplyResources(this.programInfoPage, "programInfoPage");
			// 
			// trialInfoPage
			// 
			resources.ApplyResources(this.trialInfoPage, "trialInfoPage");
			this.trialInfoPage.UseVisualStyleBackColor = true;
			// 
			// completingPage
			// 
			resources.ApplyResources(this.completingPage, "completingPage");
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.pictPage);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.SetChildIndex(this.completingPage, 0);
			this.tabControl.Controls.SetChildIndex(this.pictPage, 0);
			this.tabControl.Controls.SetChildIndex(this.trialInfoPage, 0);
			this.tabControl.Controls.SetChildIndex(this.programInfoPage, 0);
			this.tabControl.Controls.SetChildIndex(this.selectLangPage, 0);
			// 
			// FooterPanel
			// 
			resources.ApplyResources(this.FooterPanel, "FooterPanel");
			this.FooterPanel.WizHelp += new System.EventHandler(this.FooterPanel_WizHelp);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// pictPage
			// 
			this.pictPage.Controls.Add(this.panel5);
			this.pictPage.Controls.Add(this.header2);
			resources.ApplyResources(this.pictPage, "pictPage");
			this.pictPage.Name = "pictPage";
			this.pictPage.UseVisualStyleBackColor = true;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.pictureBox1);
			this.panel5.Controls.Add(this.label8);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// header2
			// 
			this.header2.BackColor = System.Drawing.SystemColors.Control;
			this.header2.CausesValidation = false;
			resources.ApplyResources(this.header2, "header2");
			this.header2.Image = global::PelriRia.FixBrokenLinksAddin.Properties.Resources.wizard_top;
			this.header2.Name = "header2";
			// 
			// FormTrialWizard
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "FormTrialWizard";
			this.Load += new System.EventHandler(this.FormTrialWizard_Load);
			this.infoPage1.ResumeLayout(false);
			this.infoPage1.PerformLayout();
			this.infoPage2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.infoPage3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.selectLangPage.ResumeLayout(false);
			this.programInfoPage.ResumeLayout(false);
			this.trialInfoPage.ResumeLayout(false);
			this.completingPage.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.pictPage.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
