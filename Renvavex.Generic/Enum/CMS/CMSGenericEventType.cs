/*
 * CMS event codes: LPR results from 0 to 7, then general categories from 99 to 120.
 */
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

        /// <summary>
        /// Shares 0 with LPREnterSuccess, so the two compare equal and the stored number cannot
        /// tell them apart.
        /// </summary>
        APSPaySuccess = 0,

        /// <summary>
        /// General categories restart at 99, leaving 8 to 98 without a name.
        /// </summary>
        Message = 99,
        Task = 100,
        Else = 101,
        PhotoRecapture = 102,
        BusinessEvent = 103,
        AppInfo = 104,
        FunctionCalled = 105,
        Research = 106,
        TrafficRead = 107,
        DataSynciError = 108,
        Logic = 109,
        HandlePackage = 110,
        READ_UI_API = 111,
        AppGenericEvent = 112,
        DebugLog = 113,
        APP_RECORD_MGNT = 114,
        Debug = 115,
        DebugInformation = 116,
        LOG = 117,
        CMSApplicationException = 118,
        C1UI_ShiftOver_RecoverSMR = 119,
        Nothing = 120
    }
}
