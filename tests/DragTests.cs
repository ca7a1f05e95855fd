/*
 * Drives pointer commands through the player against fresh scenes and checks exactly where pieces
 * come to rest. Each "play MoveSE" line in the printed output counts one move sound. PlayDrag sets
 * up a scene, plays a drag and returns the position of the first piece in scene order.
 */
using UnityEngine;
using Xunit;

public class DragTests
{
    /// <summary>
    /// The setup string is split on ';', so it carries every piece line and the closing "start";
    /// printed holds only the drag's output, which keeps setup prints out of the counts.
    /// </summary>
    static Vector3 PlayDrag(string pieces, string[] drag, out string printed)
    {
        Player player = Scene.Fresh();
        player.Play(pieces.Split(';'));
        printed = player.Play(drag);
        return Scene.Pieces()[0].transform.position;
    }

    [Fact]
    public void ASidewaysDragOfAThreeDirectionPieceSnapsToTheNearestCell()
    {
        Player player = Scene.Fresh();
        // While the pointer is held at x 230 the piece follows it sideways with y kept at 0. Only
        // "up" snaps it, and 230 lies past 168, half-way between cells 84 and 252, so it lands on
        // 252.
        string printed = player.Play("piece 1 Move_3 84 0", "start", "down 84 0", "move 230 40", "move 230 40");
        Assert.True(Scene.Pieces()[0].transform.position == new Vector3(230, 0, -1));
        printed += player.Play("up");
        Assert.True(Scene.Pieces()[0].transform.position == new Vector3(252, 0, -1));
        Assert.Equal(1, Scene.Count(printed, "play MoveSE"));

        // On an even row the band of the cell at -420 begins half-way to -252, at -336.
        Vector3 end = PlayDrag("piece 1 Move_4_6 84 0;start", new[] { "down 84 0", "move -380 0", "up" }, out _);
        Assert.True(end == new Vector3(-420, 0, -1));
    }

    [Fact]
    public void ADiagonalDragOfATwoDirectionPieceEndsOnItsLine()
    {
        // Move_2_1 follows the pointer's height along the rising line only.
        Vector3 end = PlayDrag("piece 1 Move_2_1 84 0;start", new[] { "down 84 0", "move 120 160", "up" }, out string printed);
        // The pointer height 160 is nearer 145.5 than 0, so the piece stops one step up the line,
        // at x 84 + 84 = 168.
        Assert.True(end == new Vector3(168, 145.5f, -1));
        Assert.Equal(1, Scene.Count(printed, "play MoveSE"));
    }

    [Fact]
    public void ADragIntoANeighbourStopsOnTheCellBeforeIt()
    {
        // The pointer passes the neighbour at 420 and goes on to 500, yet the piece halts on 252,
        // one cell short.
        Vector3 end = PlayDrag("piece 1 Move_3 84 0;piece 1 Move_3 420 0;start", new[] { "down 84 0", "move 420 0", "move 500 0", "up" }, out _);
        Assert.True(end == new Vector3(252, 0, -1));
        Assert.True(Scene.Pieces()[1].transform.position == new Vector3(420, 0, -1));

        end = PlayDrag("piece 1 Move_3 84 0;piece 1 Move_3 252 291;start", new[] { "down 84 0", "move 260 300", "up" }, out _);
        Assert.True(end == new Vector3(168, 145.5f, -1));
    }

    [Fact]
    public void OnLevelOneMove_4_1MovesOnlySideways()
    {
        string[] diagonal = { "down 84 0", "move 170 145.5", "up" };
        // On level 1 the diagonal drag leaves the piece on 84, yet one move sound still prints.
        Vector3 end = PlayDrag("piece 1 Move_4_1 84 0;start", diagonal, out string printed);
        Assert.True(end == new Vector3(84, 0, -1));
        Assert.Equal(1, Scene.Count(printed, "play MoveSE"));

        end = PlayDrag("piece 1 Move_4_1 84 0;start", new[] { "down 84 0", "move 250 0", "up" }, out _);
        Assert.True(end == new Vector3(252, 0, -1));

        Player player = Scene.Fresh();
        // Fresh gives PlayerPrefs a new file, so the saved level is set after it and before
        // "start", which reads it.
        PlayerPrefs.SetInt("Levelnum", 2);
        player.Play("piece 2 Move_4_1 84 0", "start");
        player.Play(diagonal);
        Assert.True(Scene.Pieces()[0].transform.position == new Vector3(168, 145.5f, -1));
    }

    [Fact]
    public void TheRightButtonSendsAMagicPieceHome()
    {
        // Only the piece set up with "magic" reacts to the right button: it ends at z 0, turned
        // 120 degrees, while the plain one keeps its cell.
        Scene.Fresh().Play("piece 1 Move_3_6 84 0 magic", "piece 1 Move_3_6 -252 0", "start", "rdown 84 0", "rup", "rdown -252 0", "wait 30", "rup");
        Transform magic = Scene.Pieces()[0].transform;
        Assert.True(magic.position == new Vector3(42, -72.25f, 0));
        Assert.True(magic.rotation == Quaternion.Euler(0, 0, 120));
        Transform plain = Scene.Pieces()[1].transform;
        Assert.True(plain.position == new Vector3(-252, 0, -1));
        Assert.True(plain.rotation == Quaternion.identity);
    }

    [Theory]
    [InlineData("Move_3")]
    [InlineData("Move_3_2")]
    [InlineData("Move_3_3")]
    [InlineData("Move_3_4")]
    [InlineData("Move_3_5")]
    [InlineData("Move_3_6")]
    [InlineData("Move_4_5")]
    [InlineData("Move_4_6")]
    [InlineData("Move_4_7")]
    public void AClickWithoutADragMovesNothing(string script)
    {
        // A 16-by-10 move from the press point does not count as a drag: the piece stays kinematic
        // on its cell and no move sound prints.
        string printed = Scene.Fresh().Play("piece 1 " + script + " 84 0", "start", "down 84 0", "move 100 10", "up");
        GameObject piece = Assert.Single(Scene.Pieces());
        Assert.True(piece.transform.position == new Vector3(84, 0, -1));
        Assert.True(piece.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0, Scene.Count(printed, "play MoveSE"));
    }
}
