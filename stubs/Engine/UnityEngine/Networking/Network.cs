// Stand-in for UnityEngine's legacy Network: this machine's address, and Instantiate in process.
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public string ipAddress;
    }

    public class Network
    {
        // The first IPv4 address of an interface that is up and not loopback, else loopback's.
        public static NetworkPlayer player
        {
            get
            {
                NetworkPlayer self = new NetworkPlayer();
                self.ipAddress = "127.0.0.1";
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }
                    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            self.ipAddress = address.Address.ToString();
                            return self;
                        }
                    }
                }
                return self;
            }
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            // This stub ignores group and makes the copy only in this process, whereas the legacy
            // Network.Instantiate also creates it on each connected peer.
            return Object.Instantiate(prefab, position, rotation);
        }
    }
}
