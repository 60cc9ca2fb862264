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
        Words = 14,
        Empty = 15,
        CurrentDate = 16,
        CurrentTime = 17,
        CurrentDay = 18,
        PlateNumberField = 19,
        isEnoughCharged = 20,
        EntryTime = 21,
        LCSEN_GoodBye = 22,
        TimeDuration = 23,
        MemberType = 24,
        Information1 = 25
    }
}
