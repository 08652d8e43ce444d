/*
 * Holds one workbook's pathname and its open and write passwords, together with two lists of the
 * Excel and OLE sources it links to. Path and Name split the pathname in two ways: a local or
 * network file path goes through System.IO.Path, while any other URI is cut at its last forward
 * slash. The pathname must be absolute, since both properties first pass it to the Uri
 * constructor, which rejects relative strings.
 */
using System;
using System.Runtime;

namespace PelriRia.FixBrokenLinksAddin
{
	internal class ExcelFile
	{
		private string strPathname = string.Empty;
		private string strPasswordToOpen = string.Empty;
		private string strPasswordToWrite = string.Empty;

		/// <summary>
		/// Both lists start empty and are handed out by reference, so callers fill them in place
		/// through ExcelSources and OLESources.
		/// </summary>
		private ExcelSourceList listExcelSources = new ExcelSourceList();
		private OLESourceList listOLESources = new OLESourceList();
		// constructor that takes in initial values for the data members
		public ExcelFile(string Pathname)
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

		public ExcelSourceList ExcelSources
		{
			get
			{
				return listExcelSources;
			}
		}

		public OLESourceList OLESources
		{
			get
			{
				return listOLESources;
			}
		}

		public string Path
		{
			get
			{
				System.Uri u = new System.Uri(Pathname);
				if (u.IsFile)
				{
					string strLocalPathname = System.IO.Path.GetDirectoryName(Pathname);
					if (!strLocalPathname.EndsWith(@"\")) strLocalPathname += @"\";
					return strLocalPathname;
				}
				else
				{
					string strDirectory = Pathname.Substring(0, Pathname.LastIndexOf("/"));
					if (!strDirectory.EndsWith("/")) strDirectory += "/";
					return strDirectory;
				}
			}
		}

		public string Name
		{
			get
			{
				System.Uri u = new System.Uri(Pathname);
				if (u.IsFile)
				{
					return System.IO.Path.GetFileName(Pathname);
				}
				else
				{
					int iPos = Pathname.LastIndexOf("/");
					return Pathname.Substring(iPos + 1);
				}
			}
		}

		public string PasswordToOpen
		{
			get
			{
				return strPasswordToOpen;
			}
			set
			{
				strPasswordToOpen = value;
			}
		}

		public string PasswordToWrite
		{
			get
			{
				return strPasswordToWrite;
			}
			set
			{
				strPasswordToWrite = value;
			}
		}
		public string GetExcelSourceLinkID(ExcelFile ef)
		{
			return "";
		}
	}
}
