/*
 * Selects mini events: hubs that are both starting and mini events.
 */
namespace PC.GameEvents
{
	public class PCGameMiniEventsSelectionController : PCAbstractGameEventsSelectionController
	{
		protected override bool IsCandidate(PCDataHubsTuple hub) => hub.StartingEvent && hub.MiniEvent;
	}
}
