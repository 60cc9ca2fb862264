namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 缴费机交易记录
    /// </summary>
    public class APSTransactionRecordLogic
    {
    }
}
