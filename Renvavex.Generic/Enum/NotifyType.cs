/*
 * Two notification channels, numbered 1 and 2.
 */
namespace Renvavex.Generic.Enum
{
    public enum NotifyType
    {
        Line = 1,
        Email = 2
    }
}
