/*
 * Serves the channel pages and their JSON endpoints: paged channel lists, add/edit/delete,
 * dropdown lists, water-level and coin-box data, and manual barrier commands. A channel save packs
 * the railing machine, ticket machine and card reader ids into one JSON string in DeviceId, and
 * GetForm unpacks that string back into the three properties. GIndex reads the railing machine id
 * through SettingHelper and adds live barrier state taken from that device's ParameterInfo JSON.
 * Barrier commands go to a floor-lock operation by device serial number, or to BarrierExecutor
 * keyed by the numeric channel id when the channel has no railing device set. The logic objects
 * are built once in the constructor and shared by every action of the instance.
 */
using Renvavex.Bll.Device;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Model;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.Bll.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.WebUI.Areas.LocalInterface.Models.FloorLock;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Renvavex.CMS;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    [LoginChecked(true)]
    public class ChannelController : BaseController
    {
        private ChannelLogic channelLogic;
        /// <summary>
        /// Used by GIndex, which loads every device once and matches channels against it in memory.
        /// </summary>
        private DeviceInfoLogic deviceInfoLogic;
        /// <summary>
        /// Read by both Waterlevel and GetAPSCoinStatus; they take the same record list and shape
        /// it differently.
        /// </summary>
        private WaterLevelRecordLogic waterLevel;
        private ParkingAreaLogic PAreaLogic;
        private ParkingRecordBll rl = new ParkingRecordBll();
        /// <summary>
        /// Sends the manual open/close commands for BarrierControl and for the RailingOpenClose
        /// fallback path.
        /// </summary>
        private BarrierExecutor _barrierExecutor;

        public ChannelController()
        {
            channelLogic = new ChannelLogic();
            deviceInfoLogic = new DeviceInfoLogic();
            waterLevel = new WaterLevelRecordLogic();
            PAreaLogic = new ParkingAreaLogic();          
            _barrierExecutor = new BarrierExecutor();
        }

        /// <summary>
        /// 频道管理首页
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// EVSE 页面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult EVSE()
        {
            return View();
        }

        /// <summary>
        /// 频道表单页面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        /// <summary>
        /// 行车通行管控
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Railing()
        {
            return View();
        }
        /// <summary>
        /// 資訊看板
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Waterlevel()
        {
            return View();
        }
        /// <summary>
        /// 異常通知服務站點狀態
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult SiteStatus()
        {
            return View();
        }

        /// <summary>
        /// 频道分页列表
        /// </summary>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="keyWord">搜索</param>
        /// <returns></returns>
        // POST: PConfig/Channel/Index
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string keyWord)
        {
            int recordCount = 0;
            // recordCount is filled through ref with the total number of matches, so count can be
            // larger than the page in list.
            List<Channel> list = channelLogic.GetList(pageIndex, pageSize, keyWord, ref recordCount);
            LayPadding<Channel> layPadding = new LayPadding<Channel>
            {
                result = true,
                msg = "success",
                list = list,
                count = recordCount
            };
            // Returns the LayPadding shape (result, msg, list, count), unlike GIndex, which
            // returns ExcelPadding with data instead of list.
            return Content(layPadding.ToJson());
        }

        /// <summary>
        /// 频道分页列表
        /// </summary>
        /// <param name="page">页索引</param>
        /// <param name="limit">页大小</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GIndex(int page, int limit)
        {
            int recordCount = 0;
            // Passes an empty keyword; unlike Index, this list takes no search text from the
            // request.
            List<Channel> list = channelLogic.GetList(page, limit, "", ref recordCount);

            if (list != null)
            {
                // Loads the full device list once before the loop, so each channel is matched in
                // memory rather than by a lookup per channel.
                var deviceList = deviceInfoLogic.GetList();

                foreach (var channel in list)
                {
                    // Reset to 0 first, so a channel with no railing device or no device
                    // parameters reports 0.
                    channel.State = 0;

                    var deviceId = SettingHelper.GetDeviceId(channel.Id, "RailingMachine");

                    // Both an empty id and "0" mean no railing machine; "0" is what Form stores
                    // when none is chosen.
                    if (deviceId != string.Empty && deviceId != "0")
                    {
                        // 電動道閘(升降桿)

                        var device = deviceList.Where(t => t.IId == deviceId).FirstOrDefault();

                        // A device with null or empty ParameterInfo is skipped, leaving State at 0
                        // and Other untouched.
                        if (device != null && device.ParameterInfo != null && device.ParameterInfo != string.Empty)
                        {
                            var content = JsonModel.Deserialize<LockStateContent>(device.ParameterInfo);

                            // State becomes 1 only for CAR_DETECTED "YES"; any other value, or
                            // JSON that deserializes to null, gives 2. For example,
                            // {"CAR_DETECTED":"NO","STATUS":"UP"} gives State 2 and Other 已上升.
                            if (content != null && content.CAR_DETECTED == "YES")
                            {
                                // 有車
                                channel.State = 1;
                            }
                            else
                            {
                                // 無車
                                channel.State = 2;
                            }

                            // Other is set only for the five listed STATUS values; any other
                            // status leaves whatever Other already held.
                            if (content != null && content.STATUS == "UP")
                            {
                                channel.Other = "已上升";
                            }
                            else if (content != null && content.STATUS == "DOWN")
                            {
                                channel.Other = "已下降";
                            }
                            else if (content != null && content.STATUS == "UP_IN")
                            {
                                channel.Other = "已上升-計費";
                            }
                            else if (content != null && content.STATUS == "DOWN_OUT")
                            {
                                channel.Other = "已下降-已繳費";
                            }
                            else if (content != null && content.STATUS == "LEAVE")
                            {
                                channel.Other = "已離場";
                            }

                            LogHelper.WriteLog($"deviceId = {deviceId}, State = {channel.State.ToString()}, {channel.Other}");
                        }
                    }
                }
            }

            // count is the total from GetList, not the size of this page.
            var layPadding = new ExcelPadding<Channel>
            {
                msg = "success",
                data = list,
                count = recordCount
            };
            return Content(layPadding.ToJson());
        }

        /// <summary>
        /// 频道添加/修改
        /// </summary>
        /// <param name="model">实体对象</param>
        /// <returns></returns>
        // POST: PConfig/Channel/Form
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(Channel model)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // A null selection is stored as "0", the same value the lookups in GIndex and
            // RailingOpenClose treat as no device.
            dict.Add("RailingMachine", model.RailingMachine == null ? "0" : model.RailingMachine);
            dict.Add("TicketMachine", model.TicketMachine == null ? "0" : model.TicketMachine);
            dict.Add("CardReader", model.CardReader == null ? "0" : model.CardReader);

            // With only a railing machine "5" chosen, DeviceId becomes
            // {"RailingMachine":"5","TicketMachine":"0","CardReader":"0"}.
            model.DeviceId = JsonModel.JavaScriptSerializerToJson(dict);

            // Only an empty string gets the default hours; a null OpenHours is saved as it is.
            if (model.OpenHours == string.Empty)
            {
                model.OpenHours = "00:00:00 - 00:00:00";
            }

            // An empty Id marks a new channel; otherwise the existing row is updated.
            if (model.Id.IsNullOrEmpty())
            {
                int i = channelLogic.Insert(model);

                // A returned row count of zero or less is reported as failure.
                if (i <= 0)
                {
                    return Error("對不起，操作失敗。");
                }

                return Success("恭喜您，操作成功。");


            }
            else
            {
                int i = channelLogic.Update(model);

                if (i <= 0)
                {

                    return Error("對不起，操作失敗。");
                }

                return Success("恭喜您，操作成功。");
            }



        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            Channel entity = channelLogic.Get(primaryKey);

            // Rows without DeviceId JSON return the three device fields exactly as loaded.
            if (entity.DeviceId != null && entity.DeviceId != string.Empty)
            {
                // The stored dictionary keys match the Channel property names, so deserializing
                // into Channel recovers the three ids; its other properties are not used.
                Channel deviceModel = JsonModel.Deserialize<Channel>(entity.DeviceId);

                entity.RailingMachine = deviceModel.RailingMachine;
                entity.TicketMachine = deviceModel.TicketMachine;
                entity.CardReader = deviceModel.CardReader;
            }

            return Content(entity.ToJson());
        }
        /// <summary>
        /// 频道删除
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns>一个是否执行成功的bool值</returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // Failure is a deleted-row count of zero or less.
            if (channelLogic.Delete(primaryKey) <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            return Success("恭喜您，操作成功。");
        }

        /// <summary>
        /// 取得入口通道清單
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetActiveEntranceLaneInfo()
        {
            // Each entrance channel becomes one node, with the channel id as value and the channel
            // name as label.
            List<Channel> list = channelLogic.GetEntranceList();
            List<TreeSelect> TreeSelectList = new List<TreeSelect>();
            TreeSelect select = new TreeSelect();
            foreach (var item in list)
            {
                select = new TreeSelect();
                select.id = item.Id;
                select.text = item.ChannelName;
                TreeSelectList.Add(select);
            }
            return Content(TreeSelectList.ToJson());
        }

        /// <summary>
        /// 获取入口频道下拉列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetListTreeSelect()
        {
            var entity = channelLogic.GetList();
            List<TreeSelect> TreeSelectList = new List<TreeSelect>();

            foreach (var item in entity)
            {
                // Only channels whose InOutType is 1 or 3 are offered in this list; every other
                // value is left out.
                if (item.InOutType == 1 || item.InOutType == 3)
                {
                    TreeSelect node = new TreeSelect();
                    node.id = item.Id;
                    node.text = item.ChannelName;
                    TreeSelectList.Add(node);
                }
                
            }

            return Content(TreeSelectList.ToJson());
        }

        private static byte[] StringToByteArray(string hex)
        {
            // Spaces are removed first, then each pair of characters is parsed as one base-16
            // byte; "0A 1F" gives {0x0A, 0x1F}, and an odd last character is dropped because
            // length is rounded down.
            hex = hex.Replace(" ", "");
            int length = hex.Length / 2;
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        [HttpPost]
        public ActionResult GetListTree()
        {
            List<Channel> entity = channelLogic.GetList();
            List<TreeSelect> TreeSelectList = new List<TreeSelect>();

            TreeSelect node2 = new TreeSelect();

            // The leading "0" entry is the 請選擇 prompt; "0" is also the value saved when no device
            // is chosen.
            node2.id = "0";
            node2.text = "請選擇";
            TreeSelectList.Add(node2);

            foreach (Channel item in entity)
            {
                TreeSelect node = new TreeSelect();

                node.id = item.Id.ToString();
                node.text = item.ChannelName;
                TreeSelectList.Add(node);
            }
            return Content(TreeSelectList.ToJson());
        }

        /// <summary>
        /// 控制柵欄機開關
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult BarrierControl([System.Web.Http.FromBody] BarrierControlRequest request)
        {
            // An empty Operator logs the signed-in account instead; any other value is logged as
            // sent.
            if (request.Operator == "")
            {
                LogHelper.WriteLog(OperatorProvider.Instance.Current.Account + " => 進行柵欄機的控制操作");
            }
            else
            {
                LogHelper.WriteLog(request.Operator + " => 進行柵欄機的控制操作");
            }

            // Only the returned bool decides the reply; the exception text placed in exMsg is not
            // sent back.
            if (_barrierExecutor.Control(request.LaneID, request.Action, BarrierControlType.Manual, out string exMsg))
            {
                return Success("命令已發送！");
            }

            return Error("命令發送失敗！");
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult RailingOpenClose(string id, string type)
        {
            LogHelper.WriteLog(OperatorProvider.Instance.Current.Account + " => 進行柵欄機的控制操作");

            try
            {
                // Looks up the railing machine id configured for the channel; an empty id or "0"
                // falls through to the BarrierExecutor path.
                var deviceId = SettingHelper.GetDeviceId(id, "RailingMachine");

                LogHelper.WriteLog("id = " + id + ", deviceID = " + deviceId);

                if (deviceId != string.Empty && deviceId != "0")
                {
                    string serialNumber = SettingHelper.GetDeviceSerialNO_Name(deviceId).Item1;

                    LogHelper.WriteLog("serialNumber = " + serialNumber);

                    // Both empty and "0" serial numbers count as a configuration error.
                    if (serialNumber != string.Empty && serialNumber != "0")
                    {
                        Areas.LocalInterface.Controllers.FloorLockController floorLockController = new Areas.LocalInterface.Controllers.FloorLockController();

                        var msg = "命令已發送！";

                        // Sends the part after the first hyphen of the serial number, so "ABC-12"
                        // sends "12". type "1" means UP and any other value means DOWN, and msg is
                        // passed by ref, so the reply carries whatever text the call leaves in it.
                        floorLockController.LockUpDownOperate(serialNumber.Split('-')[1], type == "1" ? "UP" : "DOWN", ref msg);

                        return Success(msg);
                    }

                    return Error("參數配置錯誤，發送失敗");
                }

                var SR710IP = SettingHelper.GetXmlFileNodeValue("ServerIP");

                var command = "RailingMachine_" + id + "_0.0.0.0_" + type + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfffff");

                LogHelper.WriteLog("往對應的 SR710 發送命令 --- 1");

                string StrDestinationIP = SettingHelper.GetCameraIPByChannelID(id);

                LogHelper.WriteLog("往 " + StrDestinationIP + " 對應的 SR710 發送命令 --- 2");

                LogHelper.WriteLog($"往 {StrDestinationIP} 對應的 SR710 發送命令 type = {type}");

                bool sent;
                string exMsg;

                // type "1" sends action 1; every other type sends action 0. int.Parse throws on a
                // non-numeric id, which the catch below turns into a failure reply.
                if (type == "1")
                {
                    sent = _barrierExecutor.Control(int.Parse(id), 1, BarrierControlType.Manual, out exMsg);
                }
                else
                {
                    sent = _barrierExecutor.Control(int.Parse(id), 0, BarrierControlType.Manual, out exMsg);
                }

                if (sent)
                {
                    return Success("命令已發送！");
                }

                return Error("命令發送失敗");
            }
            catch (Exception ex)
            {
                // Any exception, including a bad id or a serial number without a hyphen, gets the
                // same failure message as a command that was not sent.
                LogHelper.WriteLog("往 8830 發送失敗 => " + ex.ToString());

                return Error("命令發送失敗");
            }
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Waterlevel(int page, int limit)
        {
            // page and limit are only written to the debug log; the whole record list is returned
            // with count equal to its size.
            CMSLogger.CreateCMSDebugLog($"/Channel/Waterlevel page = {page}, limit = {limit}");

            List<WaterLevelRecord> list = waterLevel.GetWaterLevelList();
            var layPadding = new ExcelPadding<WaterLevelRecord>
            {
                msg = "success",
                data = list,
                count = list.Count
            };
            return Content(layPadding.ToJson());
        }

        /// <summary>
        /// 異常通知服務站點狀態
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object GetAPSCoinStatus()
        {
            // Reads the same records as Waterlevel and folds them into one status row per device.
            var r = waterLevel.GetWaterLevelList();

            Dictionary<int, APSCoinStatus> statusDict = new Dictionary<int, APSCoinStatus>();
            List<APSCoinStatus> statusList = new List<APSCoinStatus>();

            foreach (var item in r)
            {
                // DeviceId must parse as an int; it becomes the grouping key and the APSID.
                int apsid = int.Parse(item.DeviceId);
                if (!statusDict.ContainsKey(apsid))
                {
                    statusDict[apsid] = new APSCoinStatus();
                }

                statusDict[apsid].APSName = item.DeviceName;
                statusDict[apsid].APSID = apsid;

                // Records without CashType still create or rename the device entry but set no
                // counts.
                if (item.CashType.HasValue)
                {
                    // Only the 100, 50, 10 and 5 denominations are kept, and a later record of the
                    // same denomination overwrites an earlier one. For example, rows ("3",50,12)
                    // and ("3",10,40) give one entry, APSID 3, with Coin50 12 and Coin10 40.
                    switch(item.CashType.Value)
                    {
                        case 100: statusDict[apsid].Bill100 = item.Num.Value; break;
                        case 50: statusDict[apsid].Coin50 = item.Num.Value; break;
                        case 10: statusDict[apsid].Coin10 = item.Num.Value; break;
                        case 5: statusDict[apsid].Coin5 = item.Num.Value; break;
                    }
                }

            }

            // Copies the grouped entries into a list so they can be returned with a count.
            foreach (var kv in statusDict)
            {
                statusList.Add(kv.Value);
            }

            var layPadding = new ExcelPadding<APSCoinStatus>
            {
                msg = "success",
                data = statusList,
                count = statusList.Count
            };
            return Content(layPadding.ToJson());
        }

        public object GetLaneConfig()
        {
            return ApiResponseHelper.ToJson(new
            {
                Error = "error",
                Message = "",
                Data = "未知錯誤",
            });
        }
    }
}
