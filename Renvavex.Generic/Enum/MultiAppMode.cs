/*
 * Multi-app handling modes numbered 1 to 3; 0 has no name.
 */
namespace Renvavex.Generic.Enum
{
    public enum MultiAppMode
    {
        UnLimited = 1,
        FollowAppOrder = 2,
        MemoryPreviousAppOrder = 3,
    }
}
