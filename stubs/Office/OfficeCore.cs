// Stand-in for Microsoft.Office.Core (Office's shared types): command bars, the ribbon
// interfaces and custom document properties, with the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3, msoBarFloating = 4, msoBarPopup = 5, msoBarMenuBar = 6 }
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }
    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
    public enum MsoDocProperties { msoPropertyTypeNumber = 1, msoPropertyTypeBoolean = 2, msoPropertyTypeDate = 3, msoPropertyTypeString = 4, msoPropertyTypeFloat = 5 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The application's command bars; a bar is found by its name.</summary>
    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        /// <summary>
        /// MenuBar and Temporary are ignored, and a name already in use is accepted, which adds a
        /// second bar with that name. In Office, a name already in use raises an error, and a
        /// temporary bar is removed when the application closes.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(this, Name as string ?? "Custom " + (bars.Count + 1));
            if (Position is MsoBarPosition)
                bar.Position = (MsoBarPosition)Position;
            bars.Add(bar);
            return bar;
        }

        /// <summary>
        /// Only names match here, ignoring case, so an int index always throws. Office also accepts
        /// a 1-based position.
        /// </summary>
        public CommandBar this[object Index]
        {
            get
            {
                foreach (CommandBar bar in bars)
                    if (string.Equals(bar.Name, Index as string, StringComparison.OrdinalIgnoreCase))
                        return bar;
                throw new ArgumentException("Invalid procedure call or argument: " + Index);
            }
        }

        public int Count { get { return bars.Count; } }

        internal void Remove(CommandBar bar) { bars.Remove(bar); }

        public IEnumerator GetEnumerator() { return bars.GetEnumerator(); }
    }

    public class CommandBar
    {
        private readonly CommandBars owner;

        internal CommandBar(CommandBars owner, string name)
        {
            this.owner = owner;
            Name = name;
            Controls = new CommandBarControls();
            Position = MsoBarPosition.msoBarTop;
        }

        public string Name { get; set; }
        public CommandBarControls Controls { get; private set; }
        public MsoBarPosition Position { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int RowIndex { get; set; }
        public bool Visible { get; set; }

        public void Delete() { owner.Remove(this); }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        /// <summary>
        /// Id, Parameter and Temporary are ignored, and every type except msoControlPopup gives a
        /// plain button. Office copies a built-in control for an Id and builds whichever control
        /// type is asked for.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control;
            if (Type is MsoControlType && (MsoControlType)Type == MsoControlType.msoControlPopup)
                control = new CommandBarPopup(this);
            else
                control = new CommandBarButton(this);
            int before = Before is int ? (int)Before - 1 : controls.Count;
            controls.Insert(Math.Max(0, Math.Min(before, controls.Count)), control);
            return control;
        }

        public int Count { get { return controls.Count; } }

        public CommandBarControl this[int Index] { get { return controls[Index - 1]; } }

        internal void Remove(CommandBarControl control) { controls.Remove(control); }

        public IEnumerator GetEnumerator() { return controls.GetEnumerator(); }
    }

    public abstract class CommandBarControl
    {
        private readonly CommandBarControls owner;

        protected CommandBarControl(CommandBarControls owner)
        {
            this.owner = owner;
            Visible = true;
        }

        public string Caption { get; set; }
        public string Tag { get; set; }
        public bool Visible { get; set; }

        public void Delete() { owner.Remove(this); }
    }

    public class CommandBarButton : CommandBarControl
    {
        internal CommandBarButton(CommandBarControls owner) : base(owner) { }

        public MsoButtonStyle Style { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Runs the button as a click on it does.</summary>
        public void Execute()
        {
            bool cancel = false;
            if (Click != null)
                Click(this, ref cancel);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        internal CommandBarPopup(CommandBarControls owner) : base(owner)
        {
            Controls = new CommandBarControls();
        }

        public CommandBarControls Controls { get; private set; }
    }

    /// <summary>One custom document property of a workbook.</summary>
    public class DocumentProperty
    {
        private readonly DocumentProperties owner;

        internal DocumentProperty(DocumentProperties owner, string name, object value, string linkSource)
        {
            this.owner = owner;
            Name = name;
            Value = value;
            LinkSource = linkSource;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
        /// <summary>The link target of a property linked to content, else null.</summary>
        public string LinkSource { get; private set; }
        public bool LinkToContent { get { return LinkSource != null; } }

        public void Delete() { owner.Remove(this); }
    }

    /// <summary>A workbook's custom document properties, 1-based as in Office.</summary>
    public class DocumentProperties : IEnumerable
    {
        private readonly List<DocumentProperty> items = new List<DocumentProperty>();

        public int Count { get { return items.Count; } }

        public DocumentProperty this[object Index]
        {
            get
            {
                if (Index is int)
                    return items[(int)Index - 1];
                foreach (DocumentProperty p in items)
                    if (string.Equals(p.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase))
                        return p;
                throw new ArgumentException("Invalid procedure call or argument: " + Index);
            }
        }

        /// <summary>
        /// Type is never used: Value is kept as passed, without conversion or checking. Office
        /// requires a value that fits the given type.
        /// </summary>
        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value = null, object LinkSource = null)
        {
            foreach (DocumentProperty p in items)
                if (string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("A property named " + Name + " already exists.");
            if (LinkToContent && !(LinkSource is string))
                throw new ArgumentException("A property linked to content needs a link source.");
            DocumentProperty prop = new DocumentProperty(this, Name, Value == System.Type.Missing ? null : Value, LinkToContent ? (string)LinkSource : null);
            items.Add(prop);
            return prop;
        }

        internal void Remove(DocumentProperty prop) { items.Remove(prop); }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
