/*
 * Alarm switch state: Off is 0, which is the default, and On is 1.
 */
namespace Renvavex.Generic.Enum
{
    public enum ApsAlarmType
    {
        Off = 0,
        On = 1,
    }

}
