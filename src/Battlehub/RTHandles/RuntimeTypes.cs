/*
 * Shared runtime-handle declarations: a drawable interface, the axis or plane a handle acts on,
 * local or global pivot rotation, a parameterless selection-change callback, and the active tool.
 */
namespace Battlehub.RTHandles
{
    public interface IGL
    {
        void Draw();
    }

    public enum RuntimeHandleAxis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 3,
        XY = 4,
        XZ = 5,
        YZ = 6,
        Screen = 7,
        Free = 8
    }

    public enum RuntimePivotRotation
    {
        Local = 0,
        Global = 1
    }

    public delegate void RuntimeSelectionChanged();

    public enum RuntimeTool
    {
        None = 0,
        Move = 1,
        Rotation = 2,
        Scale = 3,
        View = 4
    }
}
