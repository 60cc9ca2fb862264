/*
 * Camera models: Default 0, VZ_RX4 1, Neuralli 10 and Other 99, plus one alias.
 */
namespace Renvavex.Generic.Enum
{
    public enum LPRCameraModel
    {
        VZ_RX4 = 1,
        Neuralli = 10,
        Other = 99,
        Default = 0,
        Neurelli = Neuralli
    }
}
