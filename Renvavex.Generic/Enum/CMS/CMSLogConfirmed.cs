/*
 * Tri-state confirmation flag: None -1, False 0 (the default) and True 1.
 */
namespace Renvavex.Generic.Enum.CMS
{
    public enum CMSLogConfirmed
    {
        None = -1,
        False = 0,
        True = 1
    }
}
