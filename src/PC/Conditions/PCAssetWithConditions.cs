namespace PC.Conditions
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// An asset whose data goes with conditions.
	/// </summary>
	public class PCAssetWithConditions<TData> : PCAsset<TData>
	{
		[SerializeField] private List<PCConditionDescription> ConditionDescriptions = new List<PCConditionDescription>();

		public IReadOnlyCollection<PCConditionDescription> ConditionDescriptionsReadOnly => this.ConditionDescriptions;
	}
}
