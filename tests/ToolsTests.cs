/*
 * Checks tools one by one: the developer console's commands, the FPS label and screenshot key, the
 * test shortcuts that rewrite the save, and the camera shake, decor and background spawners plus a
 * trigger probe. Each test resets the host and builds only the objects it needs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void DeveloperConsoleSetsSavedValues()
    {
        Host.Reset();
        var console = Make.Object<DeveloperConsole>("Console");
        console.gameObject.AddComponent<Canvas>().enabled = false;
        // With dropdown value 2, var1 3 and var2 4 set T3 to 4. The message shown hides again
        // after about 2 s.
        Make.Object<Dropdown>("Command", console.gameObject).value = 2;
        console.var1 = Make.Object<InputField>("Var 1", console.gameObject);
        console.var2 = Make.Object<InputField>("Var 2", console.gameObject);
        console.error = Make.Text(console.gameObject, "Message");
        Host.Press(KeyCode.BackQuote);
        Assert.True(console.GetComponent<Canvas>().enabled);

        console.var1.text = "3";
        console.var2.text = "4";
        console.RunCommand();
        Assert.Equal(4, PlayerPrefs.GetInt("T3"));
        Assert.Equal("Duck 3 set to level 4", console.error.text);
        Assert.True(console.error.enabled);
        Host.Run(2.1f);
        Assert.False(console.error.enabled);

        // Command 1 with an empty second value is rejected with SYNTAX ERROR. and leaves L3 at 0.
        console.GetComponentInChildren<Dropdown>().value = 1;
        console.var2.text = "";
        console.RunCommand();
        Assert.Equal("SYNTAX ERROR.", console.error.text);
        Assert.Equal(0, PlayerPrefs.GetInt("L3"));
        Host.Press(KeyCode.BackQuote);
        Assert.False(console.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void FpsLabelAndScreenshot()
    {
        Host.Reset();
        Make.Camera();
        var fps = Make.Object<FPSDisplay>("FPS");
        fps.resWidth = 64;
        fps.resHeight = 32;
        // A 0.25 s frame gives 1 / 0.25 = 4 fps in the single on-screen label.
        Host.Step(0.25f);
        Assert.Equal(" 4 fps", Host.Labels.Single());

        // HOME points at a temporary folder with a Desktop directory, so the K key's screenshot
        // lands in Desktop/screenshots there. The old value is restored and the folder deleted in
        // finally.
        string home = Path.Combine(Path.GetTempPath(), "fps-" + Guid.NewGuid());
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        Directory.CreateDirectory(Path.Combine(home, "Desktop"));
        Environment.SetEnvironmentVariable("HOME", home);
        try
        {
            Host.Press(KeyCode.K);
            string shot = Directory.GetFiles(Path.Combine(home, "Desktop", "screenshots")).Single();
            Assert.Matches(@"screen_64x32_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
            byte[] png = File.ReadAllBytes(shot);
            // A PNG begins with one byte and then the ASCII letters PNG. Its IHDR stores width and
            // height as big-endian 32-bit integers from byte 16, here 64 and 32 from resWidth and
            // resHeight.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
            Assert.Equal(new byte[] { 0, 0, 0, 64, 0, 0, 0, 32 }, png.Skip(16).Take(8));
            // The camera is rendered once for the shot, and its target texture is cleared
            // afterwards.
            Assert.Equal(1, Host.Renders(Camera.main));
            Assert.Null(Camera.main.targetTexture);
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }
    }

    [Fact]
    public void TestShortcutsWriteSaves()
    {
        Host.Reset();
        Make.Scenes("Level 4");
        PlayerPrefs.SetInt("Started", 1);
        Host.Open("Level 4");
        Host.Step();
        PlayerPrefs.SetInt("Money", 999);
        PlayerPrefs.SetInt("L9", 1);
        // Area2 is expected to set Money to 133, mark L1S, L3S, L5 and Started, clear L9, set T2,
        // T3 and T15 to 1 and T7–T9 to 7, and reload Level 4.
        Make.Find<ButtonManager>().Area2();
        Assert.Equal(133, PlayerPrefs.GetInt("Money"));
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { "L1S", "L3S", "L5", "Started", "L9" }.Select(PlayerPrefs.GetInt));
        Assert.Equal(new[] { 1, 1, 1, 7, 7, 7 }, new[] { "T2", "T3", "T15", "T7", "T8", "T9" }.Select(PlayerPrefs.GetInt));
        Assert.True(Make.Arrive("Level 4"));

        // Up adds 1 (133 → 134). Down with Left held subtracts 5 (134 → 129).
        Host.Press(KeyCode.UpArrow);
        Assert.Equal(134, PlayerPrefs.GetInt("Money"));
        Host.KeyDown(KeyCode.LeftArrow);
        Host.Press(KeyCode.DownArrow);
        Assert.Equal(129, PlayerPrefs.GetInt("Money"));
        Host.KeyUp(KeyCode.LeftArrow);

        // Give10Bux adds 10 (129 → 139). GiveBux sets Money to 50000 and marks T2, L2 and L2S.
        Make.Find<ButtonManager>().Give10Bux();
        Assert.Equal(139, PlayerPrefs.GetInt("Money"));
        Make.Find<ButtonManager>().GiveBux();
        Assert.Equal(50000, PlayerPrefs.GetInt("Money"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "T2", "L2", "L2S" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void ExplosionsShakeTheCameraAndDecorDriftsBy()
    {
        Host.Reset();
        var camera = Make.Camera();
        camera.gameObject.AddComponent<CameraShake>();
        // An object tagged Explosion moves the camera off (0, 0, −10) on the next step. It is back
        // within 0.5 s and stays there.
        new GameObject("Explosion").tag = "Explosion";
        Host.Step();
        Assert.NotEqual(new Vector3(0, 0, -10).x, camera.transform.position.x);
        Host.Run(0.5f);
        Assert.True(camera.transform.position == new Vector3(0, 0, -10));
        Host.Run(0.5f);
        Assert.True(camera.transform.position == new Vector3(0, 0, -10));

        var decor = Make.Object<LandRiverDecorSpawner>("Decor");
        decor.landDecorPresets = new[] { Host.Prefab("Trees"), Host.Prefab("Rocks") };
        decor.spawnPoint = new Vector3(50, 0, 0);
        decor.spawn = true;
        string[] Decor() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).Select(t => t.name).ToArray();
        // With spawns at x 50, exactly two decor clones exist after 1.5 s and again after another
        // 1.4 s, all left of x 65.
        Host.Run(1.5f);
        Assert.Equal(new[] { "Rocks(Clone)", "Trees(Clone)" }, Decor());
        Host.Run(1.4f);
        Assert.Equal(new[] { "Trees(Clone)", "Rocks(Clone)" }, Decor());
        Assert.All(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")), t => Assert.True(t.position.x < 65));

        var piece = Host.Prefab("Boat", typeof(Animator));
        // The boat's Sail state gets a length of 5. The clone is expected at its spawn point
        // within 41 s and gone 5 s later.
        Host.SetState(piece.GetComponent<Animator>(), "Sail", null, 5);
        var background = Make.Object<BackgroundSpawner>("Background");
        background.spawnables = new[] { new BackgroundSpawner.Spawnables { spawnable = piece.transform, spawnPoints = new[] { new Vector3(-30, 5, 0) } } };
        Assert.True(Host.RunUntil(() => GameObject.Find("Boat(Clone)"), 41));
        Assert.Equal(new Vector3(-30, 5, 0), GameObject.Find("Boat(Clone)").transform.position);
        Host.Run(5);
        Assert.Null(GameObject.Find("Boat(Clone)"));

        // Console output is captured while the trigger probe runs and then restored; the log
        // should name the collider that entered.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        var probe = new GameObject("Probe", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Testing));
        probe.GetComponent<BoxCollider2D>().isTrigger = true;
        new GameObject("Visitor", typeof(CircleCollider2D));
        Host.Run(0.1f);
        Console.SetOut(console);
        Assert.Contains("Visitor", log.ToString());
    }
}
