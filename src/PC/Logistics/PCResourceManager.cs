namespace PC.Logistics
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The resources' manager: makes a resource of each asset of its set, found by ID.
	/// </summary>
	public class PCResourceManager : PCManagerWithState<PCResourceManagerState>
	{
		[SerializeField] private PCResourceAssetSet Resources;

		public void Initialize()
		{
			foreach (var asset in this.Resources.GetAssets())
				this.State.Resources.Add(new PCResource(asset));
		}

		public PCResource GetResource(string id) => this.State.Resources.Find(resource => resource.Asset.Data.ID == id);
	}

	/// <summary>
	/// A resource of the game.
	/// </summary>
	[Serializable]
	public class PCResource
	{
		[field: SerializeField] public PCResourceAsset Asset { get; private set; }

		public PCResource(PCResourceAsset asset)
		{
			this.Asset = asset;
		}
	}

	/// <summary>
	/// Amounts of resources.
	/// </summary>
	public class PCResourceSet
	{
		public Dictionary<PCResource, int> ValueByResource = new Dictionary<PCResource, int>();

		public class Factory : PlaceholderFactory<PCResourceSet> { }
	}
}
