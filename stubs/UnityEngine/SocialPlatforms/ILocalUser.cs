// Stand-in of the Unity engine: ILocalUser, the signed-in player of a social platform.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
