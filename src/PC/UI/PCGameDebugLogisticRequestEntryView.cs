/*
 * Shows one logistic request in a debug list: its type name, executor, start and end tiles,
 * weight, creation time and resource amounts. SetRequest switches between the assigned and
 * unassigned object groups. An assigned request shows the path's source and destination, while an
 * unassigned one shows the provider's tile in the end field. Weight and provider updates arrive
 * through request events, and OnDisable detaches both before clearing the request.
 */
using PC.Logistics;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace PC.UI
{
	public class PCGameDebugLogisticRequestEntryView : SerializedMonoBehaviour
	{
		public PCLogisticRequest Request { get; private set; }

		[SerializeField] private TMP_Text Type;
		[SerializeField] private TMP_Text Citizen;
		[SerializeField] private TMP_Text StartCoords;
		[SerializeField] private TMP_Text EndCoords;
		[SerializeField] private TMP_Text Weight;
		[SerializeField] private TMP_Text CreationTime;
		[SerializeField] private TMP_Text Resource;

		[SerializeField] private List<GameObject> AssignedViewObjects;
		[SerializeField] private List<GameObject> UnassignedViewObjects;

		public void SetRequest(PCLogisticRequest request)
		{
			Request = request;
			Type.SetText(Request.GetType().Name);

			if (Request.Executor)
			{
				foreach (GameObject obj in AssignedViewObjects)
				{
					obj.TrySetActive(true);
				}
				foreach (GameObject obj in UnassignedViewObjects)
				{
					obj.TrySetActive(false);
				}

				if (Request.Executor.Citizen)
				{
					Citizen.SetText("[" + Request.Executor.Citizen.ID + "] Citizen");
				}
				else
				{
					Citizen.SetText("No Citizen!");
				}

				if (Request.LogisticPath == null)
				{
					StartCoords.SetText("No LogisticPath!");
					EndCoords.SetText("No LogisticPath!");
				}
				else
				{
					if (!Request.LogisticPath.GetSource())
					{
						StartCoords.SetText("No Source!");
					}
					else
					{
						PCGameDebugLogisticRequestsController.SetCoordText(Request.LogisticPath.GetSource().Tile, StartCoords);
					}
					if (!Request.LogisticPath.GetDestination())
					{
						EndCoords.SetText("No Destination!");
					}
					else
					{
						PCGameDebugLogisticRequestsController.SetCoordText(Request.LogisticPath.GetDestination().Tile, EndCoords);
					}
				}
			}
			else
			{
				foreach (GameObject obj in AssignedViewObjects)
				{
					obj.TrySetActive(false);
				}
				foreach (GameObject obj in UnassignedViewObjects)
				{
					obj.TrySetActive(true);
				}

				RefreshProvider();
			}

			CreationTime.SetText("T: " + Request.CreationTime);

			// Removing the handler first keeps a single weight handler when SetRequest is called
			// again for the same request.
			Request.EventNonSerializedLastCalculatedWeightChanged -= RefreshWeight;
			Request.EventNonSerializedLastCalculatedWeightChanged += RefreshWeight;
			RefreshWeight();

			RefreshResource();
		}

		/// <summary>
		/// Acts as a one-shot wait. It always detaches itself first. If a provider exists, it
		/// writes the provider's tile into EndCoords; otherwise it re-subscribes, so the next
		/// provider-set event calls it again.
		/// </summary>
		private void RefreshProvider()
		{
			Request.EventNonSerializedProviderSet -= RefreshProvider;
			if (Request.GetProvider() != null)
			{
				PCGameDebugLogisticRequestsController.SetCoordText(Request.GetProvider().LogisticPoint.Tile, EndCoords);
			}
			else
			{
				Request.EventNonSerializedProviderSet += RefreshProvider;
			}
		}

		private void RefreshWeight()
		{
			Weight.SetText("W: " + Request.LastCalculatedWeight);
		}

		private void RefreshResource()
		{
			string resources = "";
			if (Request is PCLogisticRequestResource reqRes)
			{
				// An assigned resource request shows the executing amount, and an unassigned one
				// shows the goal amount.
				resources = GetResourceString(reqRes.Resource, Request.Executor ? reqRes.ExecutingAmount : reqRes.GoalAmount);
			}
			else if (Request is PCLogisticRequestScavenge reqScav)
			{
				// Entries are appended with no separator, so an entry with value 3 followed by one
				// with value 5 reads as icon, 3, icon, 5.
				foreach (var resKVP in reqScav.ResourcesToScavenge.ValueByResource)
				{
					resources += GetResourceString(resKVP.Key, resKVP.Value);
				}
			}

			Resource.SetText(resources);
		}

		private string GetResourceString(PCResource resource, int value)
		{
			return resource.Asset.TextIcon + value;
		}

		public void FocusCitizen()
		{
			PCGameDebugLogisticRequestsController.FocusExecutor(Request.Executor);
		}

		public void FocusStart()
		{
			PCGameDebugLogisticRequestsController.FocusTile(Request.LogisticPath.GetSource().Tile, Request);
		}

		public void FocusEnd()
		{
			// An assigned request focuses the path destination. An unassigned one focuses the
			// provider's tile, matching what SetRequest wrote into EndCoords.
			PCGameDebugLogisticRequestsController.FocusTile(Request.Executor != null ? Request.LogisticPath.GetDestination().Tile : Request.GetProvider().LogisticPoint.Tile, Request);
		}

		private void OnDisable()
		{
			if (Request == null)
				return;

			// Both removals run whether or not the handlers were added, since removing an absent
			// handler from a C# event does nothing.
			Request.EventNonSerializedLastCalculatedWeightChanged -= RefreshWeight;
			Request.EventNonSerializedProviderSet -= RefreshProvider;

			Request = null;
		}
	}
}
