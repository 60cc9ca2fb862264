/*
 * Caption states chosen per lane situation: states 1 to 11, then rejections and notices from 51 to
 * 65, then aliases.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum CaptionStatus
    {
        EntranceStandby = 1,
        FixedCarEnter = 2,
        TempCarEnter = 3,
        ExitStandby = 4,
        FixedCarLeave = 5,
        TempCarLeave = 6,
        RemainUnPaidAmount = 7,
        TempCarPaidBufferExpired = 8,
        EmptySlot = 9,
        FixedCarContractExpired = 10,
        InvalidCar = 11,
        /// <summary>
        /// Numbering jumps from 11 to 51, so 12 to 50 have no name.
        /// </summary>
        EmptyFixedCarSlot = 51,
        EmptyTempCarSlot = 52,
        ProhibitTempCar = 53,
        ProhibitFixedCar = 54,
        BlacklistCar = 55,
        NotTriggerSensor = 56,
        RemainUnPaidChargingFee = 57,
        RemainUnPaidParkingFee = 58,
        LaneNotAuthorized = 59,
        Default = 60,
        PaidOnceButRemainUnPaidAmount = 61,
        NeverPaidRemainUnPaidAmount = 62,
        LCS_Welcome = 63,
        TCS_FiscalEntryThank = 64,
        TCS_FiscalExitThank = 65,
        /// <summary>
        /// Aliases of earlier states; each compares equal to its target, for example LCS_Standby
        /// equals EmptySlot (9).
        /// </summary>
        LCS_OpenDoor = TempCarEnter,
        LCS_OpenDoor_Membership = FixedCarEnter,
        LCS_Standby = EmptySlot,
        LCS_EntryStandby = EntranceStandby,
        LCS_ExitStandby = ExitStandby
    }
}
