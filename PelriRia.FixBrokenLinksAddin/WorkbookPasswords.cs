/*
 * Keeps three workbook passwords as plain settable strings. Unlike ExcelFile and ExcelSource, this
 * class is public and adds a third value, PasswordWorkbook.
 */
namespace PelriRia.FixBrokenLinksAddin
{
    public class WorkbookPasswords
    {
        /// <summary>
        /// Each field starts as an empty string rather than null, so reading a property before it
        /// is set returns "".
        /// </summary>
        private string _PasswordToOpen = string.Empty;
        private string _PasswordToWrite = string.Empty;
        private string _PasswordWorkbook = string.Empty;

        public string PasswordToOpen
        {
            get
            {
                return _PasswordToOpen;
            }
            set
            {
                _PasswordToOpen = value;
            }
        }
        public string PasswordToWrite
        {
            get
            {
                return _PasswordToWrite;
            }
            set
            {
                _PasswordToWrite = value;
            }
        }
        public string PasswordWorkbook
        {
            get
            {
                return _PasswordWorkbook;
            }
            set
            {
                _PasswordWorkbook = value;
            }
        }
    }
}
