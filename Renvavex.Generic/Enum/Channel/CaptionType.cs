/*
 * Caption field kinds numbered 1 to 13; every member from Words on is an alias of one of those.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum CaptionType
    {
        FixedContent = 1,
        RemainParkingSlot = 2,
        Date = 3,
        Time = 4,
        Weekday = 5,
        PlateNumber = 6,
        EffectiveFixedCar = 7,
        EnterAt = 8,
        RequestAmount = 9,
        ParkingDuration = 10,
        VehicleType = 11,
        QRCode = 12,
        UnPaidAmount = 13,
        /// <summary>
        /// Aliases reuse earlier values, for example EntryTime equals EnterAt (8) and Information1
        /// equals QRCode (12), so a switch cannot list both names as cases.
        /// </summary>
        Words = FixedContent,
        Empty = RemainParkingSlot,
        CurrentDate = Date,
        CurrentTime = Time,
        CurrentDay = Weekday,
        PlateNumberField = PlateNumber,
        isEnoughCharged = EffectiveFixedCar,
        EntryTime = EnterAt,
        LCSEN_GoodBye = RequestAmount,
        TimeDuration = ParkingDuration,
        MemberType = VehicleType,
        Information1 = QRCode
    }
}
