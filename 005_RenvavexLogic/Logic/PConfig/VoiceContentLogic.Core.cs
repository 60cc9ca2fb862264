using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public partial class VoiceContentLogic : BaseLogic<VoiceContent>
    {
        /// <summary>
        /// 全部语音内容
        /// </summary>
        public List<VoiceContent> GetList()
        {
            return GetListAll();
        }
    }
}
