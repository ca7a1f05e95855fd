using UnityEngine;
using Xunit;

public class DragTests
{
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
        string printed = Scene.Fresh().Play("piece 1 " + script + " 84 0", "start", "down 84 0", "move 100 10", "up");
        GameObject piece = Assert.Single(Scene.Pieces());
        Assert.True(piece.transform.position == new Vector3(84, 0, -1));
        Assert.True(piece.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0, Scene.Count(printed, "play MoveSE"));
    }
}
