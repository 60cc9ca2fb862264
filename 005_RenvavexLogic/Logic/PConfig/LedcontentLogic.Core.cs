using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// LED 内容 (p_ledcontent)
    /// </summary>
    public partial class LedcontentLogic : BaseLogic<Ledcontent>
    {
        public List<Ledcontent> GetList()
        {
            return Query(null, null, "Lid");
        }
    }
}
