// Types that the gym managers' IGameManager members name and never call.
namespace PC
{
	public interface IModableManager { }

	public class PCDailyLogsManager { }

	public class PCElectricityGridsManager { }
}

namespace PC.GameEvents
{
	public class PCGameEventsFlagsController { }
}

namespace PC.LevelGenerator
{
	public class PCMapRulesetAsset { }
}

namespace PC.Statistics
{
	public class PCStatisticsManager { }
}
