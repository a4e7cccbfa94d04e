using UnityEngine;
using System;
public class MathParabola
{
    //start, end la hai vector chua toa do x, y tuong ung. Height la chieu cao
   

/// <summary>
    /// This method returns the parabola of any coordinate system, not only mod2d
    /// </summary>
    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Arc offset is zero at t=0 and t=1 and peaks at height when t=0.5, e.g. height 2, t 0.5
        // gives -2+4=2.
        Func<float, float> f = x => -4 * height * x * x + 4 * height * x;//float f(float x)

        var mid = Vector3.Lerp(start, end, t);//get the middle of next point and prev point
        // The arc rides on the straight y interpolation, so unequal start and end heights still
        // meet exactly.
        var nextYHeight = f(t) + Mathf.Lerp(start.y, end.y, t);
        return new Vector3(mid.x, nextYHeight, mid.z);
    }

    public static Vector2 Parabola(Vector2 start, Vector2 end, float height, float t)
    {
        Func<float, float> f = x => -4 * height * x * x + 4 * height * x;//float f(float x)

        var mid = Vector2.Lerp(start, end, t);//get the middle of next point and prev point
        var nextYHeight = f(t) + Mathf.Lerp(start.y, end.y, t);
        return new Vector2(mid.x, nextYHeight);
    }
}
