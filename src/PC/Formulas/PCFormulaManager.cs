/*
 * A state-holding manager that adds no members to its generic base.
 */
namespace PC
{
	public class PCFormulaManager : PCManagerWithState<PCFormulaState> { }
}
