/*
 * A fixed 300 by 40 tool window with one progress bar, no control box and no taskbar button.
 * StartPosition Manual leaves its placement to the caller. Minimum, Maximum and Step pass straight
 * to the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia.FixBrokenLinksAddin
{
    /// <summary>
    /// A small progress window shown over FormMain while it works through its table.
    /// </summary>
    internal class FormProgress : Form
    {
        private ProgressBar progressBar = new ProgressBar();

        public FormProgress()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = Properties.Resources.Title;
            ClientSize = new Size(300, 40);
            progressBar.SetBounds(10, 10, 280, 20);
            Controls.Add(progressBar);
        }

        public int Minimum
        {
            get { return progressBar.Minimum; }
            set { progressBar.Minimum = value; }
        }

        public int Maximum
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        public int Step
        {
            get { return progressBar.Step; }
            set { progressBar.Step = value; }
        }

        /// <summary>
        /// Advances the bar; it stops at Maximum.
        /// </summary>
        public void Increment(int value)
        {
            // Clamped at Maximum: with Maximum 10 and Value 8, Increment(5) sets 10, not 13, which
            // ProgressBar.Value would reject.
            progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + value);
            // Repaints now, so the bar moves during a busy loop.
            progressBar.Update();
        }
    }
}
