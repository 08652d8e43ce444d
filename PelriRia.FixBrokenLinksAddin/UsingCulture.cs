using System.Globalization;
using System.Threading;

namespace PelriRia.FixBrokenLinksAddin
{
    /// <summary>
    /// Brackets an Excel call: Start switches the thread's culture to en-US, as Excel's object
    /// model expects, and End restores the culture found at Start. End without Start does nothing.
    /// </summary>
    internal class UsingCulture
    {
        private CultureInfo saved;

        public void Start()
        {
            if (saved == null)
            {
                saved = Thread.CurrentThread.CurrentCulture;
            }
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        public void End()
        {
            if (saved != null)
            {
                Thread.CurrentThread.CurrentCulture = saved;
                saved = null;
            }
        }
    }
}
