/*
 * Drives the example game through scripted input strings and checks the text listing it returns,
 * the save file it writes and the live scene objects. Play can seed a save, starts the example in
 * this test's folder, then runs a script. Later Example.Run calls in the same test continue from
 * that state, so the order of steps within a test matters. The two level constants are the scripts
 * that go from the main menu into a level.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts the example afresh in its own save folder; the engine's state is static, so
// the tests of this one class run one after another.
public class GameTests
{
    /// <summary>
    /// From a fresh start this opens the stage menu and validates the first icon, which by the
    /// checks below lands in the level scene.
    /// </summary>
    const string ToLevel1 = "1 Validate\n2\n1 Validate\n3\n";
    /// <summary>
    /// This moves one icon to the right before validating, so the tests that use it seed a save
    /// with "level":2 to have that icon reached.
    /// </summary>
    const string ToLevel2 = "1 Validate\n2\n1 Horizontal\n1\n1 Validate\n3\n60\n";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty temporary folder
    /// and no save carries over.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    string SaveFile => Path.Combine(dir, "Saves", "save.bsv");

    /// <summary>
    /// The save must be written before Example.Start, because the game reads it only at start; with
    /// a null save no file exists and the game starts fresh.
    /// </summary>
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

    /// <summary>
    /// Counts matches by splitting: "a colour b colour" splits into three pieces, giving 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    /// <summary>
    /// Gives null when no Player is in the scene, which the NotNull checks rely on; reading
    /// position while it is null would throw.
    /// </summary>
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
        // Each Run continues from the previous menu state: Quit is selected, moving up and
        // validating opens StageMenu, and Back returns to MainMenu.
        Assert.Contains("Quit (0.00, -72.00) scale (1.20, 1.20)", Play("1 Vertical=-1\n1\nshow"));
        Assert.Contains("StageMenu", Example.Run("1 Vertical=1\n1\n1 Validate\n1\nshow"));
        Assert.Contains("MainMenu", Example.Run("1 Back\n1\nshow"));
    }

    [Fact]
    public void StageMenuOffersOnlyTheLevelsReached()
    {
        var s = Play("1 Validate\n1\n1 Horizontal\n1\n1 Vertical=-1\n1\n1 Vertical=1\n1\nshow");
        Assert.Contains("LevelIcon (-36.00, 0.00) scale (1.20, 1.20)", s);
        // With no save, three icons are drawn in grey, which the save tests below use to count
        // levels not yet reached.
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
        // After 600 more steps the hint line is no longer listed.
        Assert.DoesNotContain("Walk to the exit", Example.Run("600\nshow"));
    }

    [Fact]
    public void SaveIsReadAtStartAndWrittenAtSceneChange()
    {
        // A save of level 2 leaves one grey icon fewer than a fresh start.
        Assert.Equal(2, Count(Play("1 Validate\n1\nshow", "{\"level\":2,\"squareShifts\":5}"), "colour (0.50"));
        Example.Run("1 Validate\n2");
        // The written save lists every shift counter in a fixed order, keeps the seeded
        // squareShifts value and writes zero for counters the seed lacked.
        Assert.Equal("{\"squareShifts\":5,\"rectangleShifts\":0,\"triangleShifts\":0,\"circleShifts\":0,\"level\":2}", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void BrokenSaveStartsFresh()
    {
        // Text that is not JSON gives the same three grey icons as having no save.
        Assert.Equal(3, Count(Play("1 Validate\n1\nshow", "not json"), "colour (0.50"));
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Play("1 Vertical=-1\n1\n1 Validate\n1");
        Assert.True(Application.quitting);
        Assert.Equal("", Example.Run("show"));
    }

    [Fact]
    public void PlayerAppearsGrowsWalksAndJumps()
    {
        // Twenty-five steps into the level the player is not listed yet; ten steps later it is
        // still growing and tinted, and after sixty more it stands at full scale 3.5.
        Assert.DoesNotContain("Player", Play(ToLevel1 + "25\nshow"));
        Example.Run("10");
        Assert.InRange(PlayerAt.localScale.x, 0.1f, 3.4f);
        Assert.NotEqual(Color.white, PlayerAt.GetComponent<SpriteRenderer>().color);
        Assert.Contains("Player (4.48, 1.81) scale (3.50, 3.50)", Example.Run("60\nshow"));
        Example.Run("20 Horizontal");
        Assert.True(PlayerAt.position.x > 5);
        Assert.Contains("plays Jump", Example.Run("1 Jump\n10\nshow"));
        Assert.True(PlayerAt.position.y > 2.5);
    }

    [Fact]
    public void ShapeShiftWithinTheLimitLeavesAShapeAndCostsALife()
    {
        Play(ToLevel1 + "60\n1 Jump\n80\n1 ShapeShift_Rectangle\n1");
        Assert.NotNull(PlayerAt);
        var s = Example.Run("1 ShapeShift_Square\n1\nshow");
        Assert.Contains("Square (4.48, 1.8", s);
        Assert.Contains("plays Jump plays ShapeShift", s);
        // Two shifts within the limit take the lives from 3 down to 1.
        Assert.Contains("Life (0.00, 0.00) \"1\"", Example.Run("31\nshow"));
        Assert.NotNull(PlayerAt);
        Example.Run("1 Back\n1\n1 Vertical=-1\n1\n1 Validate\n2");
        // The square shift counter reaches the save once the game changes scene back through the
        // menus.
        Assert.Contains("\"squareShifts\":1,\"rectangleShifts\":0", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void AllShapesInLevel2RectangleSpansTheWallsOutOfLivesRestarts()
    {
        var s = Play(ToLevel2 + "150 Horizontal\n1 ShapeShift_Rectangle\n1\nshow", "{\"level\":2}");
        Assert.Contains("Rectangle (6.78, 1.80) scale (3.41, 4.00)", s);
        s = Example.Run("40\n1 ShapeShift_Triangle\n40\n1 ShapeShift_Circle\n40\n1 ShapeShift_Square\n70\nshow");
        Assert.Contains("Life (0.00, 0.00) \"4\"", s);
        Assert.DoesNotContain("Square", s);
        Assert.Contains("\"rectangleShifts\":1,\"triangleShifts\":1,\"circleShifts\":1", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void SpikesAndFallingKill()
    {
        var s = Play(ToLevel2 + "30 Horizontal=-1\nshow", "{\"level\":2}");
        Assert.DoesNotContain("Player", s);
        s = Example.Run("40\n1 Horizontal=-1 Jump\n34 Horizontal=-1\n1 ShapeShift_Square\n40\nshow");
        Assert.DoesNotContain("Square", s);
        Assert.Contains("Life (0.00, 0.00) \"1\"", s);
        // Calling Play again restarts the example in the same folder, so the save from the first
        // part stays.
        s = Play(ToLevel1 + "60\n40 Horizontal=-1\n260\nshow");
        Assert.Contains("Life (0.00, 0.00) \"1\"", s);
        Assert.Contains("Player (4.48, 1.81)", s);
    }

    [Fact]
    public void ExitsLeadToLevel2AndThenToTheEndMenu()
    {
        Assert.Contains("Player (11.", Play(ToLevel1 + "60\n150 Horizontal\nshow"));
        Assert.Contains("\"The wall\"", Example.Run("130\nshow"));
        Assert.Contains("\"level\":2", File.ReadAllText(SaveFile));
        Example.Run("150 Horizontal\n1 Horizontal ShapeShift_Square\n60\n120 Horizontal\n40 Horizontal Jump\n40 Horizontal\n5\n10 Horizontal Jump");
        Assert.True(PlayerAt.position.x < 8.45f);
        var s = Example.Run("30 Horizontal Jump\n100 Horizontal\n150\nshow");
        Assert.Contains("\"The game is finished\"", s);
        s = Example.Run("1 Validate\n2\nshow");
        Assert.Contains("StageMenu", s);
        // After the end menu the stage menu shows two grey icons, the same as a save of level 2.
        Assert.Equal(2, Count(s, "colour (0.50"));
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndOffersRestartAndMenu()
    {
        var s = Play(ToLevel1 + "1 Back\n60\nshow");
        Assert.Contains("  PauseMenu", s);
        Assert.DoesNotContain("Player", s);
        Assert.DoesNotContain("PauseMenu", Example.Run("1 Validate\n40\nshow"));
        var x = PlayerAt.position.x;
        Example.Run("1 Back\n20 Horizontal");
        // While paused, holding Horizontal leaves the position exactly unchanged.
        Assert.Equal(x, PlayerAt.position.x);
        s = Example.Run("1 Validate\n3\nshow");
        Assert.Contains("Life (0.00, 0.00) \"3\"", s);
        Assert.DoesNotContain("Player", s);
        Assert.Contains("StageMenu", Example.Run("1 Back\n1\n1 Vertical=-1\n1\n1 Vertical=-1\n1\n1 Validate\n3\nshow"));
    }
}
