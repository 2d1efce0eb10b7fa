/*
 * Selects main events: hubs that are starting events but not mini events.
 */
namespace PC.GameEvents
{
	public class PCGameEventsSelectionController : PCAbstractGameEventsSelectionController
	{
		protected override bool IsCandidate(PCDataHubsTuple hub) => hub.StartingEvent && !hub.MiniEvent;
	}
}
