// Stand-in for UnityEngine's Social and its local user (sign-in): id and userName come from
// env GAME_PLAYER_ID and GAME_PLAYER_NAME; Authenticate answers true when GAME_PLAYER_ID is set.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        class LocalUser : ILocalUser
        {
            public string id
            {
                get { return Environment.GetEnvironmentVariable("GAME_PLAYER_ID"); }
            }

            public string userName
            {
                get { return Environment.GetEnvironmentVariable("GAME_PLAYER_NAME"); }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(!string.IsNullOrEmpty(id));
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}
