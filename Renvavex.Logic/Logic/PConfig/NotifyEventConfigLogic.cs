namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 通知事件设定
    /// </summary>
    public class NotifyEventConfigLogic
    {
    }
}
