namespace PC
{
	using System;
	using System.Collections.Generic;

	public class PCBuildingAsset : PCAsset<PCDataBuildingsTuple> { }

	/// <summary>
	/// A building's data: the IDs of the resources that it provides.
	/// </summary>
	[Serializable]
	public class PCDataBuildingsTuple : PCDataNamedTuple
	{
		public List<string> Resources = new List<string>();
	}
}
