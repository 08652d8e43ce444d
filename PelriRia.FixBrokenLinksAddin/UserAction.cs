namespace PelriRia.FixBrokenLinksAddin
{
	/// <summary>
	/// Defines the action the user has requested.
	/// </summary>
	internal enum UserAction
	{
		ActionCreateRepor = 1,
		ActionMarkLinkedFiles = 2,
		ActionRepairLinks = 3,
		ActionCopyMoveFiles = 4
	};
}
