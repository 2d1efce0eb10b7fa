namespace PC
{
	/// <summary>
	/// A structure being taken down.
	/// </summary>
	public class PCDeconstructionCommand : VMScriptableObject { }
}
