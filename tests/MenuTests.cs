using System.Linq;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.UI;
using UnityEngine;
using Xunit;

public class MenuTests : Scene
{
    [Fact]
    public void MissionListShowsOneButtonPerLevel()
    {
        var template = new GameObject("template");
        template.SetActive(false);
        var button = template.AddComponent<MissionButton>();
        button.stars = new[] { new GameObject(), new GameObject(), new GameObject() };
        button.levelNumber = new GameObject().AddComponent<Label>();
        var manager = Add<MissionListManager>();
        manager.buttonTemplate = button;
        manager.list = manager.gameObject.AddComponent<ScrollList>();
        Host.Step();
        var buttons = (MissionButton[])Object.FindObjectsOfType(typeof(MissionButton));
        Assert.Equal(new[] { "level01", "level02", "level03", "level04", "level05" }, buttons.Select(b => b.LevelName));
        Assert.Equal(LevelState.notStarted, buttons[0].State);
    }
}
