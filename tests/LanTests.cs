// The LAN game (jobs 30-32) through the lanLobby and lanBattle scenes. These tests open the LAN
// multicast sockets: they run only inside the network namespace that tests/run makes (loopback
// only), and fail at once anywhere else rather than send to the group.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the LAN lobby and battle scenes end to end by sending real UDP announcements to the
/// game's listener and running engine frames until the scene reacts. Each test starts from
/// TestHost.Fresh with console output captured in a log, which Exceptions scans for error lines at
/// the end of a test. Dispose puts the console back and closes the lobby's private UDP socket by
/// reflection so the next test can bind the port again. Announce sends UTF-16 text to the group,
/// RunUntil runs frames against a three-second wall clock, and Row and Status read UI text from the
/// hierarchy. HostAndStart chains Lobby, StartBroadcast and the ready button to reach lanBattle,
/// and both battle tests start from it.
/// </summary>
public class LanTests : IDisposable
{
    /// <summary>
    /// Multicast group and port shared both ways: Announce sends here and the lobby lists what
    /// arrives, while the Job30 listener binds port 2222 and joins this address to catch the game's
    /// own broadcasts.
    /// </summary>
    static readonly IPEndPoint Group = new IPEndPoint(IPAddress.Parse("239.0.0.222"), 2222);
    /// <summary>
    /// Holds everything written to Console from the constructor on; Exceptions and the RoboDash
    /// check read it.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// The console writer as it was before the test, put back in Dispose so later tests and the
    /// runner print normally.
    /// </summary>
    readonly TextWriter stdout = Console.Out;

    public LanTests()
    {
        // A single non-loopback interface fails the constructor before any socket opens, because
        // every test here loads the lobby and so binds the multicast port.
        Assert.True(NetworkInterface.GetAllNetworkInterfaces().All(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback),
            "the LAN tests open multicast sockets: run them in the namespace of `bash tests/run`");
        TestHost.Fresh();
        // Output from here until Dispose goes to log, not to the real console.
        Console.SetOut(log);
    }

    // The scene's listening socket stays bound when the scene goes; the next test's lobby needs the port.
    // Its pending receive sees the flag off and ends without a word.
    public void Dispose()
    {
        // The console comes back first, so a throw in the socket cleanup below still leaves later
        // output on the real console.
        Console.SetOut(stdout);
        // Tests that never loaded the lobby have no manager, hence the null check.
        GameObject go = GameObject.Find("LANServerManager");
        if (go != null)
        {
            go.GetComponent<LANServerManager>().isListening = false;
            ((UdpClient)typeof(LANServerManager).GetField("udpClient", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(go.GetComponent<LANServerManager>())).Close();
            // Gives the pending receive a moment to see the closed socket before the next test
            // binds the port.
            Thread.Sleep(50);
        }
    }

    // Logged exceptions, but those the README names as the first commit's own: the LAN robot's
    // switched-off RoboScript gets the clips' events and throws on them.
    string[] Exceptions()
    {
        // A line counts when it has both "Error: " and "Exception"; the exclusion needs
        // NullReferenceException and a RoboScript frame on the same line, so any other exception
        // type from RoboScript still fails a test.
        return log.ToString().Split('\n').Where(l => l.Contains("Error: ") && l.Contains("Exception")
            && !(l.Contains("NullReferenceException") && l.Contains("(RoboScript."))).ToArray();
    }

    /// <summary>
    /// Loads lanLobby and returns its LANServerManager, found by the object name LANServerManager,
    /// the same name Dispose looks for.
    /// </summary>
    static LANServerManager Lobby()
    {
        Program.Run("load lanLobby");
        return GameObject.Find("LANServerManager").GetComponent<LANServerManager>();
    }

    /// <summary>
    /// Sends one datagram to the group from a socket bound to the given address and a free port;
    /// the lobby takes the sender's address as the host ip, so from decides which host an
    /// announcement belongs to.
    /// </summary>
    static void Announce(string text, string from = "127.0.0.1")
    {
        using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse(from), 0)))
        {
            // Encoding.Unicode is UTF-16 little-endian, the same encoding the Job30 listener uses
            // to decode the game's own broadcasts.
            byte[] data = Encoding.Unicode.GetBytes(text);
            sender.Send(data, data.Length, Group);
        }
    }

    // Frames until the condition holds: packets arrive in wall-clock time.
    static void RunUntil(Func<bool> done)
    {
        // Wall clock, not game time: the check fails after 3000 ms of real time, however many
        // frames have run by then.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 3000, "nothing arrived");
            EngineHost.RunFrames(1);
            // The short sleep lets the socket's receive complete between frames.
            Thread.Sleep(5);
        }
        // One more frame after the condition holds, so components that react to the new list
        // update before the caller asserts.
        EngineHost.RunFrames(1);
    }

    // A text of the server list's row 0 (child 1, after the template), by child indexes.
    static string Row(params int[] path)
    {
        // Child 0 of listContainer is the row template, so the first real row is child 1; for
        // example Row(0, 0, 0) walks down to the host name and Row(1, 1) to the player count.
        Transform t = GameObject.Find("listContainer").transform.GetChild(1);
        foreach (int i in path)
        {
            t = t.GetChild(i);
        }
        return t.GetComponent<Text>().text;
    }

    static Text Status(string path)
    {
        return GameObject.Find(path).GetComponent<Text>();
    }

    // Hosts a lobby and starts the game: the lanBattle scene with this player's robot.
    static GameObject HostAndStart()
    {
        Lobby();
        Program.Run("tap LANServerManager StartBroadcast");
        // One frame for the lobby to make this player the host, whose ready button then starts the
        // game.
        EngineHost.RunFrames(1);
        Program.Run("click btnReady");
        // 0.2 s covers the switch to lanBattle and the spawn of the player object.
        EngineHost.RunFor(0.2f);
        // The robot's name follows the picked robo index; a fresh player has robo 0, while Job31
        // picks 1 and finds lanRobo1.
        return GameObject.Find("LANPlayer(Clone)/lanRobo0(Clone)");
    }

    [Fact]
    public void Job30_ListsHeardHostsDropsSilentOnesAndHostsAnnounceEvery1_5s()
    {
        LANServerManager manager = Lobby();
        Assert.True(GameObject.Find("txtNoServer") != null);
        // Three fields split on ";;": the name, then "pvp", then "1/4"; they end up in the row's
        // text children checked below.
        Announce("Rival lobby;;pvp;;1/4");
        RunUntil(() => manager.serverList.Count == 1);
        Assert.Null(GameObject.Find("txtNoServer"));
        // Template plus one row.
        Assert.Equal(2, GameObject.Find("listContainer").transform.childCount);
        Assert.Equal("Rival lobby", Row(0, 0, 0));
        Assert.Equal("pvp", Row(0, 1));
        Assert.Equal("1/4", Row(1, 1));
        Assert.Equal("127.0.0.1", manager.serverList[0].ip);

        // An empty match response clears the rows and brings the no-server text back, even though
        // the LAN host was heard.
        GameObject.Find("pnlServerList").GetComponent<ServerListControl>().RefreshServerList(new ListMatchResponse());
        Assert.True(GameObject.Find("txtNoServer") != null);
        // With no further announcements the host leaves serverList on its own within 10.2 s, with
        // no RefreshList call from the test.
        EngineHost.RunFor(10.2f);
        Assert.Empty(manager.serverList);
        Assert.True(GameObject.Find("txtNoServer") != null);

        // The host's announcement is the player name plus " lobby", then the mode and the count
        // "1/4", as the received text shows.
        PlayerData.GetCurrent().nama = "Host";
        Program.Run("tap LANServerManager StartBroadcast");
        using (UdpClient listener = new UdpClient())
        {
            // ReuseAddress lets this socket share port 2222 with the lobby's still-bound listener;
            // it has to be set before Bind to take effect.
            listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Client.Bind(new IPEndPoint(IPAddress.Any, 2222));
            listener.JoinMulticastGroup(Group.Address);
            // Receive throws after 2 s with nothing queued, so a missing broadcast fails the test
            // instead of hanging it.
            listener.Client.ReceiveTimeout = 2000;
            // The listener binds only after StartBroadcast, so it hears the announcements sent
            // during these four seconds; at a 1.5 s period that is the two read next, and then the
            // LANBrodcast packet.
            EngineHost.RunFor(4);
            // A separate LANBrodcast component sends its own packet, whose text is "server name".
            Program.Run("tap LANBrodcast StartBroadcast");
            IPEndPoint from = null;
            Assert.Equal("Host lobby;;pvp;;1/4", Encoding.Unicode.GetString(listener.Receive(ref from)));
            Assert.Equal("Host lobby;;pvp;;1/4", Encoding.Unicode.GetString(listener.Receive(ref from)));
            Assert.Equal("server name", Encoding.Unicode.GetString(listener.Receive(ref from)));
        }
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void Discovery_ShortAnnouncementIgnored_KnownHostUpdatedNotDoubled_SilentHostDroppedAfter5s()
    {
        LANServerManager manager = Lobby();
        Announce("Other;;pvp", "127.0.0.2");
        Announce("Rival lobby;;pvp;;1/4");
        RunUntil(() => manager.serverList.Count == 1);
        Assert.Equal("Rival lobby", manager.serverList[0].nama);

        // Same sender again: its existing entry gets the new status in place, with no second entry
        // and no second row.
        Announce("Rival lobby;;pvp;;2/4");
        RunUntil(() => manager.serverList[0].status == "2/4");
        Assert.Single(manager.serverList);
        Assert.Equal(2, GameObject.Find("listContainer").transform.childCount);

        // lastReceivedInfo is the game time of the last packet, and the loop runs frames until
        // just under five seconds after it.
        float heard = manager.serverList[0].lastReceivedInfo;
        while (Time.time < heard + 4.9f)
        {
            EngineHost.RunFrames(1);
        }
        // At 4.9 s the entry survives a refresh; 0.2 s later, past 5 s, the next refresh removes
        // it.
        manager.RefreshList();
        Assert.Single(manager.serverList);
        EngineHost.RunFor(0.2f);
        manager.RefreshList();
        Assert.Empty(manager.serverList);
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void Job31_LobbyJoinReadyNotReadyLeaveThenHostStartsAndLeaves()
    {
        PlayerData player = PlayerData.GetCurrent();
        player.nama = "Pilot";
        // The title, robo 1 and skin 1 set here show up on the lobby card as the text "Alien
        // Slayer" and a sprite named robo1_skin1.
        player.title = "0,1";
        player.UnlockRobo(1, 0);
        player.pickedRobo = 1;
        player.GetRoboStat(1).skinUsed = 1;
        LANServerManager manager = Lobby();
        Announce("Rival lobby;;pvp;;1/4");
        RunUntil(() => manager.serverList.Count == 1);
        // Child 1 is the heard host's row, and its child 2 holds the join button.
        GameObject.Find("listContainer").transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.Invoke();
        EngineHost.RunFrames(2);
        Assert.Equal("127.0.0.1", manager.networkAddress);
        Assert.Equal(1, manager.numPlayers);
        Assert.Equal("Pilot", Status("txtNama").text);
        Assert.Equal("Alien Slayer", Status("txtTitle").text);
        Assert.Equal("robo1_skin1", GameObject.Find("imgRobo").GetComponent<Image>().sprite.name);
        Assert.Equal("not ready", Status("txtStatus").text);
        Assert.Equal("ready", Status("lblReady").text);
        // The button toggles: txtStatus shows the current state and the button label offers the
        // opposite one.
        Program.Run("click btnReady");
        Assert.Equal("ready", Status("txtStatus").text);
        Assert.Equal("not ready", Status("lblReady").text);
        Program.Run("click btnReady");
        Assert.Equal("not ready", Status("txtStatus").text);
        // Leaving removes the lobby panel and this player's lobby object, and numPlayers drops
        // back to zero.
        Program.Run("tap LANServerManager ExitLobby");
        Assert.Null(GameObject.Find("pnlLobby"));
        Assert.Null(GameObject.Find("LobbyPlayer(Clone)"));
        Assert.Equal(0, manager.numPlayers);

        // Hosting instead: this player becomes host, and the same button turns into an enabled
        // Start Game.
        Program.Run("tap LANServerManager StartBroadcast");
        EngineHost.RunFrames(1);
        Assert.Equal("host", Status("txtStatus").text);
        Assert.Equal("Start Game", Status("lblReady").text);
        Assert.True(GameObject.Find("btnReady").GetComponent<Button>().interactable);
        Program.Run("click btnReady");
        // Starting moves the game to lanBattle, and the robot spawned is lanRobo1 because
        // pickedRobo was set to 1.
        EngineHost.RunFor(0.2f);
        Assert.Equal("lanBattle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("pnlMain"));
        Assert.NotNull(GameObject.Find("LANPlayer(Clone)/lanRobo1(Clone)"));

        // ExitLobby from the battle returns to lanLobby and removes the LANPlayer object.
        Program.Run("tap LANServerManager ExitLobby");
        EngineHost.RunFrames(1);
        Assert.Equal("lanLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("LANPlayer(Clone)"));
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void Lobby_HostReadyAndNotReadyStatusesAndColours()
    {
        // A bare copy of the lobby player prefab, outside any network session, so its status
        // callbacks can be called directly.
        LobbyPlayerControl player = UnityEngine.Object.Instantiate(Lobby().lobbyPlayerPrefab.gameObject).GetComponent<LobbyPlayerControl>();
        // Becoming host also sets readyToBegin, and a later not-ready call leaves the host text as
        // it is.
        player.OnMyHost(true);
        Assert.Equal("host", player.txtStatus.text);
        Assert.Equal(new Color(0.41568628f, 0.6862745f, 0.26666668f), player.imgStatus.color);
        Assert.True(player.readyToBegin);
        player.OnMyReady(false);
        Assert.Equal("host", player.txtStatus.text);

        // readyToBegin is reset by hand before host is dropped, and the test then expects the
        // not-ready text and colour.
        player.readyToBegin = false;
        player.OnMyHost(false);
        Assert.Equal("not ready", player.txtStatus.text);
        Assert.Equal(new Color(0.7176471f, 0.12941177f, 0.12941177f), player.imgStatus.color);
        player.OnMyReady(true);
        Assert.Equal("ready", player.txtStatus.text);
        Assert.Equal(new Color(0.10980392f, 0.6627451f, 0.8745098f), player.imgStatus.color);
        player.OnMyReady(false);
        Assert.Equal(new Color(0.7176471f, 0.12941177f, 0.12941177f), player.imgStatus.color);
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void Job32_LanBattleRobotMovesStopsAttacksChargesAndFlashesOnHit()
    {
        GameObject robo = HostAndStart();
        LANBattleSceneControl control = GameObject.Find("ControlScript").GetComponent<LANBattleSceneControl>();
        // The robot spawns at the origin, and the distances below are measured from there.
        Assert.Equal(Vector3.zero, robo.transform.position);
        // A touch dragged 100 px to the right works as a stick pushed along +x: after one second
        // the robot faces 90° and has moved 12 to 14 units along x.
        Program.Run("input touch 0 200 300 began");
        EngineHost.RunFrames(1);
        Program.Run("input touch 0 300 300 moved");
        EngineHost.RunFor(1);
        Assert.Equal(90f, robo.transform.eulerAngles.y, 1);
        Assert.InRange(robo.transform.position.x, 12f, 14f);
        // Two frames after release for the stop to take effect, after which the robot must stay
        // still for half a second.
        Program.Run("input touch 0 300 300 ended");
        EngineHost.RunFrames(2);
        float stoppedAt = robo.transform.position.x;
        EngineHost.RunFor(0.5f);
        Assert.Equal(stoppedAt, robo.transform.position.x);

        // While attacking the robot does not move; after endAttack it steps 0.5 to 3 units
        // forward, and z stays 0.
        Program.Run("tap LANPlayer(Clone)/lanRobo0(Clone) startAttack");
        EngineHost.RunFor(0.1f);
        AudioSource voice = robo.GetComponent<AudioSource>();
        Assert.True(voice.isPlaying);
        Assert.Equal("voice_attack", voice.clip.name);
        Assert.NotNull(GameObject.Find("mikha_attack"));
        Assert.Equal(stoppedAt, robo.transform.position.x);
        Program.Run("tap LANPlayer(Clone)/lanRobo0(Clone) endAttack");
        EngineHost.RunFor(1.5f);
        Assert.NotNull(GameObject.Find("mikha_idle"));
        Assert.InRange(robo.transform.position.x - stoppedAt, 0.5f, 3f);
        Assert.Equal(0f, robo.transform.position.z, 3);

        // After 3 s of charging the bar is half full and tier2 is fully shown; past 4 s the second
        // charge sound takes over.
        Program.Run("tap LANPlayer(Clone)/lanRobo0(Clone) startCharge");
        EngineHost.RunFor(3);
        Assert.True(control.asCharge.isPlaying);
        Assert.Equal(0.5f, GameObject.Find("fill").GetComponent<Image>().fillAmount, 1);
        Assert.Equal(1f, GameObject.Find("tier2").GetComponent<CanvasGroup>().alpha, 2);
        EngineHost.RunFor(1.1f);
        Assert.True(control.asCharge2.isPlaying);
        float charged = robo.transform.position.x;
        // Releasing hides the charge bar, stops both charge sounds and plays the charged voice.
        Program.Run("tap LANPlayer(Clone)/lanRobo0(Clone) endCharge");
        EngineHost.RunFor(0.1f);
        Assert.Null(GameObject.Find("pnlChargeBar"));
        Assert.False(control.asCharge.isPlaying || control.asCharge2.isPlaying);
        Assert.Equal("voice_charged", voice.clip.name);

        // GetHit sets the lens red to between 0.65 and 180/255 at once; 1.1 s later the red has
        // faded to almost 0 while alpha stays at 156/255.
        Program.Run("tap ControlScript GetHit");
        Image lens = GameObject.Find("lensFilter").GetComponent<Image>();
        Assert.InRange(lens.color.r, 0.65f, 180f / 255f);
        EngineHost.RunFor(1.1f);
        Assert.InRange(lens.color.r, 0f, 0.05f);
        Assert.Equal(156f / 255f, lens.color.a, 3);
        // The charged release dashes: the log names RoboDash, and the robot ends 10 to 20 units
        // past where the charge ended, with z still 0.
        Assert.Contains("RoboDash", log.ToString());
        Assert.InRange(robo.transform.position.x - charged, 10f, 20f);
        Assert.Equal(0f, robo.transform.position.z, 3);
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void MoveRobo_FacesTheStickAngleAndStopsOnAZeroAxis()
    {
        GameObject robo = HostAndStart();
        LANBattleSceneControl control = GameObject.Find("ControlScript").GetComponent<LANBattleSceneControl>();
        // Each row is stick x, stick y and the expected yaw: 0 along +y, 90 along +x, clockwise.
        // For example (100, 50) gives atan2(100, 50) ≈ 63.43°, so only the stick's direction
        // counts, not its length.
        float[,] cases = { { 1, 0, 90 }, { -1, 0, 270 }, { 0, 1, 0 }, { 0, -1, 180 }, { 100, 50, 63.43f }, { 1, -1, 135 }, { -1, -1, 225 }, { -1, 1, 315 } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            control.MoveRobo(new Vector2(cases[i, 0], cases[i, 1]));
            // The angle is brought into 0..360 and compared to one decimal place.
            Assert.Equal(cases[i, 2], (robo.transform.eulerAngles.y + 360) % 360, 1);
            Assert.Equal(1f, robo.GetComponent<Animator>().GetFloat("speed"));
        }
        // A zero stick sets speed to 0 but keeps the last heading, 315° from the (-1, 1) case.
        control.MoveRobo(Vector2.zero);
        Assert.Equal(0f, robo.GetComponent<Animator>().GetFloat("speed"));
        Assert.Equal(315f, robo.transform.eulerAngles.y, 1);
        Assert.Empty(Exceptions());
    }
}
