/*
 * Quest data is a promise flag plus the dependency strings that go to the condition manager along
 * with the asset's start and success condition description lists.
 */
namespace PC.Quests
{
	using System;
	using System.Collections.Generic;
	using PC.Conditions;
	using UnityEngine;

	[Serializable]
	public class PCDataQuestsTuple : PCDataNamedTuple
	{
		public bool IsPromiseQuest;
		public string StartingDependencies;
		public string SuccessDependencies;
	}

	public class PCQuestAsset : PCAsset<PCDataQuestsTuple>
	{
		[field: SerializeField] public List<PCConditionDescription> StartingConditionDescriptions { get; private set; } = new List<PCConditionDescription>();
		[field: SerializeField] public List<PCConditionDescription> SuccessConditionDescriptions { get; private set; } = new List<PCConditionDescription>();
	}
}
