// Stand-in for UnityEngine.Social (the platform sign-in service, not rebuilt): authentication reports the
// result the host set in Host.GoogleSignInSucceeds.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback)
        {
            authenticated = Host.GoogleSignInSucceeds;
            if (callback != null) callback(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();
        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
        internal static void HostReset() { user = new SocialPlatforms.LocalUser(); }
    }
}
