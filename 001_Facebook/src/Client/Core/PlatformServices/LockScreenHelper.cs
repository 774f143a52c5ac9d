using System;
using System.Threading.Tasks;
using Facebook.Data;

namespace Facebook.Client.Core.PlatformServices
{
    internal class LockScreenHelper
    {
        public LockScreenHelper(ICurrentUser currentUser, IStorageService storage)
        {
        }

        public Task SetNextLockScreenImage()
        {
            throw new NotImplementedException();
        }
    }
}
