namespace PC.GameEvents
{
	using System.Linq;

	/// <summary>
	/// The hubs' assets; Data is the sheet of their rows.
	/// </summary>
	public class PCGameEventHubAssetSet : PCAssetSet<PCGameEventHubAsset>
	{
		public PCDataHubs Data => new PCDataHubs { dataArray = this.GetAssets().Select(hub => hub.Data).ToArray() };
	}

	public class PCDataHubs
	{
		public PCDataHubsTuple[] dataArray;
	}
}
