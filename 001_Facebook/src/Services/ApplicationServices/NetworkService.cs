/*
 * Reports whether the device has internet access and whether that link is Wi-Fi, refreshing a
 * cached snapshot from the platform's internet connection profile on each read. An Interlocked
 * flag lets one caller at a time refresh while others read the last snapshot. On a platform
 * network change the handler refreshes and raises InternetConnectivityStatusChanged with the
 * current internet state.
 */
using System;
using System.Threading;
using Facebook.Core;
using Facebook.Core.Infrastructure;
using Facebook.Core.Logging;
using Facebook.Core.PlatformServices;
using Windows.Networking.Connectivity;
using System.Diagnostics.Tracing;

namespace Facebook.Services.ApplicationServices
{
    class NetworkService : INetworkService
    {
        private int isUpdatingConnectionProfile;

        public event EventHandler<NetworkStatusEventArgs> InternetConnectivityStatusChanged;

        public NetworkService()
        {
            NetworkInformation.NetworkStatusChanged += NetworkInformation_NetworkStatusChanged;
        }

        public bool HasInternetConnectivity
        {
            get
            {
                NetworkConnectionInformation connInfo = this.GetNetworkConnectionInformationNoLock();
                return connInfo.ConnectivityLevel == NetworkConnectivityLevel.InternetAccess;
            }
        }

        public bool IsNetworkWifi
        {
            get
            {
                NetworkConnectionInformation connInfo = this.GetNetworkConnectionInformationNoLock();
                // Wi-Fi counts only at full internet access; a Wi-Fi link with local access alone
                // reports false.
                return connInfo.ConnectivityLevel == NetworkConnectivityLevel.InternetAccess && connInfo.IsWiFi;
            }
        }

        /// <summary>
        /// A struct held in a field, so the refresh can set its members in place; before the first
        /// refresh it holds default values.
        /// </summary>
        private NetworkConnectionInformation lastKnownConnectionInformation;

        private NetworkConnectionInformation GetNetworkConnectionInformationNoLock()
        {
            // If another thread already holds the flag, this call skips the refresh and returns
            // the snapshot as it stands, possibly from before the change.
            if (Interlocked.CompareExchange(ref this.isUpdatingConnectionProfile, 1, 0) == 0)
            {
                this.GetNetworkConnectionInformationInternal();
                Interlocked.Exchange(ref this.isUpdatingConnectionProfile, 0);
            }
            return this.lastKnownConnectionInformation;
        }

        private void GetNetworkConnectionInformationInternal()
        {
            try
            {
                ConnectionProfile profile = NetworkInformation.GetInternetConnectionProfile();
                // No internet profile means no connectivity, so the snapshot is reset rather than
                // left as it was.
                if (profile != null)
                {
                    this.lastKnownConnectionInformation.ConnectivityLevel = profile.GetNetworkConnectivityLevel();
                    this.lastKnownConnectionInformation.IsWiFi = profile.IsWlanConnectionProfile;
                }
                else
                {
                    this.lastKnownConnectionInformation.ConnectivityLevel = NetworkConnectivityLevel.None;
                    this.lastKnownConnectionInformation.IsWiFi = false;
                }
            }
            catch(Exception ex)
            {
                // A failed lookup is logged and the previous snapshot kept, so readers see the
                // last known values.
                Log.HandledException(LogArea.Network, ex);
            }
        }

        private void NetworkInformation_NetworkStatusChanged(object sender)
        {
            // This refreshes under the guard flag, like the getters, so two refreshes never
            // overlap.
            this.GetNetworkConnectionInformationNoLock();
            // Reading HasInternetConnectivity runs another refresh, so the event carries a fresh
            // value unless one is already running.
            this.InternetConnectivityStatusChanged.SafeInvoke(this, new NetworkStatusEventArgs(this.HasInternetConnectivity));
        }

        private struct NetworkConnectionInformation
        {
            internal NetworkConnectivityLevel ConnectivityLevel;
            internal bool IsWiFi;
        }
    }
}
