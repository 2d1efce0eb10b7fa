namespace PC.PCInput
{
	using System.Collections.Generic;
	using UnityEngine;

	public enum EInputContext { Debug }

	public interface IInputManager
	{
		void EnableInputContext(EInputContext context, GameObject owner);
		void DisableInputContext(GameObject owner);
	}

	/// <summary>
	/// Keeps the input context that each owner has enabled, until the owner disables it.
	/// </summary>
	public class PCInputManager : VMScriptableObject, IInputManager
	{
		[field: SerializeField] public Dictionary<GameObject, EInputContext> ContextsByOwner { get; private set; } = new Dictionary<GameObject, EInputContext>();

		public void EnableInputContext(EInputContext context, GameObject owner) => this.ContextsByOwner[owner] = context;

		public void DisableInputContext(GameObject owner) => this.ContextsByOwner.Remove(owner);
	}
}
