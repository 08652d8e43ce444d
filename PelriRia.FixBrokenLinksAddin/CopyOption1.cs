namespace PelriRia.FixBrokenLinksAddin
{
	/// <summary>
	/// Describes how either links in referring workbooks (parent workbooks), or how links 
	/// in referred-to workbooks (child workbooks) should be copied to new locations.
	/// </summary>
	internal enum CopyOption1
	{
		//Copies parent workbooks only, adjusting the links in them to refer to the child workbooks in their
		//original locations.
		CopyOnlyParent,
		//Copies child workbooks only, without the referring parent workbooks.
		CopyOnlyChild,
		//Copies both the parent workbooks and the child workbooks, adjusting the links to each other.
		CopyParentAndChild
	}
}
