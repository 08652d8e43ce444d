/*
 * Models one link target in a tree of workbook links. Each node holds its own link string and two
 * tables of child links, one for Excel links and one for OLE links. An OLE link string is read as
 * "server|document!item": Server takes the text before the first '|', Document the text between
 * the first '|' and the last '!', and Item the text after the last '!'; a plain link string is
 * used whole as the file. ParseLinkSources checks each child that is neither skipped nor already
 * parsed, then checks the node itself. A file URI is tested on disk and any other URI with a web
 * request. ChangeLinkSource swaps in a new target while OldLinkSource keeps the string given to
 * the constructor, and Open opens the copied file instead when Copied is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Net;
using System.IO;


namespace PelriRia.FixBrokenLinksAddin
{
    class CLinkSource
    {
        /// <summary>
        /// Child links keyed by their LinkSource string at the time they are added. AddExcelSource
        /// ignores a later child with the same key, so the first one added is kept.
        /// </summary>
        private Hashtable htExcelSources = new Hashtable();
        /// <summary>
        /// OLE children, keyed and de-duplicated the same way as the Excel children by
        /// AddOLESource.
        /// </summary>
        private Hashtable htOLESources = new Hashtable();
        private bool root;
        private string linksource;
        /// <summary>
        /// Set only in the constructor. OldFullFilename can therefore still return the original
        /// target after ChangeLinkSource has replaced linksource.
        /// </summary>
        private string oldlinksource;
        private bool olelink;
        /// <summary>
        /// Null for a top-level node; HasParent only tests this reference.
        /// </summary>
        private CLinkSource parent;
        /// <summary>
        /// Set to true only at the end of CheckStatus, so ParseLinkSources checks each node at most
        /// once.
        /// </summary>
        private bool parsed;
        /// <summary>
        /// Written by CheckStatus and also by the Repaired setter. Until one of them runs it stays
        /// false, so Status reports an unchecked link as not found.
        /// </summary>
        private bool exists;
        private bool skipped;
        private string skipped_reason;
        private bool patched;
        private string idlink;
        private bool repaired;
        /// <summary>
        /// ChangeLinkSource stores the link string it replaces here, overwriting any value set
        /// through RepairedLinkSource.
        /// </summary>
        private string repaired_linksource;
        private string password;
        private string write_res_password;
        string copied_linksource;
        bool copied;
        private string newfullfilename;
        private string oldfullfilename;
        public CLinkSource(bool root, CLinkSource parent, string linksource, bool olelink)
        {
            this.root = root;
            this.parent = parent;
            this.linksource = linksource;
            // Both strings start equal. Only linksource changes later, through ChangeLinkSource.
            this.oldlinksource = linksource;
            this.olelink = olelink;
            this.parsed = false;
            this.exists = false;
            this.password = null;
            this.write_res_password = null;
            skipped = false;
            patched = false;
            idlink = string.Empty;
            repaired = false;
            repaired_linksource = string.Empty;
            copied_linksource = string.Empty;
            copied = false;
            newfullfilename = string.Empty;
            oldfullfilename = string.Empty;
        }
        public string LinkSource
        {
            get { return linksource; }
        }
        public string OldLinkSource
        {
            get { return oldlinksource; }
        }
        public bool IsOLELink
        {
            get { return olelink; }
        }
        /// <summary>
        /// Example: "Srv|C:\a.xls!R1" gives "Srv". A skipped link returns the raw string and a
        /// non-OLE link returns an empty string.
        /// </summary>
        public string Server
        {
            get
            {
                if (Skipped)
                {
                    return linksource;
                }
                if (olelink)
                {
                    return LinkSource.Substring(0, LinkSource.IndexOf('|'));
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Example: "Srv|C:\a.xls!R1" gives "C:\a.xls", and "Srv|C:\a.xls" with no '!' runs to the
        /// end and also gives "C:\a.xls".
        /// </summary>
        public string Document
        {
            get
            {
                if (Skipped)
                {
                    return linksource;
                }
                if (olelink)
                {
                    int istart;
                    int istop;
                    try
                    {
                        istart = LinkSource.IndexOf('|');
                        istop = LinkSource.LastIndexOf('!');
                        // With no '!' the document runs to the end of the string instead of giving
                        // Substring a negative length.
                        if (istop == -1)
                        {
                            istop = LinkSource.Length;
                        }
                        string doc = linksource.Substring(istart + 1, istop - istart - 1);
                        return doc;
                    }
                    catch (System.Exception)
                    {
                        return LinkSource;
                    }
                }
                else
                {
                    return LinkSource;
                }
            }
        }
        /// <summary>
        /// With no '!' LastIndexOf returns -1, so the whole string comes back. Example:
        /// "Srv|C:\a.xls!R1" gives "R1".
        /// </summary>
        public string Item
        {
            get
            {
                if (Skipped)
                {
                    return linksource;
                }
                if (olelink)
                {
                    return LinkSource.Substring(LinkSource.LastIndexOf('!') + 1);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// The OLE branch returns the raw string when skipped, but a skipped non-OLE link still
        /// goes through GetFilename and its URI parsing.
        /// </summary>
        public string Filename
        {
            get
            {
                if (olelink)
                {
                    if (Skipped)
                    {
                        return linksource;
                    }
                    return GetFilename(Document);
                }
                return GetFilename(LinkSource);
            }
        }
        public string Pathname
        {
            get
            {
                if (olelink)
                {
                    if (Skipped)
                    {
                        return linksource;
                    }
                    return GetPathname(Document);
                }
                return GetPathname(LinkSource);
            }
        }
        /// <summary>
        /// The document part for OLE links and the whole string otherwise. CheckStatus, IsWorkbook,
        /// LinkType and Open all resolve the target through this property.
        /// </summary>
        public string FullFilename
        {
            get
            {
                if (olelink)
                {
                    return Document;
                }
                return LinkSource;
            }
        }
        public bool Parsed
        {
            get
            {
                return parsed;
            }
        }
        public string Password
        {
            set
            {
                password = value;
            }
            get
            {
                return password;
            }
        }
        public string WriteResPassword
        {
            set
            {
                write_res_password = value;
            }
            get
            {
                return write_res_password;
            }
        }
        public bool Skipped
        {
            set
            {
                skipped = value;
            }
            get
            {
                return skipped;
            }
        }
        public string SkippedReason
        {
            set
            {
                skipped_reason = value;
            }
            get
            {
                return skipped_reason;
            }
        }
        public bool Root
        {
            set
            {
                root = value;
            }
            get
            {
                return root;
            }
        }
        /// <summary>
        /// Builds a new list on each call from the table's values, so changing the returned list
        /// does not change this node. Hashtable enumeration does not follow insertion order.
        /// </summary>
        public List<CLinkSource> ExcelSources
        {
            get
            {
                List<CLinkSource> sources = new List<CLinkSource>(htExcelSources.Count);
                IDictionaryEnumerator enumerator = htExcelSources.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    sources.Add((CLinkSource)enumerator.Value);
                }
                return sources;
            }
        }
        public List<CLinkSource> OLESources
        {
            get
            {
                List<CLinkSource> sources = new List<CLinkSource>(htOLESources.Count);
                IDictionaryEnumerator enumerator = htOLESources.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    sources.Add((CLinkSource)enumerator.Value);
                }
                return sources;
            }
        }
        public bool Exist
        {
            get
            {
                return exists;
            }
        }
        public bool Patched
        {
            set
            {
                patched = value;
            }
            get
            {
                return patched;
            }
        }
        public string LinkID
        {
            set
            {
                idlink = value;
            }
            get
            {
                return idlink;
            }
        }
        /// <summary>
        /// OLE links report their server part, or "OLE" when skipped. Other links are reported as a
        /// local worksheet or a remote file depending on whether FullFilename parses as a file URI.
        /// </summary>
        public string LinkType
        {
            get
            {
                if (olelink)
                {
                    if (Skipped)
                    {
                        return "OLE";
                    }
                    return Server;
                }
                // new Uri throws UriFormatException for a string that is not an absolute URI, and
                // this getter does not catch it.
                System.Uri u = new Uri(FullFilename);
                if (u.IsFile)
                {
                    return Properties.Resources.Worksheet;
                }
                else
                {
                    return Properties.Resources.RemoteFile;
                }
            }
        }
        /// <summary>
        /// A skipped link takes precedence over a missing one, so a skipped link never reports not
        /// found.
        /// </summary>
        public string Status
        {
            get
            {
                if (skipped)
                {
                    return string.Format(Properties.Resources.FileSkipped, Filename);
                }
                if (!Exist)
                {
                    return string.Format(Properties.Resources.SourceNotFound, Filename);
                }
                return Properties.Resources.OK;
            }
        }
        /// <summary>
        /// The setter also sets exists to the same value. Setting it true makes Status report OK
        /// without a new check, and setting it false marks the link missing.
        /// </summary>
        public bool Repaired
        {
            set
            {
                repaired = value;
                exists = value;
            }
            get
            {
                return repaired;
            }
        }
        public string RepairedLinkSource
        {
            set
            {
                repaired_linksource = value;
            }
            get
            {
                return repaired_linksource;
            }
        }
        public bool Copied
        {
            set
            {
                copied = value;
            }
            get
            {
                return copied;
            }
        }
        public string CopiedLinkSource
        {
            set
            {
                copied_linksource = value;
            }
            get
            {
                return copied_linksource;
            }
        }
        public string NewFullFilename
        {
            set
            {
                newfullfilename = value;
            }
            get
            {
                return newfullfilename;
            }
        }
        /// <summary>
        /// Uses the same '|' and '!' split as Document, but on the constructor's string, so it
        /// still gives the original document after ChangeLinkSource. A skipped OLE link returns the
        /// current linksource, and any exception yields an empty string rather than the whole
        /// string.
        /// </summary>
        public string OldFullFilename
        {
            get
            {
                try
                {
                    if (olelink)
                    {
                        if (Skipped)
                        {
                            return linksource;
                        }
                        int istart = oldlinksource.IndexOf('|');
                        int istop = oldlinksource.LastIndexOf('!');
                        if (istop == -1)
                        {
                            istop = oldlinksource.Length;
                        }
                        return oldlinksource.Substring(istart + 1, istop - istart - 1);
                    }
                    return oldlinksource;
                }
                catch (System.Exception)
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// The key is the child's LinkSource at this moment. A later ChangeLinkSource on the child
        /// does not re-key its entry in this table.
        /// </summary>
        public void AddExcelSource(CLinkSource linkSource)
        {
            if (!htExcelSources.ContainsKey(linkSource.LinkSource))
            {
                htExcelSources.Add(linkSource.LinkSource, linkSource);
            }
        }
        public void AddOLESource(CLinkSource linkSource)
        {
            if (!htOLESources.ContainsKey(linkSource.LinkSource))
            {
                htOLESources.Add(linkSource.LinkSource, linkSource);
            }
        }
        /// <summary>
        /// Checks the Excel children first, then the OLE children, then this node. Skipped or
        /// already parsed children are left as they are, but this node is checked even if it is
        /// skipped. Grandchildren are not visited, because CheckStatus does not descend into the
        /// tree.
        /// </summary>
        public void ParseLinkSources()
        {
            IDictionaryEnumerator enumerator = htExcelSources.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CLinkSource LinkSource = (CLinkSource)enumerator.Value;
                if (LinkSource.Skipped)
                {
                    continue;
                }
                if (!LinkSource.Parsed)
                {
                    LinkSource.CheckStatus();
                }
            }
            IDictionaryEnumerator enumerator1 = htOLESources.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                CLinkSource LinkSource = (CLinkSource)enumerator1.Value;
                if (LinkSource.Skipped)
                {
                    continue;
                }
                if (!LinkSource.Parsed)
                {
                    LinkSource.CheckStatus();
                }
            }
            if (!Parsed)
            {
                CheckStatus();
            }
        }
        /// <summary>
        /// A file URI is tested with File.Exists. Any other URI is opened as a stream, which sends
        /// the current user's default credentials. Any exception, including one from parsing
        /// FullFilename, leaves exists false, and parsed is set to true either way.
        /// </summary>
        private void CheckStatus()
        {
            try
            {
                System.Uri u = new Uri(FullFilename);
                if (u.IsFile)
                {
                    exists = File.Exists(FullFilename);
                }
                else
                {
                    WebClient client = new WebClient();
                    client.UseDefaultCredentials = true;
                    try
                    {
                        System.IO.Stream stream = client.OpenRead(u);
                        // Existence here means the server returned a readable response; the body
                        // is never read.
                        exists = (stream != null);
                        stream.Close();
                    }
                    catch (System.Exception oexc2)
                    {
                        exists = false;
                        string sLogStr = oexc2.Message;
                    }
                    finally
                    {
                        client.Dispose();
                    }
                }
            }
            catch (System.Exception exc)
            {
                exists = false;
                string sLogStr = exc.Message;
            }
            parsed = true;
        }
        private string GetPathname(string name)
        {
            string result = string.Empty;
            System.Uri u = new Uri(name);
            if (u.IsFile)
            {
                result = Path.GetDirectoryName(name);
            }
            else
            {
                char[] sep = new char[] { '\\', '/' };
                result = name.Substring(0, name.LastIndexOfAny(sep));
            }
            return result;
        }
        private string GetFilename(string name)
        {
            string result = string.Empty;
            System.Uri u = new Uri(name);
            if (u.IsFile)
            {
                result = Path.GetFileName(name);
            }
            else
            {
                char[] sep = new char[] { '\\', '/' };
                result = name.Substring(name.LastIndexOfAny(sep) + 1);
            }
            return result;
        }
        /// <summary>
        /// culture.Start is paired with culture.End on both the success path and the exception
        /// path. When Copied is set, the copy at NewFullFilename is opened instead of the link
        /// target. A workbook that AddinManager reports as already open is returned as is.
        /// </summary>
        public Excel.Workbook Open(bool ReadOnly)
        {
            UsingCulture culture = new UsingCulture();
            culture.Start();
            try
            {
                string filename = FullFilename;
                if (Copied)
                {
                    filename = this.NewFullFilename;
                }
                Excel.Workbook workbook = AddinManager.GetOpenedWorkbook(filename);
                if (workbook == null)
                {
                    // UpdateLinks 0 opens the file without refreshing its external references. A
                    // null password or write-reservation password becomes Type.Missing, so that
                    // argument is treated as omitted. IgnoreReadOnlyRecommended is true, while
                    // Notify and AddToMru are false.
                    workbook = AddinManager.AppExcel.Workbooks.Open(filename, 0, ReadOnly, Type.Missing, (object)password ?? Type.Missing, (object)write_res_password ?? Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing, false);
                }
                culture.End();
                return workbook;

            }
            catch (Exception exc)
            {
                culture.End();
                throw exc;
            }
        }
        /// <summary>
        /// Returns true only for the .xls and .xlsx extensions. Local files are tested by their
        /// lowercased extension and other URIs by a case-insensitive suffix. Any other extension,
        /// such as .xlsm, and any exception give false.
        /// </summary>
        public bool IsWorkbook()
        {
            bool IsWorkbook = false;
            try
            {
                System.Uri u = new Uri(this.FullFilename);
                if (u.IsFile)
                {
                    string ext = Path.GetExtension(this.FullFilename).ToLower();
                    switch (ext)
                    {
                        case ".xlsx":
                            IsWorkbook = true;
                            break;
                        case ".xls":
                            IsWorkbook = true;
                            break;
                        default:
                            IsWorkbook = false;
                            break;
                    }
                }
                else
                {
                    IsWorkbook = this.FullFilename.EndsWith(".xls", StringComparison.CurrentCultureIgnoreCase) | this.FullFilename.EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase);
                }
            }
            catch (System.Exception)
            {
                IsWorkbook = false;
            }
            return IsWorkbook;
        }
        public bool HasParent()
        {
            return (this.parent != null);
        }
        /// <summary>
        /// After this call Server, Document, Item and FullFilename describe the new target,
        /// RepairedLinkSource holds the previous string, and OldLinkSource still holds the
        /// constructor's string.
        /// </summary>
        public void ChangeLinkSource(string newLinkSource)
        {
            repaired_linksource = linksource;
            linksource = newLinkSource;
        }
    }
}
