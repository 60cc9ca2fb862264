using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 车牌识别记录 (r_licencerecoginelog)
    /// </summary>
    public partial class LicencerecogineRecordLogic : BaseLogic<LicencerecogineRecord>
    {
        /// <summary>
        /// 时间段内的识别记录 (type 1 入口, 2 出口)
        /// </summary>
        public List<LicencerecogineRecord> LicencerecogineRecordList(DateTime begin, DateTime end, int type)
        {
            return Query("RecognizeTime >= @begin AND RecognizeTime <= @end AND InOutType = @type", new { begin, end, type }, "RecognizeTime");
        }
    }
}
