/*
 * An authored citizen status: a named row with an icon.
 */
namespace PC.Citizens.Needs
{
    public class PCCitizenStatusAsset : PCAsset<PCDataNamedTuple> { }
}
