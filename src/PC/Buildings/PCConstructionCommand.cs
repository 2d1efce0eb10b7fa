namespace PC
{
	/// <summary>
	/// A structure being built.
	/// </summary>
	public class PCConstructionCommand : VMScriptableObject { }
}
