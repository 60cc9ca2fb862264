/*
 * Plain holder of three settable strings with no logic; each stays null until a caller sets it.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 业务类型表
    /// </summary>
    public class BusinessTypeInfo
    {
      
        public string BId { get; set; }
      
        public string BusinessName { get; set; }
      
        public string Describe { get; set; }
    }
}
