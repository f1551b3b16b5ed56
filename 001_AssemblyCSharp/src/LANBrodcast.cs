using UnityEngine;
using System.Net.Sockets;
using System.Text;
using System.Net;


public class LANBrodcast : MonoBehaviour
{
    MonoBehaviour context;
    UdpClient udpClient;

    float currTime;
    float listenStart;
    /// <summary>
    /// Seconds, compared with the difference of two Time.time readings.
    /// </summary>
    float listenTimeout = 1000;

    public string status = string.Empty;

    // Use this for initialization
    void Start()
    {
        status = "idle";
        context = this;
    }

    // Update is called once per frame
    void Update()
    {
        currTime = Time.time;
    }

    public void StartBroadcast()
    {
        udpClient = new UdpClient();

        IPAddress multicastAddress = IPAddress.Parse("239.0.0.222");
        udpClient.JoinMulticastGroup(multicastAddress);
        IPEndPoint endPoint = new IPEndPoint(multicastAddress, 2222);
        // UTF-16, as the listeners of the group decode it.
        byte[] send_buffer = Encoding.Unicode.GetBytes("server name");
        udpClient.Send(send_buffer, send_buffer.Length, endPoint);
        udpClient.Close();

        status = "sent!";
    }


    public void StartListen()
    {
        udpClient = new UdpClient();

        IPEndPoint localEp = new IPEndPoint(IPAddress.Any, 2222);
        udpClient.Client.Bind(localEp);

        IPAddress multicastAddress = IPAddress.Parse("239.0.0.222");
        udpClient.JoinMulticastGroup(multicastAddress);
        udpClient.BeginReceive(new System.AsyncCallback(EndAsyncReceive), null);

        listenStart = Time.time;
    }

    void EndAsyncReceive (System.IAsyncResult objResult)
    {
        // EndReceive overwrites this endpoint with the sender's address.
        IPEndPoint localEp = new IPEndPoint(IPAddress.Any, 2222);
        byte[] receive_buffer = udpClient.EndReceive(objResult, ref localEp);
        status = localEp.Address.ToString() + " " + Encoding.Unicode.GetString(receive_buffer);

        // Re-arms while under listenTimeout seconds have passed since StartListen. For example,
        // listenStart 10 and currTime 500 give 490 < 1000, so it keeps listening.
        if (currTime - listenStart < listenTimeout)
        {
            Debug.Log(string.Empty + (currTime - listenStart));
            udpClient.BeginReceive(new System.AsyncCallback(EndAsyncReceive), null);
        }
    }
}
