using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts the example afresh in its own save folder; the engine's state is static, so
// the tests of this one class run one after another.
public class GameTests
{
    const string ToLevel1 = "1 Validate\n2\n1 Validate\n3\n";
    const string ToLevel2 = "1 Validate\n2\n1 Horizontal\n1\n1 Validate\n3\n60\n";
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    string SaveFile => Path.Combine(dir, "Saves", "save.bsv");

    string Play(string commands, string save = null)
    {
        if (save != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, save);
        }
        Example.Start(dir);
        return Example.Run(commands);
    }

    static int Count(string text, string part) => text.Split(part).Length - 1;

    static Transform PlayerAt => Object.FindObjectOfType<Player>()?.transform;

    [Fact]
    public void StartShowsTheMainMenuWithItsMusic()
    {
        var s = Play("1\nshow");
        Assert.Contains("GameHandler (0.00, 0.00) plays Menu", s);
        Assert.Contains("Play (0.00, 0.00) scale (1.20, 1.20) colour (0.80, 0.90, 1.00)", s);
    }

    [Fact]
    public void MenusMoveValidateAndGoBack()
    {
        Assert.Contains("Quit (0.00, -72.00) scale (1.20, 1.20)", Play("1 Vertical=-1\n1\nshow"));
        Assert.Contains("StageMenu", Example.Run("1 Vertical=1\n1\n1 Validate\n1\nshow"));
        Assert.Contains("MainMenu", Example.Run("1 Back\n1\nshow"));
    }

    [Fact]
    public void StageMenuOffersOnlyTheLevelsReached()
    {
        var s = Play("1 Validate\n1\n1 Horizontal\n1\n1 Vertical=-1\n1\n1 Vertical=1\n1\nshow");
        Assert.Contains("LevelIcon (-36.00, 0.00) scale (1.20, 1.20)", s);
        Assert.Equal(3, Count(s, "colour (0.50, 0.50, 0.50)"));
        Assert.StartsWith("Level\n", Example.Run("1 Validate\n2\nshow"));
    }

    [Fact]
    public void LevelStartPlacesTilesGuiCameraAndMusic()
    {
        var s = Play(ToLevel1 + "show");
        Assert.Contains("GameHandler (7.04, 1.92) plays Level", s);
        Assert.Contains("Spawner (4.48, 1.92)", s);
        Assert.Contains("Exit (12.16, 1.92)", s);
        Assert.Equal(11, Count(s, "Wall ("));
        Assert.Contains("\"First steps\"", s);
        Assert.Contains("Life (0.00, 0.00) \"3\"", s);
        Assert.Contains("\"Walk to the exit\"", s);
        Assert.DoesNotContain("Walk to the exit", Example.Run("600\nshow"));
    }

    [Fact]
    public void SaveIsReadAtStartAndWrittenAtSceneChange()
    {
        Assert.Equal(2, Count(Play("1 Validate\n1\nshow", "{\"level\":2,\"squareShifts\":5}"), "colour (0.50"));
        Example.Run("1 Validate\n2");
        Assert.Equal("{\"squareShifts\":5,\"rectangleShifts\":0,\"triangleShifts\":0,\"circleShifts\":0,\"level\":2}", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void BrokenSaveStartsFresh()
    {
        Assert.Equal(3, Count(Play("1 Validate\n1\nshow", "not json"), "colour (0.50"));
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Play("1 Vertical=-1\n1\n1 Validate\n1");
        Assert.True(Application.quitting);
        Assert.Equal("", Example.Run("show"));
    }
}
