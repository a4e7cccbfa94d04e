/*
 * Checks the arc helper in its 3D and 2D forms: t of 0 and 1 give the two ends, and t of 0.5 gives
 * the straight-line midpoint raised by the height.
 */
using UnityEngine;
using Xunit;

// Job 30: the point on the arc between start and end at t.
public class MathParabolaTests
{
    [Fact]
    public void Job30_ParabolaRisesByHeightMidwayAndMeetsBothEnds()
    {
        var start = new Vector3(0, 1, 0);
        var end = new Vector3(4, 3, 2);
        Assert.Equal(start, MathParabola.Parabola(start, end, 5, 0));
        // The straight-line midpoint of (0,1,0) and (4,3,2) is (2,2,1); adding the height 5 to y
        // gives (2,7,1).
        Assert.Equal(new Vector3(2, 7, 1), MathParabola.Parabola(start, end, 5, 0.5f));
        Assert.Equal(end, MathParabola.Parabola(start, end, 5, 1));

        var start2 = new Vector2(0, 1);
        var end2 = new Vector2(4, 3);
        Assert.Equal((Vector3)start2, (Vector3)MathParabola.Parabola(start2, end2, 5, 0));
        Assert.Equal(new Vector3(2, 7, 0), (Vector3)MathParabola.Parabola(start2, end2, 5, 0.5f));
        Assert.Equal((Vector3)end2, (Vector3)MathParabola.Parabola(start2, end2, 5, 1));
    }
}
