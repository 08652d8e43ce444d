/*
 * A typed List of ExcelSource that adds no members.
 */
using System.Collections.Generic;

namespace PelriRia.FixBrokenLinksAddin
{
    internal class ExcelSourceList : List<ExcelSource>
    {
    }
}
