/*
 * An authored token: a named row of data with an icon.
 */
namespace PC.Tokens
{
    public class PCTokenAsset : PCAsset<PCDataNamedTuple> { }
}
