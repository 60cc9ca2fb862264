namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 车道 (p_channel): State 1 启用, 2 停用
    /// </summary>
    public partial class ChannelLogic
    {
        public void DisableChannelByID(int id)
        {
            Execute("UPDATE p_channel SET State = 2 WHERE Id = @id", new { id });
        }

        public void EnableChannelByID(int id)
        {
            Execute("UPDATE p_channel SET State = 1 WHERE Id = @id", new { id });
        }
    }
}
