/*
 * Side selectors and tangent mode codes; every mode value fits two bits.
 */
namespace CurveExtended
{
    public enum TangentDirection
    {
        Left = 0,
        Right = 1
    }

    public enum TangentMode
    {
        Editable = 0,
        Smooth = 1,
        Linear = 2,
        Stepped = 3
    }
}
