// Stand-in for the Google Play Games plug-in (GooglePlayGames): the local user's sign-in signs in the player named
// in the text asset PlayGames/Account (src/Resources/PlayGames/Account.json), unless a test makes it fail.
using System;
using System.Text.Json;
using UnityEngine;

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
        // Tests only: whether the next sign-ins fail (no one signs in).
        public static bool loginFails;

        public bool authenticated { get; private set; }
        public string id { get; private set; }
        public string userName { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !loginFails;
            if (authenticated)
            {
                JsonElement user = JsonDocument.Parse(((TextAsset)Resources.Load("PlayGames/Account")).text).RootElement;
                id = user.GetProperty("id").GetString();
                userName = user.GetProperty("userName").GetString();
            }
            callback(authenticated);
        }
    }
}
