/*
 * An event hub's asset: its data row together with its conditions.
 */
namespace PC.GameEvents
{
	using PC.Conditions;

	public class PCGameEventHubAsset : PCAssetWithConditions<PCDataHubsTuple> { }
}
