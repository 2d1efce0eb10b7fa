namespace PC.Logistics
{
	using Zenject;

	/// <summary>
	/// The resources' manager; this slice holds no resources yet, so there is nothing to set up.
	/// </summary>
	public class PCResourceManager : PCManagerWithState<PCResourceManagerState>
	{
		public void Initialize()
		{
		}
	}

	public class PCResourceManagerState : VMSerializableScriptableObject { }

	public class PCResourceSet
	{
		public class Factory : PlaceholderFactory<PCResourceSet> { }
	}
}
