// The Menu scene: start, new game, continue, quit, rate, banner and the background raft.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Pause, confirm leaving, then wait 1.2 s for the Menu scene to load.
    /// </summary>
    const string BackToMenu = "tap MenuButton\ntap Yes\nwait 1.2";

    [Fact]
    public void ContinueShowsWithASaveAndTheRateQuestionOpensOnce()
    {
        // With no save yet, Continue is hidden.
        Assert.Null(Element("Continue"));
        Play("tap NewGame\nwait 1\n" + BackToMenu);
        // The first return to the menu asks for a rating; after No, the second return does not ask
        // again.
        Assert.Equal("Question \"Rate the game if you like it!\"", Element("Question"));
        Play("tap No");
        Assert.NotNull(Element("Continue"));
        Play("tap Continue\nwait 1\n" + BackToMenu);
        Assert.Null(Element("Question"));
        Assert.NotNull(Element("Continue"));
    }

    [Fact]
    public void NewGameWithoutSaveLoadsTheGameAtOnce()
    {
        // With no save, NewGame loads Game without asking, between 0.5 and 0.7 s after the tap.
        Play("tap NewGame\nwait 0.5");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Play("wait 0.2");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewGameOverASaveAsksThenWipesIt()
    {
        // With a save, NewGame asks first, and No keeps the menu.
        Play("tap NewGame\nwait 1\n" + BackToMenu + "\ntap No\ntap NewGame");
        Assert.Equal("Question \"Are you sure you want to start a new game?\"", Element("Question"));
        Play("tap No");
        Assert.NotNull(Element("NewGame"));
        // Yes shows the loading screen and leaves FU at 0 within 0.02 s; PlayerPrefs.GetInt also
        // returns 0 for a deleted key.
        Play("tap NewGame\ntap Yes\nwait 0.02");
        Assert.Equal("Loading [Loading]", Element("Loading"));
        Assert.Equal(0, PlayerPrefs.GetInt("FU"));
        Play("wait 0.7");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitAsksAndYesEndsTheProgram()
    {
        Play("tap Quit");
        Assert.Equal("Question \"Are you sure you want to leave the game?\"", Element("Question"));
        Play("tap No");
        Assert.NotNull(Element("Quit"));
        Play("tap Quit");
        // Host.Execute returns false for the tap that quits, and Application.Quit is logged.
        Assert.False(Host.Execute("tap Yes"));
        Assert.Contains("Application.Quit", output);
    }

    [Fact]
    public void RateYesOpensTheStoreAndReturnsToTheMenu()
    {
        // Yes to the rate question logs a store link and keeps the menu with the question closed.
        Play("tap NewGame\nwait 1\n" + BackToMenu + "\ntap Yes");
        Assert.Contains(output, line => line.StartsWith("OpenURL: https://play.google.com/store/apps/details"));
        Assert.NotNull(Element("NewGame"));
        Assert.Null(Element("Question"));
    }

    [Fact]
    public void BannerOpensItsOwnLink()
    {
        string banner = Element("BannerButton");
        Play("tap BannerButton");
        // The expected link ends in the second-to-last character of the banner's element line, so
        // each banner opens its own link.
        Assert.Equal("OpenURL: https://example.com/banner" + banner[banner.Length - 2], output.Last());
    }

    [Fact]
    public void BackgroundRaftSharkAndFreeCamera()
    {
        GameController game = Find<GameController>("GameController");
        // The menu shows the three-building start raft as its background.
        Assert.Equal(3, game.buildings.Count);
        Transform shark = GameObject.FindGameObjectWithTag("Shark").transform;
        Vector3 start = shark.position;
        // The shark stays still through the first 9.9 s.
        Play("wait 9.9");
        Assert.Equal(start, shark.position);
        // After 400 s the shark is within 12 units of the origin, and all buildings still have 100
        // hp.
        Play("wait 400");
        Assert.True(Vector3.Distance(shark.position, Vector3.zero) < 12);
        Assert.All(game.buildings, b => Assert.Equal(100, b.currHp));
        Transform camera = Camera.main.transform;
        Vector3 eye = camera.position;
        // Holding w for a second moves the free camera 5 units; holding right for a second turns
        // it to 40 degrees of yaw.
        Play("hold w 1");
        Assert.Equal(5, Vector3.Distance(eye, camera.position), 2);
        Play("hold right 1");
        Assert.Equal(40, camera.eulerAngles.y, 1);
    }
}
