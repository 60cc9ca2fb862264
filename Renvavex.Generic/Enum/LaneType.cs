/*
 * Lane kinds Entrance 1, Exit 2 and Undefined 99; the remaining six members are aliases of these.
 */
namespace Renvavex.Generic.Enum
{
    public enum LaneType
    {
        Entrance = 1,
        Exit = 2,
        Undefined = 99,
        INBOUND = Entrance,
        In = Entrance,
        OUTBOUND = Exit,
        Out = Exit,
        NOCHECK = Undefined,
        Other = Undefined
    }
}
