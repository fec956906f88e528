// The start: plays the host's part for the game's real classes on the engine stand-in. It opens the
// title screen on a fresh save, lets ducks fall for a few seconds, presses the level-selection
// button and runs on until the transition has brought up the "Play!" scene.
using System;
using UnityEngine;
using UnityEngine.StandIn;

static class Program
{
    static GameObject Troop(string name)
    {
        GameObject prefab = Host.Prefab(name);
        Host.Child(prefab, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return prefab;
    }

    // What every menu scene holds: the game's managers and a main camera.
    static void Managers()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);

        new GameObject("Scene Manager", typeof(SceneManager), typeof(ButtonManager));
        new GameObject("Stuff Holder", typeof(StuffHolder)).GetComponent<StuffHolder>().transition = Host.Prefab("Transition", typeof(TransitionController));

        var troopHolder = new GameObject("Troop Holder", typeof(TroopHolder)).GetComponent<TroopHolder>();
        troopHolder.troops = new[] { new TroopHolder.Troop { prefab = Troop("Duck") }, new TroopHolder.Troop { prefab = Troop("Ninja Duck") }, new TroopHolder.Troop { prefab = Troop("Dragon Duck") } };

        var achievements = new GameObject("Achievement Manager", typeof(AchievementManager)).GetComponent<AchievementManager>();
        achievements.achievementGroups = new AchievementManager.AchievementGroup[0];
        achievements.dailyChallenges = new[]
        {
            new AchievementManager.DailyChallenge { name = "Defend the mothership", amounts = new int[0], rewards = new[] { 100 } },
            new AchievementManager.DailyChallenge { name = "Kill enemies", amounts = new[] { 20, 50 }, rewards = new[] { 50, 120 } },
            new AchievementManager.DailyChallenge { name = "Collect Duck Bux", amounts = new[] { 10, 30 }, rewards = new[] { 60, 150 } },
        };
    }

    static void Main()
    {
        Host.Reset(Environment.TickCount);
        Host.Scene("Title Screen", () => { Managers(); new GameObject("Spawner", typeof(TitleScreenSpawner)); });
        Host.Scene("Play!", Managers);

        Host.Open("Title Screen");
        Host.Run(3);
        int ducks = GameObject.FindObjectsOfType<SpriteRenderer>().Length;
        Console.WriteLine($"Scene: {Host.ActiveScene}");
        Console.WriteLine($"Default save: T1 = {PlayerPrefs.GetInt("T1")}, T2 = {PlayerPrefs.GetInt("T2")}, Sound = {PlayerPrefs.GetInt("Sound")}, " +
            $"daily challenge {PlayerPrefs.GetInt("DC")} with a reward of {PlayerPrefs.GetInt("DC Reward")}");
        Console.WriteLine($"Ducks falling across the title after 3 s: {ducks}");

        GameObject.FindObjectOfType<ButtonManager>().GoToLevelSelection();
        Host.RunUntil(() => Host.ActiveScene == "Play!", 5);
        Console.WriteLine($"After GoToLevelSelection: {Host.ActiveScene}");
    }
}
