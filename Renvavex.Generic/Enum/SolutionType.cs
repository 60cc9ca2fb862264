/*
 * Solution categories numbered 0 to 20 with no gaps; Unclassified is 0 and so is the value an
 * unset field holds.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum SolutionType
    {
        Unclassified = 0,
        Parking = 1,
        EVSE = 2,
        SmartParkCMS = 3,
        ALLInOne = 4,
        ParkingGuidance = 5,
        Renvavex = 6,
        SCS_Plugin = 7,
        APS = 8,
        Renvavex_Web = 9,
        CMSBasic = 10,
        Web = 11,
        Recordsvr = 12,
        APC = 13,
        CMS = 14,
        InduLock = 15,
        CarCharger = 16,
        WEB_API = 17,
        RenvavexService = 18,
        CommonSolution = 19,
        Weixin = 20
    }
}
