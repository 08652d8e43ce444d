/*
 * Dialog that shows a settable prompt and hands back the typed text; its OK and Cancel buttons set
 * the matching dialog result.
 */
using System;
using System.Windows.Forms;

namespace PelriRia.FixBrokenLinksAddin
{
	public partial class FormGetPasswordFromUser : Form
	{
		public FormGetPasswordFromUser()
		{
			InitializeComponent();
		}

		public string Password
		{
			get { return textBoxPassword.Text; }
		}

		public string Prompt
		{
			set { lblPrompt.Text = value; }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
		}

	}
}
