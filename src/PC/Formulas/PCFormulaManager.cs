namespace PC
{
	public class PCFormulaManager : PCManagerWithState<PCFormulaState> { }

	public class PCFormulaState : VMSerializableScriptableObject { }
}
