// Stands in for Windows.Networking.Connectivity of the Windows Runtime: the machine is online while
// one of its network interfaces is up (loopback counts, since the API stand-in listens there),
// unless the host or a test takes the network down.
namespace Windows.Networking.Connectivity
{
    using global::System.Linq;
    using global::System.Net.NetworkInformation;

    public delegate void NetworkStatusChangedEventHandler(object sender);

    public enum NetworkConnectivityLevel
    {
        None = 0,
        InternetAccess = 3,
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile(bool isWlan)
        {
            this.IsWlanConnectionProfile = isWlan;
        }

        public bool IsWlanConnectionProfile { get; private set; }

        public NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            return NetworkConnectivityLevel.InternetAccess;
        }
    }

    public static class NetworkInformation
    {
        private static bool networkDown;

        public static event NetworkStatusChangedEventHandler NetworkStatusChanged;

        /// <summary>Set by the host or a test to take the network down (true) or bring it back.</summary>
        public static bool NetworkDown
        {
            get
            {
                return networkDown;
            }

            set
            {
                networkDown = value;
                NetworkStatusChanged?.Invoke(null);
            }
        }

        public static ConnectionProfile GetInternetConnectionProfile()
        {
            NetworkInterface[] up = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up || i.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .ToArray();
            return networkDown || up.Length == 0 ? null : new ConnectionProfile(up.Any(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211));
        }
    }
}
