// Stand-in of the Unity engine: Social. There is no social platform: the local user signs in to nothing (the
// authentication callback is told false at once).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        }

        private static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }
    }
}
