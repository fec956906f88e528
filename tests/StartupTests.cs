/*
 * Opens the title screen on an empty save and checks the defaults written on first start, the
 * daily challenge roll, the frame settings and the sound added to the play button. It then checks
 * that a started save survives reopening unless the scene's SceneManager has reset set.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstStartWritesTheDefaultSaveAndRollsADailyChallenge()
    {
        Host.Reset();
        Host.Scene("Title Screen", () =>
        {
            Make.Core(Make.Troop("Duck", 1), Make.Troop("Ninja Duck", 2), Make.Troop("Dragon Duck", 3));
            Make.Button("Play Button");
        });
        Host.Open("Title Screen");
        Host.Step();

        Assert.Equal(new[] { 1, 6, 6 }, new[] { PlayerPrefs.GetInt("T1"), PlayerPrefs.GetInt("T2"), PlayerPrefs.GetInt("T3") });
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("Started"));
        int dc = PlayerPrefs.GetInt("DC");
        Assert.InRange(dc, 0, 6);
        Assert.Contains(PlayerPrefs.GetInt("DC Reward"), Make.Find<AchievementManager>().dailyChallenges[dc].rewards);
        Assert.Equal(300, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.NotNull(GameObject.Find("Play Button").GetComponent<ButtonSound>());

        // A started save is kept, unless the scene's SceneManager has reset set.
        PlayerPrefs.SetInt("T2", 1);
        PlayerPrefs.SetInt("Money", 500);
        Host.Open("Title Screen");
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("T2"));

        // The flag is set both before and after Open so that the SceneManager present at the next
        // step has it. The reset save returns T2 to 6 and Money to 0 and is marked started again.
        Make.Find<SceneManager>().reset = true;
        Host.Open("Title Screen");
        Make.Find<SceneManager>().reset = true;
        Host.Step();
        Assert.Equal(6, PlayerPrefs.GetInt("T2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        Assert.Equal(1, PlayerPrefs.GetInt("Started"));
        Assert.Empty(Host.Errors);
    }
}
