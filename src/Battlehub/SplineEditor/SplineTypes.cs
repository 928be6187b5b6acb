/*
 * Spline declarations: a callback given a control point index, handle constraint modes, and where
 * a new segment goes.
 */
namespace Battlehub.SplineEditor
{
    public delegate void ControlPointChanged(int pointIndex);

    public enum ControlPointMode
    {
        Free = 0,
        Aligned = 1,
        Mirrored = 2
    }

    public enum ExtendAction
    {
        Append = 0,
        Prepend = 1,
        Insert = 2
    }
}
