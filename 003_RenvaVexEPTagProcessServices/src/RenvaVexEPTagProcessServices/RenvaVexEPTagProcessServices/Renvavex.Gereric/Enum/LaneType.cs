namespace Renvavex.Generic.Enum
{
    public enum LaneType
    {
        Entrance = 1,
        Exit = 2,
        Undefined = 99
    }
}
