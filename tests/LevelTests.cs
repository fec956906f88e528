using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static void Setup(TroopBehavior enemy = null, float enemyDelay = 1000)
    {
        Host.Reset();
        Host.Scene("Level 1", () => Level.Build(enemy, enemyDelay));
        Make.Scenes("Play!");
    }

    static GameObject Slot(int n) => GameObject.Find("Slot " + n);

    [Fact]
    public void DucksGoIntoSlotsAndOutAgainBeforeTheStart()
    {
        Setup();
        Level.Open(1, 2);
        Assert.True(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);
        Assert.True(GameObject.Find("Canvas").GetComponent<Canvas>().enabled);

        Level.TapButton("Duck Button");
        Level.TapButton("Soldier Duck Button");
        Host.Run(3);
        Assert.Equal("Duck Button", Slot(1).GetComponent<SlotScript>().duckButton.name);
        Assert.Equal("Soldier Duck Button", Slot(2).GetComponent<SlotScript>().duckButton.name);
        Assert.True(Vector3.Distance(Slot(1).transform.position, GameObject.Find("Duck Button").transform.position) < 0.01f);

        Level.TapButton("Soldier Duck Button");
        Host.Step();
        Assert.Null(Slot(2).GetComponent<SlotScript>().duckButton);
        Assert.Equal("Duck Buttons", GameObject.Find("Soldier Duck Button").transform.parent.name);

        Make.Find<ButtonManager>().StartGame();
        Host.Step();
        Assert.Null(Make.Find<DuckSelectionController>());
        Assert.NotNull(GameObject.Find("Duck Button"));
        Assert.Null(GameObject.Find("Soldier Duck Button"));
        Host.Run(2);
        Assert.Equal("READY?", Make.Find<TextMesh>().text);
        Assert.True(Host.RunUntil(() => Level.Game.gameIsPlaying, 3));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SelectionWarningsDialogueAndBoats()
    {
        Setup();
        Host.Scene("Level 1", () =>
        {
            Level.Build();
            new GameObject("Dialogue", typeof(DialogueController));
            Host.Child(GameObject.Find("Duck Buttons"), "Big Duck Button", typeof(Image), typeof(BoxCollider), typeof(SpawnButton)).transform.position = new Vector3(4, -4, 0);
            var big = GameObject.Find("Big Duck Button");
            big.GetComponent<SpawnButton>().troopNumber = 2;
            for (int i = 0; i < 3; i++) Host.Child(big, "Part " + i);
            var boats = new GameObject("Boats", typeof(BoatSelectionController)).GetComponent<BoatSelectionController>();
            boats.normalBoat = boats.cannonBoat = boats.fastBoat = Host.Prefab("Boat", typeof(BoatBehavior));
            for (int i = 0; i < 3; i++) Make.Button(new[] { "Boat Normal Button", "Boat Cannon Button", "Boat Fast Button" }[i], null, new Vector3(-4 + 2 * i, -7, 0));
        });
        Level.Open(1, 2, 3);
        Host.Run(0.5f);
        Assert.False(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);

        Object.Destroy(Make.Find<DialogueController>().gameObject);
        Host.Run(0.5f);
        Assert.True(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);

        Make.Find<ButtonManager>().StartGame();
        Host.Step();
        Assert.Equal("Warning Box(Clone)", GameObject.Find("Warning Box(Clone)").name);
        Host.Run(3.1f);
        Assert.Null(GameObject.Find("Warning Box(Clone)"));
        Assert.NotNull(Make.Find<DuckSelectionController>());

        Level.TapButton("Big Duck Button");
        Assert.Equal("THIS DUCK CANNOT BE USED IN THIS LEVEL.", Make.Find<Text>(g => g.transform.parent.name == "Box").text);
        Host.Run(2.1f);
        Assert.Null(GameObject.Find("Warning Box(Clone)"));

        for (int i = 1; i <= 6; i++) Slot(i).GetComponent<SlotScript>().duckButton = new GameObject("Filled");
        Level.TapButton("Duck Button");
        Assert.Equal("YOU CANNOT HAVE MORE DUCKS.", Make.Find<Text>(g => g.transform.parent.name == "Box").text);

        Level.TapButton("Boat Cannon Button");
        Assert.Equal(50, Level.Game.additionalTroopCost);
        Assert.Equal(Color.gray, GameObject.Find("Boat Cannon Button").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Boat Normal Button").GetComponent<Image>().color);
        Level.TapButton("Boat Fast Button");
        Assert.Equal(25, Level.Game.additionalTroopCost);
        Level.TapButton("Boat Normal Button");
        Assert.Equal(0, Level.Game.additionalTroopCost);
    }
}
