using Renvavex.Entity.PConfig;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备心跳 (p_heartbeat)
    /// </summary>
    public partial class HeartBeatLogic : BaseLogic<HeartBeat>
    {
    }
}
