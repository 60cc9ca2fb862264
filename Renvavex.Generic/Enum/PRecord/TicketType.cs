namespace Renvavex.Generic.Enum.PRecord
{
    /// <summary>
    /// 電子票證 (values as Renvavex.Generic.Enum.PayType)
    /// </summary>
    public enum TicketType
    {
        /// <summary>
        /// These numbers must stay equal to the matching PayType members.
        /// </summary>
        EasyCard = 13,
        IcCash = 20
    }
}
