/*
 * Points top-up actions numbered 1 to 3; 0 has no name.
 */
namespace Renvavex.Generic.Enum
{
    public enum DiscountPointsTopUpAction
    {
        TopUp = 1,
        SetValue = 2,
        EditPointsAndDurations = 3
    }
}
