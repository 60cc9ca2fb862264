using System;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// Placeholder until issue 15 brings CMJMobilePayController.cs into the build (CloudInterfaceController.InductivePay calls it): delete this file then.
    /// </summary>
    public class CMJMobilePayController
    {
        public string PayRequestOperate(string recordId, string amount)
        {
            throw new NotImplementedException("CMJ mobile pay: issue 15");
        }
    }
}
