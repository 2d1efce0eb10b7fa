/*
 * A scriptable-object type that declares no members beyond its base class.
 */
namespace PC.Citizens
{
	public class PCCitizenScheduleManager : VMScriptableObject { }
}
