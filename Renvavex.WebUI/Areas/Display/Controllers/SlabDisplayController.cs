/*
 * Serves the Display area's slab screen pages and forwards a record id to a configured piece of
 * equipment over a TCP socket. SendPlateNo looks up the equipment address for the current machine
 * and returns a text flag that reports the outcome.
 */
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.Log;
using Renvavex.Utility.Network;
using Renvavex.Utility.SettingOperator;
using Renvavex.Utility.TSocket;
using SqlSugar;
using System;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Display.Controllers
{
    public class SlabDisplayController : Controller
    {
        #region 视图
        public ActionResult Index()
        {
            // The view receives the ManageAddress setting as localUrl.
            ViewBag.localUrl = SettingHelper.GetXmlFileNodeValue("ManageAddress");
            return View();
        }

        #region 拆分版面屏左右侧

        public string Options()
        {
            return null;
        }

        #endregion

        public ActionResult IndexRecord()
        {
            return View();
        }

        #region 发送车辆牌号


        [HttpGet]
        public ActionResult SendPlateNo(string recordId)
        {
            string flag = "1";
            // Finds the equipment address tied to this machine's Net.Ip under the key "7". An
            // empty result means nothing is sent, and "1" is still returned.
            string ip = SettingHelper.GetChargeEquipment(Net.Ip, "7");      
            if (ip != string.Empty)
            {                            
                try
                {
                    // The message is SelfQuery_, then the record id, an underscore and a timestamp
                    // to hundredths of a second, sent to port 8015.
                    string str = "SelfQuery_"+ recordId+"_" + DateTime.Now.ToString("yyyyMMddHHmmssff");
                    SocketObj socketObj = new SocketObj();
                    socketObj.Connection(ip, 8015);
                    socketObj.Send(str);
                    socketObj.Dispose();
                }
                catch (Exception ex)
                {
                    // Any connect or send failure is logged and reported to the caller as "2".
                    LogHelper.Write(Level.Error, "SendPlateNo", ex.Message + "_" + ex.StackTrace.ToString(), "Manage系统", "Manage系统");
                    flag = "2";
                }        
            }
            return Content(flag, "text/html");
        }

        #endregion

        #endregion
    }
}
