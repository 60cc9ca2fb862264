/*
 * Holds an exit record together with a payment amount and a client name; it is a plain data holder
 * with no behaviour.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Logic.PRecord;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 交给闭环线程的出场记录
    /// </summary>
    public class UnattendedRecord
    {
        public InOutRecord mode { get; set; }
        public double Payment { get; set; }
        public string ClientName { get; set; }
    }
}
