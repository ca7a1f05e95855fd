/*
 * Checks that "start" keeps only the pieces whose "piece" line names the current level, the saved
 * one or else 1, and that levelLoda makes the pieces fall away before the next level's pieces
 * appear and the counters in Game move on.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void StartShowsTheSavedLevelElseLevelOne()
    {
        string[] lines = { "piece 1 Move_3 84 0", "piece 2 Move_3_2 0 145.5", "start" };
        Scene.Fresh().Play(lines);
        Assert.Equal(1, Game.levelnum);
        Assert.Equal("Move_3", Assert.Single(Scene.Pieces()).name);

        Player player = Scene.Fresh();
        PlayerPrefs.SetInt("Levelnum", 2);
        player.Play(lines);
        Assert.Equal(2, Game.levelnum);
        Assert.Equal("Move_3_2", Assert.Single(Scene.Pieces()).name);
    }

    [Fact]
    public void LevelEndDropsThePiecesIntoDieAndBringsTheNextLevel()
    {
        Player player = Scene.Fresh();
        player.Play("piece 1 Move_3 84 0", "piece 1 Move_4_2 -84 0", "piece 2 Move_2_2 0 145.5", "start");
        // Calling levelLoda directly sets load, which stays true until the wait brings the next
        // level.
        new Game().levelLoda(2);
        Assert.True(Game.load);

        player.Play("wait 5");
        foreach (GameObject piece in Scene.Pieces())
        {
            Assert.False(piece.GetComponent<Rigidbody2D>().isKinematic);
            Assert.True(piece.transform.position.y < 0);
            Assert.True(piece.transform.rotation != Quaternion.identity);
        }

        // By 100 frames later the fallen pieces are gone and only level 2's piece stands on its
        // cell.
        player.Play("wait 100");
        Assert.Equal(2, Game.exitnum);
        Assert.Equal(Game.lnum[1], Game.exitnum);
        Assert.False(Game.load);
        Assert.Equal(1, Game.passNum[1]);
        GameObject next = Assert.Single(Scene.Pieces());
        Assert.Equal("Move_2_2", next.name);
        Assert.True(next.transform.position == new Vector3(0, 145.5f, -1));
    }
}
