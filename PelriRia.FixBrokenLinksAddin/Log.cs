/*
 * Appends timestamped lines to a text log file, by default in the user's TEMP or TMP folder and
 * otherwise under a relative name. A file larger than 1 MB when opened is deleted and started
 * afresh. Write and Dispose share one lock, and any failure to open or write silently disables or
 * skips logging.
 */
using System;
using System.Text;
using System.IO;

namespace PelriRia.FixBrokenLinksAddin
{
    class Log: IDisposable
    {
        /// <summary>
        /// Stays false whenever the file could not be opened, which makes Write a no-op.
        /// </summary>
        bool _enabled = false;
        private FileStream _fs = null;
        private StreamWriter _sw = null;
        private object _sync = new object();

        public Log()
        {
            try
            {
                // EnvironmentVariableTarget.User reads the user's stored variables, not the
                // current process environment.
                string path = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User);
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetEnvironmentVariable("TMP", EnvironmentVariableTarget.User);
                if (string.IsNullOrEmpty(path))
                    path = "FixBrokenLinks.log";
                else
                    path = String.Format("{0}\\FixBrokenLinks.log", path);

                _enabled = CreateLog(path);

            }
            catch (System.Exception)
            {
            }
        }
        public Log(string LogFilename, bool LogEnabled)
        {
            if (LogEnabled)
            {
                _enabled = CreateLog(LogFilename);
            }
        }

        private bool CreateLog(string Filename)
        {
            try
            {
                _fs = File.Open(Filename, FileMode.Append, FileAccess.Write);
                // The size is checked only when the file is opened: a 1,048,577-byte file is
                // recreated, a 1,048,576-byte one is kept, and the file may grow past 1 MB during
                // one session.
                if (_fs.Length >1024 * 1024) // 1 MB
                {
                    _fs.Close();
                    _fs = null;
                    File.Delete(Filename);
                    _fs = File.Open(Filename, FileMode.Append, FileAccess.Write);
                }
                // The writer is buffered by default, so lines may not reach the file until Dispose
                // closes it.
                _sw = new StreamWriter(_fs);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        public void Write(string message)
        {
            lock (_sync)
            {
                if (_enabled)
                {
                    DateTime t = DateTime.Now;
                    
                    StringBuilder sb = new StringBuilder();
                    // Date and time use the current culture's short date and long time forms,
                    // followed by a tab before the message.
                    sb.AppendFormat("{0} {1}\t", t.ToShortDateString(), t.ToLongTimeString());
                    sb.Append(message);
                    try
                    {
                        _sw.WriteLine(sb.ToString());
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                // Safe to call again: the fields are nulled and _enabled is cleared, so later
                // Write and Dispose calls do nothing.
                if (_fs != null)
                {
                    try
                    {
                        _sw.Close();
                        _fs.Close();
                    }
                    catch (System.Exception)
                    { 
                    }
                    finally
                    {
                        _fs = null;
                        _sw = null;
                    }
                }
                _enabled = false;
            }
        }
    }
}
