/*
 * A plain List of ExcelFile that adds no members.
 */
using System.Collections.Generic;

namespace PelriRia.FixBrokenLinksAddin
{
    internal class ExcelFilesList : List<ExcelFile>
    {
    }
}
