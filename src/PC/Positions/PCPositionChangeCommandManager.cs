/*
 * An empty scriptable manager with no members of its own.
 */
namespace PC.Positions
{
	public class PCPositionChangeCommandManager : VMScriptableObject { }
}
