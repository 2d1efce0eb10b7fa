/*
 * An authored tech-tree perk: a named row with an icon.
 */
namespace PC.TechTree
{
    public class PCTechTreePerkAsset : PCAsset<PCDataNamedTuple> { }
}
