/*
 * Event arguments holding one connectivity flag, fixed in the constructor and read-only from
 * outside.
 */
using System;

namespace Facebook.Core.PlatformServices
{
    internal class NetworkStatusEventArgs : EventArgs
    {
        public NetworkStatusEventArgs(bool hasInternetConnectivity)
        {
            this.HasInternetConnectivity = hasInternetConnectivity;
        }

        public bool HasInternetConnectivity { get; private set; }
    }
}
