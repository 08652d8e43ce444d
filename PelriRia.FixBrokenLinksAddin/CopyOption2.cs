namespace PelriRia.FixBrokenLinksAddin
{
	/// <summary>
	/// Describes actions to be used when a file with the same name already exists
	/// at the target location.
	/// </summary>
	internal enum CopyOption2
	{
		//Overwrites any existing files that might be at the target location.
		AlwaysOverwriteExistingFiles,
		//Renames any existing files that might be at the target location.
		AutomaticRenameExistingFiles,
		//Prompts the user to decide if the file should be overwritten
		//(or to cancel the operation altogether).
		PromptUser
	}
}
