/*
 * Names the three coordinate axes, numbered zero to two in X, Y, Z order.
 */
namespace Battlehub.MeshDeformer2
{
    public enum Axis
    {
        X = 0,
        Y = 1,
        Z = 2
    }
}
