namespace PC.Citizens
{
	using System;
	using PC.Conditions;

	/// <summary>
	/// A comment: its text (NameKey), its dependencies, and whether it comes at interval checks and is
	/// a snippet.
	/// </summary>
	[Serializable]
	public class PCDataLeaderCommentsTuple : PCDataNamedTuple
	{
		public string Dependencies;
		public bool Interval;
		public bool Snippet;
	}

	public class PCCitizenLeaderCommentAsset : PCAssetWithConditions<PCDataLeaderCommentsTuple> { }
}
