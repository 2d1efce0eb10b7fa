/*
 * An authored activity, whose data names its fulfilments by ID.
 */
namespace PC.Citizens.Needs
{
    public class PCCitizenActivityAsset : PCAsset<PCDataCitizenActivitiesTuple> { }
}
