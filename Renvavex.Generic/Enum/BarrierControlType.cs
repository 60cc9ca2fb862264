/*
 * Who controls a barrier, numbered 1 to 4; 0 has no named member.
 */
namespace Renvavex.Generic.Enum
{
    public enum BarrierControlType
    {
        System = 1,
        Manual = 2,
        App = 3,
        UP = 4
    }
}
