/*
 * Orientation with three outcomes, clockwise, counterclockwise and collinear; CW is zero.
 */
namespace FarseerPhysics.Common.Decomposition.CDT
{
    public enum Orientation
    {
        CW,
        CCW,
        Collinear
    }
}
