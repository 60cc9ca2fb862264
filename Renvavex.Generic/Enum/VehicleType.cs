/*
 * Vehicle kinds numbered 1 to 9; the five later members alias them, for example NormalMotorcycle
 * equals Scooter (7).
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum VehicleType
    {
        Car = 1,
        Truck = 2,
        Police = 3,
        Government = 4,
        Bus = 5,
        Bicycle = 6,
        Scooter = 7,
        MotorcycleYellow = 8,
        MotorcycleRed = 9,
        PoliceCar = Police,
        GovernmentCar = Government,
        LargeMotorcycle = MotorcycleYellow,
        LargeMotorcycleRed = MotorcycleRed,
        NormalMotorcycle = Scooter
    }
}
