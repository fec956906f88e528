/*
 * Drives the multiplayer setup scene through a hosted match. Setup builds on Level.Build's scene,
 * disables Level.Game and removes Mothership and Enemy Base. It then adds the network manager with
 * a player base prefab, the room field, map choices, a disabled match manager and the two setup
 * steps. Open starts a host, joins a remote player and returns the local controller. The tests
 * walk both setup steps, the ready wait, spawning, kill rewards and disconnecting, as well as the
 * warnings and the upgrade budget.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{
    // "Multiplayer Setup": a level's lane and slots, the two setup steps and the network manager.
    static void Setup()
    {
        Level.Build();
        Level.Game.enabled = false;
        Object.DestroyImmediate(GameObject.Find("Mothership"));
        Object.DestroyImmediate(GameObject.Find("Enemy Base"));
        Make.Find<StuffHolder>().disconnectBoard = Host.Prefab("Disconnect Board");
        Make.Find<StuffHolder>().unusableImg = Host.Prefab("Unusable", typeof(Image));

        var network = Make.Object<NetworkManager>("Network Manager");
        network.playerPrefab = Host.Prefab("Player Base", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TroopBehavior), typeof(MultiplayerPlayerController), typeof(SetupLocalPlayer));
        Host.Child(network.playerPrefab, "Sprite", typeof(SpriteRenderer));
        network.playerPrefab.GetComponent<TroopBehavior>().isBase = true;
        // The base starts at 100 health, and after the second setup step the local base reads 150.
        network.playerPrefab.GetComponent<TroopBehavior>().maxHealth = 100;
        var host = Make.Object<HostGame>("Host Game");
        Make.Text(Host.Child(host.gameObject, "Room", typeof(InputField)), "Text", "Pond");
        var maps = Make.Object<MultiMapHolder>("Maps");
        maps.mapImage = Make.Object<Image>("Map Image");
        maps.mapImages = Enumerable.Range(0, 4).Select(i => Make.Sprite("Map " + i)).ToArray();
        maps.backgrounds = Enumerable.Range(0, 4).Select(i => Host.Prefab("Background " + i)).ToArray();
        Make.Object<MultiplayerGameManager>("Match").enabled = false;

        // The duck selection is moved under FirstSetup, the object that DestroyFirstSetup removes.
        Make.Find<DuckSelectionController>().transform.SetParent(new GameObject("FirstSetup").transform);
        Make.Text(new GameObject("Name"), "Field");
        var second = Make.Object<Canvas>("SecondSetup");
        second.enabled = false;
        var upgrades = Make.Object<UpgradeManager>("Upgrades", second.gameObject);
        Make.Text(upgrades.gameObject, "Remaining");
        for (int i = 1; i <= 10; i++)
        {
            // Ten buttons: numbers 1 to 4 are named UM1 to UM4 and numbers 5 to 10 are named TM1
            // to TM6. They sit at x -9 to 9 in steps of 2. Each has five Upgrade Button dots, and
            // the TM buttons also get a Picture and a Label.
            var b = Make.Button(i <= 4 ? "UM" + i : "TM" + (i - 4), upgrades.gameObject, new Vector3(-11 + 2 * i, -8, 0));
            b.tag = "Button";
            for (int p = 1; p <= 5; p++) Host.Child(b.gameObject, "Upgrade Button " + p, typeof(Image));
            if (i > 4) { Host.Child(Host.Child(b.gameObject, "Sprite"), "Picture", typeof(Image)); Make.Text(b.gameObject, "Label"); }
        }
    }

    /// <summary>
    /// The first Text whose parent is Box, which is the text in Stuff's Warning Box once a copy of
    /// it exists.
    /// </summary>
    static Text Warning => Make.Find<Text>(t => t.transform.parent.name == "Box");

    static MultiplayerPlayerController Open()
    {
        Host.Reset();
        Host.Scene("Multiplayer Setup", Setup);
        Make.Scenes("Title Screen");
        PlayerPrefs.SetInt("L5", 1);
        // UM1 starts at 3, so the test can see the first setup step reset it to 0.
        PlayerPrefs.SetInt("UM1", 3);
        Level.Open(1, 2);
        Host.Open("Multiplayer Setup");
        Host.Step();
        NetworkManager.singleton.StartHost();
        Host.JoinRemotePlayer();
        Host.Step();
        // Single throws unless exactly one controller is local.
        return Object.FindObjectsOfType<MultiplayerPlayerController>().Single(p => p.isLocalPlayer);
    }

    [Fact]
    public void TwoPlayersSetUpAndPlayAMatch()
    {
        var local = Open();
        Assert.NotNull(NetworkManager.singleton.matchMaker);
        Assert.True(local.enabled);
        Assert.Equal(8, local.gameObject.layer);
        var remote = Object.FindObjectsOfType<MultiplayerPlayerController>().Single(p => !p.isLocalPlayer);
        Assert.False(remote.enabled);
        // The local player is enabled on layer 8. The remote player is disabled on layer 9.
        Assert.Equal(9, remote.gameObject.layer);
        Assert.NotNull(GameObject.Find("Background 0(Clone)"));

        Level.TapButton("Duck Button");
        Host.Run(0.2f);
        GameObject.Find("Name").GetComponentInChildren<Text>().text = "Mallard";
        Make.Find<ButtonManager>().DestroyFirstSetup();
        Host.Step();
        Assert.True(GameObject.Find("SecondSetup").GetComponent<Canvas>().enabled);
        Assert.Null(GameObject.Find("FirstSetup"));
        Assert.Equal(0, PlayerPrefs.GetInt("UM1"));
        Assert.Equal("UPGRADES REMAINING: 10", GameObject.Find("Remaining").GetComponent<Text>().text);
        // Finishing the first step zeroes UM1 and starts the budget at 10. TM2 reads Unavailable.
        Assert.Equal("Unavailable", GameObject.Find("TM2").GetComponentInChildren<Text>().text);

        Level.TapButton("UM1");
        Level.TapButton("UM2");
        Level.TapButton("TM1");
        Assert.Equal(1, PlayerPrefs.GetInt("UM1"));
        Assert.Equal(1, PlayerPrefs.GetInt("TM1"));
        // One tap each on UM1 and TM1 stores 1 for each and turns UM1's first dot red.
        Assert.Equal(Color.red, GameObject.Find("UM1").transform.Find("Upgrade Button 1").GetComponent<Image>().color);
        Make.Find<ButtonManager>().DestroySecondSetup();
        Assert.Equal(150, local.GetComponent<TroopBehavior>().maxHealth);
        Assert.Equal(1.2f, local.speed, 3);
        Host.Run(2);
        // The match manager stays disabled for 2 seconds until the remote player is marked ready.
        Assert.False(Make.Find<MultiplayerGameManager>().enabled);
        remote.GetComponent<SetupLocalPlayer>().ready = true;
        Host.Step();
        Assert.True(Make.Find<MultiplayerGameManager>().enabled);
        Assert.True(Host.RunUntil(() => Make.Find<MultiplayerGameManager>().gameIsPlaying, 5));

        Host.RunUntil(() => local.money >= 10, 3);
        float money = local.money;
        Level.TapButton("Duck Button");
        var duck = Level.Spawned(1).Single();
        // Spawning one duck costs its TroopHolder price of 10.
        Assert.Equal(money - 10, local.money, 0);
        Host.Run(0.2f);
        Assert.Equal(8, duck.gameObject.layer);
        remote.CmdSpawnTroop(1);
        var remoteDuck = Level.Spawned(1).Single(d => d != duck);
        // The remote spawn lands at positive x and ends up on layer 9.
        Assert.True(remoteDuck.transform.position.x > 0);
        Host.Run(0.2f);
        Assert.Equal(9, remoteDuck.gameObject.layer);

        var monkey = Object.Instantiate(Make.Troop("Monkey", 101), new Vector3(6, 0, 0), Quaternion.identity);
        monkey.SendMessage("SetLayerMulti");
        Host.Run(0.2f);
        Assert.Equal(9, monkey.gameObject.layer);
        monkey.TakeDamage(100, duck.gameObject);
        money = local.money;
        float remoteMoney = remote.money;
        Host.Run(2.1f);
        Assert.Null(GameObject.Find("Monkey(Clone)"));
        // The subtracted term is 2.1 * 50 * (0.02 + 0.12 * speed). With a speed of 1.2 it is 2.1 *
        // 50 * 0.164 = 17.22, and the rest must be 4.5 to 5.5, which matches the pointsPerKill of
        // 5.
        Assert.InRange(local.money - money - 2.1f * 50 * (0.02f + 0.12f * local.speed), 4.5f, 5.5f);
        // The kill pays only the local player.
        Assert.Equal(remoteMoney, remote.money);

        local.money = 100;
        Make.Find<ButtonManager>().UpgradePointsMulti();
        // UpgradePointsMulti spends all 100.
        Assert.Equal(0, local.money, 0);
        Make.Find<ButtonManager>().PauseGame();
        // In multiplayer, PauseGame leaves timeScale at 1.
        Assert.Equal(1, Time.timeScale);

        Make.Find<ButtonManager>().DisconnectFromRoom();
        Assert.True(Make.Arrive("Title Screen"));
        // After disconnecting, no NetworkManager and no player controller remain.
        Assert.Null(Make.Find<NetworkManager>());
        Assert.Null(Make.Find<MultiplayerPlayerController>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SetupWarningsAndTheUpgradeBudget()
    {
        Open();
        Make.Find<ButtonManager>().DestroyFirstSetup();
        Assert.Equal("YOU MUST HAVE AT LEAST ONE DUCK.", Warning.text);
        Host.Run(2.1f);
        Level.TapButton("Soldier Duck Button");
        Host.Run(0.2f);
        Make.Find<ButtonManager>().DestroyFirstSetup();
        // The warnings come in order: at least one duck first, then a name.
        Assert.Equal("INPUT A NAME.", Warning.text);
        GameObject.Find("Name").GetComponentInChildren<Text>().text = "Mallard";
        Make.Find<ButtonManager>().DestroyFirstSetup();
        Host.Step();

        for (int i = 0; i < 6; i++) Level.TapButton("TM1");
        Assert.Equal(5, PlayerPrefs.GetInt("TM2"));
        for (int i = 0; i < 6; i++) Level.TapButton("UM3");
        Assert.Equal(5, PlayerPrefs.GetInt("UM3"));
        // Six taps on each button stop at 5, and two such buttons use up the budget of 10.
        Assert.Equal("UPGRADES REMAINING: 0", GameObject.Find("Remaining").GetComponent<Text>().text);
        Make.Find<MultiMapHolder>().PreviousMap();
        Make.Find<MultiMapHolder>().NextMap();
        Make.Find<MultiMapHolder>().NextMap();
        Host.Step();
        // Cycling maps back and forth leaves only one background.
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Background"));

        Host.Reset();
        var stripper = new GameObject("Stripper", typeof(DeleteNetworkBehavior));
        new GameObject("A", typeof(NetworkIdentity));
        new GameObject("B", typeof(NetworkIdentity));
        Host.Step();
        Assert.Single(Object.FindObjectsOfType<NetworkIdentity>());
        Host.Step();
        // DeleteNetworkBehavior removes one NetworkIdentity object per step.
        Assert.Empty(Object.FindObjectsOfType<NetworkIdentity>());
    }
}
