// Stand-in for the maker's wizard controls (PelriRia.Controls.Wizard) and its menu button
// (PelriRia.Controls.AltTextButton): one page at a time with Back, Next, Cancel and Help.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia.Controls.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(WizardPage page) { Page = page; }

        /// <summary>The page to go to; a handler may change it.</summary>
        public WizardPage Page { get; set; }
    }

    public class WizardPage : Panel
    {
        public bool IsFinishPage { get; set; }

        public event EventHandler ShowFromNext;
        public event EventHandler ShowFromBack;
        public event PageEventHandler CloseFromNext;
        public event PageEventHandler CloseFromBack;
        public event EventHandler ShowHelp;

        internal void RaiseShow(bool fromNext)
        {
            EventHandler handler = fromNext ? ShowFromNext : ShowFromBack;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal void RaiseClose(bool fromNext, PageEventArgs e)
        {
            PageEventHandler handler = fromNext ? CloseFromNext : CloseFromBack;
            if (handler != null)
                handler(this, e);
        }

        internal void RaiseHelp()
        {
            if (ShowHelp != null)
                ShowHelp(this, EventArgs.Empty);
        }
    }

    public class WizardPageCollection : List<WizardPage> { }

    public class Wizard : UserControl
    {
        private const int ButtonArea = 44;
        private readonly Button btnBack = new Button();
        private readonly Button btnNext = new Button();
        private readonly Button btnCancel = new Button();
        private readonly Button btnHelp = new Button();
        private readonly Stack<WizardPage> history = new Stack<WizardPage>();
        private readonly WizardPageCollection pages = new WizardPageCollection();
        private WizardPage current;
        private bool started;

        public PelriRia.Controls.AltTextButton altTextBtn = new PelriRia.Controls.AltTextButton();

        public event EventHandler altTextButton_Click;
        public event EventHandler altTextButton_ArrowClick;

        public Wizard()
        {
            Padding = new Padding(0, 0, 0, ButtonArea);
            btnBack.Text = "< Back";
            btnNext.Text = "Next >";
            btnCancel.Text = "Cancel";
            btnHelp.Text = "Help";
            altTextBtn.Size = new Size(150, 25);
            Button[] buttons = { btnHelp, btnCancel, btnNext, btnBack };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Size = new Size(80, 25);
                buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                Controls.Add(buttons[i]);
            }
            altTextBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Controls.Add(altTextBtn);
            btnBack.Click += delegate { Back(); };
            btnNext.Click += delegate { Next(); };
            btnCancel.Click += delegate { Form f = FindForm(); if (f != null) f.Close(); };
            btnHelp.Click += delegate { if (current != null) current.RaiseHelp(); };
            altTextBtn.Click += delegate(object s, EventArgs e) { if (altTextButton_Click != null) altTextButton_Click(altTextBtn, e); };
            altTextBtn.ArrowClick += delegate(object s, EventArgs e) { if (altTextButton_ArrowClick != null) altTextButton_ArrowClick(altTextBtn, e); };
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WizardPageCollection Pages { get { return pages; } }

        public WizardPage CurrentPage { get { return current; } }

        public string NextText { get { return btnNext.Text; } set { btnNext.Text = value; } }
        public string CancelText { get { return btnCancel.Text; } set { btnCancel.Text = value; } }
        /// <summary>Caption only; the pages set NextText themselves.</summary>
        public string FinishText { get; set; }
        public bool NextEnabled { get { return btnNext.Enabled; } set { btnNext.Enabled = value; } }
        public bool BackEnabled { get { return btnBack.Enabled; } set { btnBack.Enabled = value; } }
        public bool AltTextButtonVisible { get { return altTextBtn.Visible; } set { altTextBtn.Visible = value; } }
        public bool AltTextButtonEnabled { get { return altTextBtn.Enabled; } set { altTextBtn.Enabled = value; } }
        /// <summary>A plain flag the form reads and writes.</summary>
        public bool Modified { get; set; }

        /// <summary>Raises CloseFromNext of the current page, then shows the page it leaves set.</summary>
        public void Next()
        {
            int index = pages.IndexOf(current);
            PageEventArgs e = new PageEventArgs(index + 1 < pages.Count ? pages[index + 1] : null);
            current.RaiseClose(true, e);
            if (e.Page == null)
            {
                Form f = FindForm();
                if (f != null)
                    f.Close();
                return;
            }
            NextTo(e.Page);
        }

        /// <summary>Raises CloseFromBack of the current page; by default back to the page it came from.</summary>
        public void Back()
        {
            int index = pages.IndexOf(current);
            PageEventArgs e = new PageEventArgs(history.Count != 0 ? history.Peek() : pages[Math.Max(0, index - 1)]);
            current.RaiseClose(false, e);
            while (history.Count != 0 && history.Pop() != e.Page) { }
            Show(e.Page, false);
        }

        /// <summary>Goes forward to the page and raises its ShowFromNext.</summary>
        public void NextTo(WizardPage page)
        {
            if (page == pages[0])
                history.Clear();
            else if (page != current)
                history.Push(current);
            Show(page, true);
        }

        private void Show(WizardPage page, bool fromNext)
        {
            foreach (WizardPage p in pages)
                p.Visible = p == page;
            page.Dock = DockStyle.Fill;
            current = page;
            BackEnabled = page != pages[0];
            NextEnabled = true;
            page.RaiseShow(fromNext);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int top = ClientSize.Height - ButtonArea + 10;
            btnHelp.Location = new Point(ClientSize.Width - 90, top);
            btnCancel.Location = new Point(ClientSize.Width - 180, top);
            btnNext.Location = new Point(ClientSize.Width - 280, top);
            btnBack.Location = new Point(ClientSize.Width - 365, top);
            altTextBtn.Location = new Point(10, top);
        }

        /// <summary>The first page is shown once the form has loaded, since its handlers use what Load made.</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Form form = FindForm();
            if (form == null || started)
                return;
            started = true;
            form.Shown += delegate { if (pages.Count != 0 && current == null) NextTo(pages[0]); };
        }
    }

    /// <summary>Title and image across the top of a page.</summary>
    public class Header : Control
    {
        private Image image;

        public Header()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Dock = DockStyle.Top;
            Height = 64;
        }

        public string Title { get { return Text; } set { Text = value; Invalidate(); } }
        public Image Image { get { return image; } set { image = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
                e.Graphics.DrawImage(image, ClientRectangle);
            using (System.Drawing.Font font = new System.Drawing.Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Title, font, new Point(12, 12), ForeColor);
        }
    }

    /// <summary>A page with an image beside its content.</summary>
    public class InfoPage : Panel
    {
        private Image image;

        public InfoPage()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Padding = new Padding(164, 0, 0, 0);
        }

        public Image Image { get { return image; } set { image = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
                e.Graphics.DrawImage(image, new Rectangle(0, 0, Padding.Left, Height));
        }
    }
}

namespace PelriRia.Controls
{
    /// <summary>A button with a drop-down arrow beside it.</summary>
    public class AltTextButton : UserControl
    {
        public enum ActiveTextEnum { Main, Alt }

        private readonly Button main = new Button();
        private readonly Button arrow = new Button();

        public event EventHandler ArrowClick;

        public AltTextButton()
        {
            arrow.Text = "\u25BC";
            arrow.Width = 22;
            arrow.Dock = DockStyle.Right;
            main.Dock = DockStyle.Fill;
            Controls.Add(main);
            Controls.Add(arrow);
            main.Click += delegate(object s, EventArgs e) { OnClick(e); };
            arrow.Click += delegate(object s, EventArgs e) { if (ArrowClick != null) ArrowClick(this, e); };
        }

        public string MainText { get { return main.Text; } set { main.Text = value; } }
        public ActiveTextEnum ActiveText { get; set; }
    }
}
