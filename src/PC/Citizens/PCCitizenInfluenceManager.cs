/*
 * A scriptable-object type that declares no members beyond its base.
 */
namespace PC.Citizens
{
	public class PCCitizenInfluenceManager : VMScriptableObject { }
}
