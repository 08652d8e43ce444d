// Stand-in for Microsoft.Office.Interop.Excel (Excel, a host program these machines lack).
// It works on real Open XML workbook files through DocumentFormat.OpenXml: external workbook and
// OLE links, custom document properties, and a report sheet saved as workbook, text or HTML.
// The legacy binary .xls format is not read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using X = DocumentFormat.OpenXml.Spreadsheet;
using Core = Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlLink { xlExcelLinks = 1, xlOLELinks = 2 }
    public enum XlLinkType { xlLinkTypeExcelLinks = 1, xlLinkTypeOLELinks = 2 }
    public enum XlFileFormat { xlWorkbookNormal = -4143, xlTextWindows = 20, xlHtml = 44, xlOpenXMLWorkbook = 51 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        string Version { get; }
        Workbooks Workbooks { get; }
        bool AskToUpdateLinks { get; set; }
        bool DisplayAlerts { get; set; }
        bool ScreenUpdating { get; set; }
        Core.CommandBars CommandBars { get; }
        object GetOpenFilename(object FileFilter, object FilterIndex, object Title, object ButtonText, object MultiSelect);
    }

    public class ApplicationClass : Application
    {
        private readonly Workbooks workbooks;
        private readonly Core.CommandBars commandBars = new Core.CommandBars();

        public ApplicationClass()
        {
            workbooks = new Workbooks(this);
            // These three flags are only stored and nothing here reads them, whereas Excel uses
            // them to prompt for link updates, show alerts and repaint.
            AskToUpdateLinks = true;
            DisplayAlerts = true;
            ScreenUpdating = true;
        }

        /// <summary>From EXCEL_STANDIN_VERSION, "16.0" when it is not set.</summary>
        public string Version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("EXCEL_STANDIN_VERSION");
                return string.IsNullOrEmpty(v) ? "16.0" : v;
            }
        }

        public Workbooks Workbooks { get { return workbooks; } }
        public bool AskToUpdateLinks { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool ScreenUpdating { get; set; }
        public Core.CommandBars CommandBars { get { return commandBars; } }

        /// <summary>Shows an open dialog; the chosen names as an array, or false on cancel.</summary>
        public object GetOpenFilename(object FileFilter, object FilterIndex, object Title, object ButtonText, object MultiSelect)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = DialogFilter(FileFilter as string);
                if (FilterIndex is int)
                    dlg.FilterIndex = (int)FilterIndex;
                if (Title is string)
                    dlg.Title = (string)Title;
                dlg.Multiselect = MultiSelect is bool && (bool)MultiSelect;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return false;
                // With MultiSelect the names come back as a zero-based string array, while Excel
                // returns a one-based array. ButtonText is ignored.
                return dlg.Multiselect ? (object)dlg.FileNames : dlg.FileName;
            }
        }

        /// <summary>
        /// Turns Excel's "text,*.ext" pairs (or a "|"-separated filter) into a dialog filter. As
        /// Windows' own dialog does, "*.xls" also shows .xlsx files.
        /// </summary>
        internal static string DialogFilter(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return "All Files (*.*)|*.*";
            string[] parts = filter.Split(filter.Contains("|") ? '|' : ',');
            List<string> result = new List<string>();
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                List<string> patterns = new List<string>();
                foreach (string p in parts[i + 1].Split(';'))
                {
                    patterns.Add(p.Trim());
                    if (p.Trim().EndsWith("*.xls", StringComparison.OrdinalIgnoreCase))
                        patterns.Add(p.Trim() + "x");
                }
                result.Add(parts[i].Trim() + "|" + string.Join(";", patterns.ToArray()));
            }
            return string.Join("|", result.ToArray());
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> open = new List<Workbook>();
        private readonly Application application;
        private int created;

        internal Workbooks(Application application) { this.application = application; }

        public int Count { get { return open.Count; } }

        public Workbook this[object Index]
        {
            get
            {
                if (Index is int)
                    return open[(int)Index - 1];
                foreach (Workbook wb in open)
                    if (string.Equals(wb.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase))
                        return wb;
                throw new ArgumentException("Subscript out of range");
            }
        }

        /// <summary>
        /// Opens an Open XML workbook; a missing file or another format throws. As in Excel with
        /// alerts off, a workbook that is open already is handed back as it is, unsaved edits and all.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru)
        {
            // Of all the arguments only Filename and ReadOnly are used. UpdateLinks, Password and
            // the rest have no effect here, unlike in Excel.
            string path = Workbook.NormalizePath(Filename);
            Workbook already = open.Find(w => string.Equals(w.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (already != null)
                return already;
            if (!File.Exists(path))
                throw new COMException("'" + Filename + "' could not be found. Check the spelling of the file name, and verify that the file location is correct.");
            Workbook wb = new Workbook(this, path, File.ReadAllBytes(path), ReadOnly is bool && (bool)ReadOnly);
            open.Add(wb);
            return wb;
        }

        /// <summary>A new workbook with one empty sheet, not yet saved.</summary>
        public Workbook Add(object Template)
        {
            // Template is ignored, so a template file never supplies the new workbook's content as
            // it would in Excel.
            created++;
            Workbook wb = new Workbook(this, "Book" + created, null, false);
            open.Add(wb);
            return wb;
        }

        internal void Remove(Workbook wb) { open.Remove(wb); }
    }

    public class Workbook
    {
        private const string FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
        private const string ExternalLinkPathType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";
        private const string OleObjectType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";

        private readonly Workbooks owner;
        private readonly bool readOnly;
        private readonly Core.DocumentProperties properties = new Core.DocumentProperties();
        private readonly Worksheet sheet = new Worksheet();
        private byte[] data;
        private string fullName;
        private XlFileFormat format = XlFileFormat.xlOpenXMLWorkbook;

        internal Workbook(Workbooks owner, string fullName, byte[] data, bool readOnly)
        {
            this.owner = owner;
            this.fullName = fullName;
            this.readOnly = readOnly;
            this.data = data ?? NewPackage();
            try
            {
                Read(doc =>
                {
                    if (doc.CustomFilePropertiesPart != null && doc.CustomFilePropertiesPart.Properties != null)
                        foreach (CustomDocumentProperty p in doc.CustomFilePropertiesPart.Properties.Elements<CustomDocumentProperty>())
                        {
                            string link = p.LinkTarget == null ? null : p.LinkTarget.Value;
                            // Every property is read as a string, whatever type the file stores,
                            // whereas Excel keeps number, date and yes/no types. Saving writes
                            // them all back as text.
                            properties.Add(p.Name.Value, link != null, Core.MsoDocProperties.msoPropertyTypeString, p.FirstChild == null ? null : p.FirstChild.InnerText, link);
                        }
                    return 0;
                });
            }
            catch (Exception ex)
            {
                throw new COMException("Excel cannot open the file '" + Name + "' because the file format or file extension is not valid. " + ex.Message);
            }
        }

        public string Name { get { return Path.GetFileName(fullName); } }
        public string FullName { get { return fullName; } }
        public object ActiveSheet { get { return sheet; } }
        public object CustomDocumentProperties { get { return properties; } }

        /// <summary>
        /// Full paths of the external workbook links, or "ProgId|path!item" of the OLE links;
        /// null when the workbook has none of that kind.
        /// </summary>
        public object LinkSources(object Type)
        {
            bool ole = Type is XlLink && (XlLink)Type == XlLink.xlOLELinks;
            string[] links = Read(doc => Links(doc, ole).Select(l => l.Value).ToArray());
            // The names come back as a zero-based string array, while Excel returns a one-based
            // array.
            return links.Length == 0 ? null : links;
        }

        /// <summary>Retargets one link in the file's parts (kept in memory until Save).</summary>
        public void ChangeLink(string Name, string NewName, XlLinkType Type)
        {
            bool ole = Type == XlLinkType.xlLinkTypeOLELinks;
            string target = NormalizePath(ole ? OleDocument(NewName) : NewName);
            Edit(doc =>
            {
                foreach (KeyValuePair<ExternalWorkbookPart, string> link in Links(doc, ole))
                {
                    if (!string.Equals(link.Value, Name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    ExternalWorkbookPart part = link.Key;
                    string id = ole ? part.ExternalLink.GetFirstChild<X.OleLink>().Id.Value : part.ExternalLink.GetFirstChild<X.ExternalBook>().Id.Value;
                    string type = part.ExternalRelationships.First(r => r.Id == id).RelationshipType;
                    part.DeleteExternalRelationship(id);
                    part.AddExternalRelationship(type, new Uri(target, UriKind.RelativeOrAbsolute), id);
                    return;
                }
                throw new COMException("Method 'ChangeLink' of object '_Workbook' failed: no link " + Name);
            });
        }

        public void Save()
        {
            if (readOnly)
                throw new COMException("'" + Name + "' is read-only. To save a copy, click OK, then give the workbook a new name in the Save As dialog box.");
            if (format == XlFileFormat.xlTextWindows)
            {
                File.WriteAllText(fullName, sheet.ToText());
                return;
            }
            // HTML output holds only cell values and leaves out the fonts, merges and column
            // widths that Excel writes.
            if (format == XlFileFormat.xlHtml)
            {
                File.WriteAllText(fullName, sheet.ToHtml());
                return;
            }
            Edit(WriteParts);
            File.WriteAllBytes(fullName, data);
        }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout)
        {
            // Only Filename and FileFormat are used. Passwords, backup, access mode and the other
            // arguments are ignored, unlike in Excel.
            fullName = NormalizePath((string)Filename);
            if (FileFormat is XlFileFormat)
                format = (XlFileFormat)FileFormat;
            File.Delete(fullName);
            Save();
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // When SaveChanges is omitted nothing is saved and no prompt appears, whereas Excel
            // asks about unsaved changes when alerts are on. Filename is ignored too.
            if (SaveChanges is bool && (bool)SaveChanges)
                Save();
            owner.Remove(this);
        }

        /// <summary>Excel takes either separator; this machine's paths use '/'.</summary>
        internal static string NormalizePath(string path)
        {
            if (path.Contains("://"))
                return path;
            if (Path.DirectorySeparatorChar == '/')
                path = path.Replace('\\', '/');
            return Path.GetFullPath(path);
        }

        private static string OleDocument(string link)
        {
            int start = link.IndexOf('|');
            int stop = link.LastIndexOf('!');
            if (stop <= start)
                stop = link.Length;
            return link.Substring(start + 1, stop - start - 1);
        }

        private IEnumerable<KeyValuePair<ExternalWorkbookPart, string>> Links(SpreadsheetDocument doc, bool ole)
        {
            List<KeyValuePair<ExternalWorkbookPart, string>> links = new List<KeyValuePair<ExternalWorkbookPart, string>>();
            foreach (ExternalWorkbookPart part in doc.WorkbookPart.ExternalWorkbookParts)
            {
                X.ExternalLink root = part.ExternalLink;
                X.OleLink oleLink = root.GetFirstChild<X.OleLink>();
                if (ole && oleLink != null)
                {
                    string path = Target(part, oleLink.Id.Value);
                    X.OleItem item = oleLink.Descendants<X.OleItem>().FirstOrDefault();
                    links.Add(new KeyValuePair<ExternalWorkbookPart, string>(part,
                        oleLink.ProgId.Value + "|" + path + (item == null ? "" : "!" + item.Name.Value)));
                }
                else if (!ole && root.GetFirstChild<X.ExternalBook>() != null)
                {
                    links.Add(new KeyValuePair<ExternalWorkbookPart, string>(part, Target(part, root.GetFirstChild<X.ExternalBook>().Id.Value)));
                }
            }
            return links;
        }

        private string Target(ExternalWorkbookPart part, string id)
        {
            Uri uri = part.ExternalRelationships.First(r => r.Id == id).Uri;
            if (uri.IsAbsoluteUri)
                return uri.IsFile ? uri.LocalPath : uri.OriginalString;
            string relative = Uri.UnescapeDataString(uri.OriginalString);
            if (relative.StartsWith("file:///"))
                relative = relative.Substring(8);
            return NormalizePath(Path.Combine(Path.GetDirectoryName(fullName), relative));
        }

        private void WriteParts(SpreadsheetDocument doc)
        {
            if (doc.CustomFilePropertiesPart != null)
                doc.DeletePart(doc.CustomFilePropertiesPart);
            if (properties.Count != 0)
            {
                Properties props = new Properties();
                int pid = 2;
                foreach (Core.DocumentProperty p in properties)
                {
                    CustomDocumentProperty cp = new CustomDocumentProperty { FormatId = FormatId, PropertyId = pid++, Name = p.Name };
                    if (p.LinkToContent)
                        cp.LinkTarget = p.LinkSource;
                    cp.AppendChild(new VTLPWSTR(Convert.ToString(p.Value)));
                    props.AppendChild(cp);
                }
                doc.AddCustomFilePropertiesPart().Properties = props;
            }
            if (sheet.HasCells)
            {
                WorksheetPart ws = doc.WorkbookPart.WorksheetParts.First();
                ws.Worksheet.RemoveAllChildren<X.SheetData>();
                ws.Worksheet.AppendChild(sheet.ToSheetData());
            }
        }

        private T Read<T>(Func<SpreadsheetDocument, T> read)
        {
            using (MemoryStream ms = new MemoryStream(data, false))
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(ms, false))
                return read(doc);
        }

        private void Edit(Action<SpreadsheetDocument> edit)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(data, 0, data.Length);
                using (SpreadsheetDocument doc = SpreadsheetDocument.Open(ms, true))
                    edit(doc);
                data = ms.ToArray();
            }
        }

        private static byte[] NewPackage()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (SpreadsheetDocument doc = SpreadsheetDocument.Create(ms, SpreadsheetDocumentType.Workbook))
                {
                    WorkbookPart wb = doc.AddWorkbookPart();
                    WorksheetPart ws = wb.AddNewPart<WorksheetPart>();
                    ws.Worksheet = new X.Worksheet(new X.SheetData());
                    wb.Workbook = new X.Workbook(new X.Sheets(new X.Sheet { Name = "Sheet1", SheetId = 1, Id = wb.GetIdOfPart(ws) }));
                }
                return ms.ToArray();
            }
        }
    }

    /// <summary>The sheet of a new workbook: cell values by row and column.</summary>
    public class Worksheet
    {
        private readonly SortedDictionary<int, SortedDictionary<int, string>> rows = new SortedDictionary<int, SortedDictionary<int, string>>();

        public Range get_Range(object Cell1, object Cell2)
        {
            // Cell2 is ignored and only the start of Cell1 is parsed, so a two-argument range
            // stands for its first cell alone, unlike in Excel.
            return new Range(this, (string)Cell1);
        }

        internal bool HasCells { get { return rows.Count != 0; } }

        internal void SetValue(int row, int column, string value)
        {
            if (!rows.ContainsKey(row))
                rows[row] = new SortedDictionary<int, string>();
            rows[row][column] = value;
        }

        private IEnumerable<string[]> Lines()
        {
            int last = rows.Count == 0 ? 0 : rows.Keys.Max();
            for (int r = 1; r <= last; r++)
            {
                if (!rows.ContainsKey(r))
                {
                    yield return new string[0];
                    continue;
                }
                string[] cells = new string[rows[r].Keys.Max()];
                foreach (KeyValuePair<int, string> c in rows[r])
                    cells[c.Key - 1] = c.Value;
                yield return cells;
            }
        }

        internal string ToText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string[] line in Lines())
                sb.Append(string.Join("\t", line)).Append("\r\n");
            return sb.ToString();
        }

        internal string ToHtml()
        {
            StringBuilder sb = new StringBuilder("<html><body><table>\r\n");
            foreach (string[] line in Lines())
            {
                sb.Append("<tr>");
                foreach (string cell in line)
                    sb.Append("<td>").Append(System.Net.WebUtility.HtmlEncode(cell ?? "")).Append("</td>");
                sb.Append("</tr>\r\n");
            }
            return sb.Append("</table></body></html>\r\n").ToString();
        }

        internal X.SheetData ToSheetData()
        {
            X.SheetData sd = new X.SheetData();
            foreach (KeyValuePair<int, SortedDictionary<int, string>> row in rows)
            {
                X.Row r = new X.Row { RowIndex = (uint)row.Key };
                foreach (KeyValuePair<int, string> c in row.Value)
                    r.AppendChild(new X.Cell { CellReference = Range.ColumnName(c.Key) + row.Key, DataType = X.CellValues.InlineString, InlineString = new X.InlineString(new X.Text(c.Value)) });
                sd.AppendChild(r);
            }
            return sd;
        }
    }

    /// <summary>A range; its value lands in its top-left cell, as in a merged range.</summary>
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int row;
        private readonly int column;

        internal Range(Worksheet sheet, string address)
        {
            this.sheet = sheet;
            string first = address.Split(':')[0].Replace("$", "");
            int i = 0;
            while (i < first.Length && char.IsLetter(first[i]))
                column = column * 26 + char.ToUpperInvariant(first[i++]) - 'A' + 1;
            row = int.Parse(first.Substring(i));
            Font = new Font();
        }

        public Font Font { get; private set; }
        /// <summary>
        /// ColumnWidth is only stored and never reaches any saved output, unlike in Excel.
        /// </summary>
        public object ColumnWidth { get; set; }

        /// <summary>
        /// Does nothing and returns null, where Excel merges the cells of the range.
        /// </summary>
        public object Merge(object Across) { return null; }

        public void set_Value(object RangeValueDataType, object value)
        {
            // Every value is stored as text, so numbers and dates lose their type, unlike in
            // Excel. RangeValueDataType is ignored.
            sheet.SetValue(row, column, Convert.ToString(value));
        }

        internal static string ColumnName(int column)
        {
            string name = string.Empty;
            for (; column > 0; column = (column - 1) / 26)
                name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }
    }

    public class Font
    {
        /// <summary>
        /// Bold, Italic and Color are only stored, and no saved output shows them, unlike in Excel.
        /// </summary>
        public object Bold { get; set; }
        public object Italic { get; set; }
        public object Color { get; set; }
    }
}
