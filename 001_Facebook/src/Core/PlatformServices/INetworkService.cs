/*
 * Declares read-only network state plus an event whose arguments carry the connectivity flag.
 */
using System;

namespace Facebook.Core.PlatformServices
{
    internal interface INetworkService
    {
        event EventHandler<NetworkStatusEventArgs> InternetConnectivityStatusChanged;

        bool HasInternetConnectivity { get; }

        bool IsNetworkWifi { get; }
    }
}
