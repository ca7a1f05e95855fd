/*
 * Presses the interface buttons through "click" lines and checks the level state, menu positions,
 * image alphas and sounds counted in the printed output. Start builds each scene from two
 * one-piece levels on the same cell, so the single piece left shows which level is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    const string Levels = "piece 1 Move_3 84 0;piece 2 Move_3_2 84 0";

    /// <summary>
    /// A saved level of 0 means none is stored; any other value goes into the fresh PlayerPrefs
    /// file before "start" reads it.
    /// </summary>
    static Player Start(int saved = 0)
    {
        Player player = Scene.Fresh();
        if (saved != 0)
        {
            PlayerPrefs.SetInt("Levelnum", saved);
        }
        player.Play(Levels.Split(';'));
        player.Play("start");
        return player;
    }

    static bool At(RectTransform r, float x, float y) => (Vector3)r.anchoredPosition == new Vector3(x, y);

    [Fact]
    public void NextLoadsTheFollowingLevelExceptOnLevel100OrDuringALoad()
    {
        Player player = Start();
        Assert.Equal(1, Scene.Count(player.Play("click next"), "play ice"));
        Assert.Equal(2, Game.levelnum);
        Assert.True(Game.load);
        // While load is true a second click neither plays nor changes the level.
        Assert.Equal(0, Scene.Count(player.Play("click next"), "play ice"));
        Assert.Equal(2, Game.levelnum);

        player = Start(100);
        // On level 100 the click is silent, keeps the level and starts no load.
        Assert.Equal(0, Scene.Count(player.Play("click next"), "play ice"));
        Assert.Equal(100, Game.levelnum);
        Assert.False(Game.load);
    }

    [Fact]
    public void AChooseButtonLoadsItsLevelClosesTheMenuAndMarksPassedLevels()
    {
        Player player = Start();
        Choose[] buttons = Scene.Find<Choose>().ToArray();
        Assert.False(buttons[0].success.activeSelf);
        player.Play("click menu");
        Assert.Equal(1, UI_1.open);
        Assert.Equal(1, Scene.Count(player.Play("click 2"), "play ice"));
        Assert.Equal(0, UI_1.open);
        Assert.Equal(2, Game.levelnum);
        // Choosing level 2 lights the first button's success mark but not the second's; the
        // 60-frame wait lets the swap of pieces finish.
        Assert.True(buttons[0].success.activeSelf);
        Assert.False(buttons[1].success.activeSelf);
        player.Play("wait 60");
        Assert.Equal("Move_3_2", Assert.Single(Scene.Pieces()).name);
    }

    [Fact]
    public void TheMenuOpensAndClosesAndShowsTheLevelsImage()
    {
        Player player = Start(2);
        RectTransform menu = Scene.Find<UI_1>()[0].GetComponent<RectTransform>();
        RectTransform music = Scene.Find<UI_2>()[0].GetComponent<RectTransform>();
        // Only opening prints "play se"; 20 frames let both panels reach their places.
        Assert.Equal(1, Scene.Count(player.Play("click menu", "wait 20"), "play se"));
        Assert.True(At(menu, 1500, -900));
        Assert.True(At(music, 80, 0));
        Assert.Equal(0, Scene.Count(player.Play("click menu", "wait 20"), "play se"));
        Assert.True(At(menu, 80, -80));
        Assert.True(At(music, -80, -80));
        UI_1 ui = Scene.Find<UI_1>()[0];
        // After closing, the image on one has faded to near 0; clicking 1 then fades one in and
        // two out, and loading level 100 brings two back.
        Assert.InRange(ui.one.GetComponent<Image>().canvasRenderer.GetAlpha(), 0, 0.05f);

        player.Play("click 1", "wait 60");
        Assert.True(At(menu, -80, -160));
        Assert.InRange(ui.one.GetComponent<Image>().canvasRenderer.GetAlpha(), 0.95f, 1);
        Assert.InRange(ui.two.GetComponent<Image>().canvasRenderer.GetAlpha(), 0, 0.05f);

        new Game().levelLoda(100);
        player.Play("wait 80");
        Assert.InRange(ui.two.GetComponent<Image>().canvasRenderer.GetAlpha(), 0.95f, 1);
    }

    [Fact]
    public void MusicTurnsTheBgmOffAndOnWithItsSprite()
    {
        Player player = Start();
        UI_2 music = Scene.Find<UI_2>()[0];
        player.Play("click music");
        Assert.False(music.bgm.activeSelf);
        Assert.Same(music.sp2, music.GetComponent<Image>().sprite);
        player.Play("click music");
        Assert.True(music.bgm.activeSelf);
        Assert.Same(music.sp, music.GetComponent<Image>().sprite);
    }

    [Fact]
    public void QuitSavesTheLevelThatTheNextStartShows()
    {
        Player player = Start();
        player.Play("click next", "wait 60");
        Assert.Equal(1, Scene.Count(player.Play("click quit"), "play se"));
        Assert.True(Host.quit);
        // Fresh gives PlayerPrefs a new file, so the old path is put back before the level lines
        // and "start" to read what quit saved.
        string saved = PlayerPrefs.file;

        player = Scene.Fresh();
        PlayerPrefs.file = saved;
        player.Play(Levels.Split(';'));
        player.Play("start");
        Assert.Equal(2, Game.levelnum);
        Assert.Equal("Move_3_2", Assert.Single(Scene.Pieces()).name);
    }

    [Fact]
    public void AmbientSoundsPlayAboutOnceIn5000FramesEach()
    {
        // At once in 5000 frames, each sound expects 100000 / 5000 = 20 plays, so the range 1 to
        // 50 per sound is wide.
        string printed = Start().Play("wait 100000");
        int bell = Scene.Count(printed, "play bell");
        int diving = Scene.Count(printed, "play diving");
        int sand = Scene.Count(printed, "play sand");
        Assert.All(new[] { bell, diving, sand }, n => Assert.InRange(n, 1, 50));
        // 6 of the 10000 values play: 60 expected.
        Assert.InRange(bell + diving + sand, 30, 95);
    }

    [Fact]
    public void TheKeyOnItsCellTakesLockAndKeyAway()
    {
        string level = "piece 1 Move_3 252 0;piece 1 Move_3 84 0;lock 1;start";
        Player player = Scene.Fresh();
        player.Play(level.Split(';'));
        // Moving the piece from 84 to (0, -145.5) makes the lock shrink within 10 frames and, by
        // 200 more, vanish with one of the two pieces.
        player.Play("down 84 0", "move 0 -145.5", "up", "wait 10");
        Assert.True(Scene.Find<Hard1>()[0].transform.localScale.x < 1);
        player.Play("wait 200");
        Assert.Empty(Scene.Find<Hard1>());
        Assert.Single(Scene.Pieces());

        player = Scene.Fresh();
        player.Play(level.Split(';'));
        // Moving it to (0, 145.5) instead leaves the lock at full scale and both pieces.
        player.Play("down 84 0", "move 0 145.5", "up", "wait 200");
        Assert.Single(Scene.Find<Hard1>());
        Assert.Equal(2, Scene.Pieces().Count);
        Assert.True(Scene.Find<Hard1>()[0].transform.localScale == new Vector3(1, 1, 1));
    }
}
