/*
 * Bundles one OutRecordInfo with a list of PayRecordInfo rows; DataList stays null until assigned.
 */
using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class OutPayRecordInfo
    {
        public OutRecordInfo OutRecord { get; set; }

        public List<PayRecordInfo> DataList { get; set; }

    }
}
