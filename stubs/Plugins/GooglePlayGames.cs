// Stand-in for the Google Play Games plug-in (GooglePlayGames): no one is signed in to Play Games on
// this host, so the local user is not authenticated.
namespace GooglePlayGames.BasicApi.SavedGame { }

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();
    }

    public class PlayGamesLocalUser
    {
        public bool authenticated { get; }
    }
}
