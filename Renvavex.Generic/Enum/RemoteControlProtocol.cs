/*
 * Remote control protocols numbered from 0, matching BarrierControlProtocol member for member in
 * name and value.
 */
namespace Renvavex.Generic.Enum
{
    public enum RemoteControlProtocol
    {
        VZDryContact = 0,
        SR710WtihKG510 = 1,
        SR810 = 2,
    }
}
