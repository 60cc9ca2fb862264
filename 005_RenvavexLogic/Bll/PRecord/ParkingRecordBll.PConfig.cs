namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 进出场记录业务
    /// </summary>
    public partial class ParkingRecordBll
    {
    }
}
