/*
 * A typed List of OLESource that adds no members.
 */
using System.Collections.Generic;

namespace PelriRia.FixBrokenLinksAddin
{
    internal class OLESourceList : List<OLESource>
    {
    }
}
