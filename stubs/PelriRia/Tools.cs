// Stand-in for the maker's tool libraries: PelriRia.Tools (per-user product settings and the
// late-binding Excel wrapper ExcelInvoke), PelriRia.HTMLHelp (opens a help topic in hh.exe) and
// MLCL (pictures and icons for Office's ribbon).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace PelriRia.Tools
{
    /// <summary>The user's product settings, kept in a file under the application-data folder.</summary>
    public class MLProductSettings
    {
        private string language = "en-US";

        private static string FileName
        {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PelriRia"), "ProductSettings.txt"); }
        }

        public void Load()
        {
            if (!File.Exists(FileName))
                return;
            foreach (string line in File.ReadAllLines(FileName))
                if (line.StartsWith("Language="))
                    language = line.Substring("Language=".Length);
        }

        /// <summary>Setting the language saves it at once.</summary>
        public string Language
        {
            get { return language; }
            set
            {
                language = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                File.WriteAllText(FileName, "Language=" + value + Environment.NewLine);
            }
        }
    }
}

namespace PelriRia.Tools.ExcelInvoke
{
    /// <summary>Calls members of Excel's objects by name, as late binding does.</summary>
    internal static class Late
    {
        internal static object Get(object target, string name, params object[] args)
        {
            return Call(target, name, BindingFlags.GetProperty, args);
        }

        internal static object Call(object target, string name, BindingFlags flags, params object[] args)
        {
            try
            {
                return target.GetType().InvokeMember(name, flags | BindingFlags.Public | BindingFlags.Instance, null, target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }

    public class Workbook
    {
        private readonly object workbook;

        public Workbook(object workbook) { this.workbook = workbook; }

        public DocumentProperties CustomDocumentProperties
        {
            get { return new DocumentProperties(Late.Get(workbook, "CustomDocumentProperties")); }
        }

        public void Save() { Late.Call(workbook, "Save", BindingFlags.InvokeMethod); }
    }

    public class DocumentProperties
    {
        private readonly object properties;

        internal DocumentProperties(object properties) { this.properties = properties; }

        public int Count { get { return (int)Late.Get(properties, "Count"); } }

        public DocumentProperty this[int index] { get { return new DocumentProperty(Late.Get(properties, "Item", index)); } }

        /// <summary>Throws when no property has that name.</summary>
        public DocumentProperty this[string name] { get { return new DocumentProperty(Late.Get(properties, "Item", name)); } }

        public DocumentProperty Add(string name, bool linkToContent, object type, object value, object linkSource)
        {
            return new DocumentProperty(Late.Call(properties, "Add", BindingFlags.InvokeMethod, name, linkToContent, type, value, linkSource));
        }
    }

    public class DocumentProperty
    {
        private readonly object property;

        internal DocumentProperty(object property) { this.property = property; }

        public string Name { get { return (string)Late.Get(property, "Name"); } }
        public string LinkSource { get { return (string)Late.Get(property, "LinkSource"); } }
        public bool LinkToContent { get { return (bool)Late.Get(property, "LinkToContent"); } }
        public object Value { get { return Late.Get(property, "Value"); } }

        public void Delete() { Late.Call(property, "Delete", BindingFlags.InvokeMethod); }
    }
}

namespace PelriRia.HTMLHelp
{
    public static class Helper
    {
        /// <summary>Opens a topic of the named help file beside the caller's assembly in hh.exe.</summary>
        public static void ShowTopic(object parent, string name, int topicId)
        {
            string folder = Path.GetDirectoryName(parent.GetType().Assembly.Location);
            Process.Start("hh.exe", string.Format("-mapid {0} {1}", topicId, Path.Combine(folder, name + ".chm")));
        }
    }
}

namespace MLCL
{
    /// <summary>A picture as Office's ribbon takes it.</summary>
    public class PictureDisp : stdole.IPictureDisp
    {
        public PictureDisp(Image image) { Image = image; }

        public Image Image { get; private set; }

        /// <summary>
        /// Handle is always 0 and setting hPal does nothing. An OLE picture returns the handle of
        /// its bitmap.
        /// </summary>
        public int Handle { get { return 0; } }
        public int hPal { get { return 0; } set { } }
        public short Type { get { return 1; } }
        public int Width { get { return Image.Width * 2540 / 96; } }
        public int Height { get { return Image.Height * 2540 / 96; } }

        /// <summary>
        /// Only the destination rectangle is used: the whole image is scaled into it, and the
        /// source rectangle (xSrc, ySrc, cxSrc, cySrc) and prcWBounds are ignored. IPicture's
        /// Render draws only the given part of the picture.
        /// </summary>
        public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds)
        {
            using (Graphics g = Graphics.FromHdc(new IntPtr(hdc)))
                g.DrawImage(Image, new Rectangle(x, y, cx, cy));
        }
    }

    public static class CustomAxHost
    {
        public static stdole.IPictureDisp GetIPictureDispFromImage(Image image)
        {
            return new PictureDisp(image);
        }
    }

    /// <summary>One image of an icon file that holds several.</summary>
    public class MultiIcon
    {
        private readonly Icon icon;

        public MultiIcon(Icon icon) { this.icon = icon; }

        /// <summary>The image at that index (the last one when there are fewer) as an icon of its own.</summary>
        public Icon BuildIcon(int index)
        {
            byte[] file;
            using (MemoryStream ms = new MemoryStream())
            {
                icon.Save(ms);
                file = ms.ToArray();
            }
            int count = BitConverter.ToUInt16(file, 4);
            int entry = 6 + 16 * Math.Max(0, Math.Min(index, count - 1));
            int size = BitConverter.ToInt32(file, entry + 8);
            int offset = BitConverter.ToInt32(file, entry + 12);
            using (MemoryStream single = new MemoryStream())
            {
                single.Write(file, 0, 6);
                single.Position = 4;
                single.Write(BitConverter.GetBytes((ushort)1), 0, 2);
                single.Write(file, entry, 12);
                single.Write(BitConverter.GetBytes(22), 0, 4);
                single.Write(file, offset, size);
                single.Position = 0;
                return new Icon(single);
            }
        }
    }
}
