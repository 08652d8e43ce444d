/*
 * Describes one linked Excel source by its pathname and passwords, and checks whether the link
 * still resolves. Path and Name split a file path with System.IO.Path and a web address at its
 * last forward slash. IsLinkBroken chooses how to check by the pathname's prefix: it downloads
 * from web addresses and looks on disk for everything else.
 */
using System;
using System.Runtime;


namespace PelriRia.FixBrokenLinksAddin
{
	internal class ExcelSource
	{
		private string strPathname = string.Empty;
		private string strPasswordToOpen = string.Empty;
		private string strPasswordToWrite = string.Empty;

		// constructor that takes in initial values for the data members
		public ExcelSource(string Pathname)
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

		/// <summary>
		/// Returns true when the source cannot be reached.
		/// </summary>
		public bool IsLinkBroken()
		{
			string strLower = Pathname.ToLower();
			if (strLower.StartsWith("http://") || strLower.StartsWith("https://"))
			{
				try
				{
					System.Uri uri = new Uri(Pathname);
					using (System.Net.WebClient wc = new System.Net.WebClient())
					{
						// The request sends the current Windows user's credentials, so sites that
						// need sign-in can still answer.
						wc.UseDefaultCredentials = true;
						// Opening the stream is enough to prove the address answers; it is closed
						// at once, before any content is read.
						System.IO.Stream stream = wc.OpenRead(uri);
						stream.Close();
						return false;
					}
				}
				catch (System.Net.WebException ex)
				{
					// A web failure and any other exception, such as a malformed address, are both
					// reported as a broken link.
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
				// A missing file, or a path the process cannot see, gives Exists false and so
				// counts as broken.
				System.IO.FileInfo fi = new System.IO.FileInfo(Pathname);
				return !fi.Exists;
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
	}
}
