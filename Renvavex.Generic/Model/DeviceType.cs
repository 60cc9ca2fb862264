using Renvavex.Generic.Enum;

namespace Renvavex.Generic.Model
{
    /// <summary>
    /// 設備類型 (DeviceInfo.DeviceType, same numbers as GenericDeviceType). Not in Renvavex.Generic.Enum: the callers
    /// that import that namespace also import the entity Renvavex.Entity.PConfig.DeviceType (p_devicetype).
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Each value is cast from GenericDeviceType, so the numbers follow it: APS 7, RTSPCamera
        /// 9, SR710TriggerDevice 16.
        /// </summary>
        APS = GenericDeviceType.APS,
        RTSPCamera = GenericDeviceType.CCTV,
        SR710TriggerDevice = GenericDeviceType.SR710
    }
}
