/*
 * Device categories with fixed numbers from 2 to 22; 0, 1, 12, 13 and 18 have no member, so
 * casting those gives an unnamed value.
 */
namespace Renvavex.Generic.Enum
{
    public enum GenericDeviceType
    {
        LPR = 2,
        ParkingSpaceCounter = 3,
        Computer = 4,
        Barrier = 5,
        EntryExitKiosk = 6,
        APS = 7,
        ThermalPrinter = 8,
        CCTV = 9,
        Scanner = 10,
        Intercom = 11,
        SR810 = 14,
        Flap = 15,
        SR710 = 16,
        AccessControlReader = 17,
        ETag = 19,
        Intelligence = 20,
        PASSWORD_MACHINE = 21,
        PAYMENT = 22

    }

}
