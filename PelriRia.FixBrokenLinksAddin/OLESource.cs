/*
 * Parses an OLE link string of the form "server|document!item" and checks whether its document can
 * still be reached. Document is the core of the parsing: Path, Name and IsLinkBroken all work on
 * it rather than on the raw pathname.
 */
using System;

namespace PelriRia.FixBrokenLinksAddin
{
    internal class OLESource
    {
        private string strPathname;

        // constructor that takes in initial values for the data members
        public OLESource(string Pathname)
        {
            strPathname = Pathname;
        }

        public string Pathname
        {
            get
            {
                return strPathname;
            }
        }

        public string Path
        {
            get
            {
                // Only backslashes are searched, so a document with none gives an empty Path, and
                // Name returns the whole document.
                int iPos = Document.LastIndexOf(@"\");
                return Document.Substring(0, iPos + 1);
            }
        }

        public string Name
        {
            get
            {
                int iPos = Document.LastIndexOf(@"\");
                return Document.Substring(iPos + 1);
            }
        }

        public string Server
        {
            get
            {
                // Everything before the last '|' is returned; a pathname with no '|' makes the
                // substring length -1, which throws.
                int iPos = Pathname.LastIndexOf("|");
                return Pathname.Substring(0, iPos);
            }
        }

        public string Document
        {
            get
            {
                // For "Srv|C:\Data\Book.xlsx!Sheet1", iPos1 = 3 and iPos2 = 21, which gives
                // "C:\Data\Book.xlsx" (17 characters).
                int iPos1 = Pathname.LastIndexOf("|");
                int iPos2 = Pathname.IndexOf("!", iPos1 + 1);
                // Without an '!' after the last '|', the document runs to the end of the string.
                if (iPos2 < 0)
                    iPos2 = Pathname.Length;
                return Pathname.Substring(iPos1 + 1, iPos2 - iPos1 - 1);
            }
        }

        public bool IsLinkBroken()
        {
            // The same test as ExcelSource.IsLinkBroken, but applied to the extracted document, so
            // the server and item parts never affect the result.
            string strLower = Document.ToLower();
            if (strLower.StartsWith("http://") || strLower.StartsWith("https://"))
            {
                try
                {
                    System.Uri uri = new Uri(Document);
                    using (System.Net.WebClient wc = new System.Net.WebClient())
                    {
                        wc.UseDefaultCredentials = true;
                        System.IO.Stream stream = wc.OpenRead(uri);
                        stream.Close();
                        return false;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    System.Net.WebExceptionStatus status = ex.Status;
                    return true;
                }
                catch (System.Exception ex)
                {
                    string strMsg = ex.Message;
                    return true;
                }
            }
            else
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(Document);
                return !fi.Exists;
            }
        }
    }
}
