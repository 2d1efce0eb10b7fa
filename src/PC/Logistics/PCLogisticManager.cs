/*
 * Declares a logistics manager with no members beyond its base.
 */
namespace PC.Logistics
{
	public class PCLogisticManager : VMSerializableScriptableObject { }
}
