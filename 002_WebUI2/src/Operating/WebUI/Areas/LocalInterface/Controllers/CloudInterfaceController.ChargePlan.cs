using System;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// Placeholder until issue 13 brings CloudInterfaceController.cs into the build: delete this file then.
    /// </summary>
    public class CloudInterfaceController
    {
        public void GetChargeSpecialData()
        {
            throw new NotImplementedException("cloud interface: issue 13");
        }

        public string MobilePayOperate(string plateNo, string recordId, string payType, string payable, string payTime, string orderNum, string payWay)
        {
            throw new NotImplementedException("cloud interface: issue 13");
        }
    }
}
