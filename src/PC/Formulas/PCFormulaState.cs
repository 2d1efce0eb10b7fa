/*
 * A state object that declares no members beyond its base.
 */
namespace PC
{
	public class PCFormulaState : VMSerializableScriptableObject { }
}
