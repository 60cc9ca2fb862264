namespace Renvavex.Generic.Enum.CMS
{
    public enum CMSGenericEventType
    {
        LPREnterSuccess = 0,
        LPRExitSuccess = 1,
        LPRExitNotValid = 2,
        LPREnterNotValid = 3,
        LPRExitPayRecordNotFound = 4,
        LPREnterRecordNotFound = 5,
        LPREnterShortTermCar = 6,
        LPREnterLongTermCar = 7,

        APSPaySuccess = 0,

        Message = 99
    }
}
