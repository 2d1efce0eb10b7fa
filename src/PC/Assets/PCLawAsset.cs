/*
 * An authored law: a named row of data with an icon.
 */
namespace PC.Laws
{
    public class PCLawAsset : PCAsset<PCDataNamedTuple> { }
}
