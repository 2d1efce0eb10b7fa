/*
 * Converts a request's resource amounts, keyed by ID, into resource objects before the base
 * request initializes.
 */
namespace PC.Logistics
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Brings the resources salvaged at its provider.
	/// </summary>
	public class PCLogisticRequestScavenge : PCLogisticRequest
	{
		[field: SerializeField] public PCResourceSet ResourcesToScavenge { get; private set; } = new PCResourceSet();

		public override void Initialize(PCDataLogisticRequestTuple data, Action<PCDataLogisticRequestTuple> makeRequest)
		{
			// If the data lists one resource ID twice, Dictionary.Add throws.
			foreach (var resource in data.Resources)
				this.ResourcesToScavenge.ValueByResource.Add(this.ResourceManager.GetResource(resource.Key), resource.Value);
			base.Initialize(data, makeRequest);
		}
	}
}
