namespace Renvavex.Generic.Enum
{
    public enum BarrierControlType
    {
        System = 1,
        Manual = 2,
    }
}
