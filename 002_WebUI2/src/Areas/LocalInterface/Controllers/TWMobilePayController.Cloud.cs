using System;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// Placeholder until issue 15 brings TWMobilePayController.cs into the build (CloudInterfaceController.InductivePay calls it): delete this file then.
    /// </summary>
    public class TWMobilePayController
    {
        public string InductivePay(string recordId, string plateNo, string payMoney, int InvoiceInfo)
        {
            throw new NotImplementedException("TW mobile pay: issue 15");
        }
    }
}
