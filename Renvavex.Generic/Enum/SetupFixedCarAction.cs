/*
 * Fixed-car setup actions: add 1, update 2, delete 3; Edit is an alias of Update.
 */
namespace Renvavex.Generic.Enum
{
    public enum SetupFixedCarAction
    {
        Add = 1,
        Update = 2,
        Delete = 3,
        Edit = Update
    }
}
