// Stand-in for the Google Play Games plug-in: empty declarations of the types whose names the scripts use.
namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus { Success }
	public interface OnStateLoadedListener { }
}
namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}
namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails { }
}
namespace GooglePlayGames.BasicApi.SavedGame
{
	public struct SavedGameMetadataUpdate { }
}
