/*
 * Serves the parking charge client over ASP.NET Web API. Each action calls a business-layer logic
 * object, copies entities into small transfer models, and wraps the outcome in an ApiResultModel
 * that ApiResponseHelper.ToJson returns. The status codes are 200 for success with data, 201 for
 * an unknown user or a wrong password, 202 for an empty list, 203 when a write changes no row, and
 * 500 after an exception is logged in an action's catch block. Most lists are serialized to a JSON
 * string with JsonModel.Serialize and sent as the payload string, while GetParkingArea places the
 * list object itself in the result. ShiftDutyOperate starts a shift with DState 1, and
 * BoolShiftDutyRecord returns the id of a matching record. SuccessionDutyOperate updates the
 * record with that id to DState 2, or inserts a complete record when no id is given.
 */
using Renvavex.Bll.PRecord;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Entity.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.Sys;
using Renvavex.Utility.Extension;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.Network;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Security;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.WebUI.WebUtil;
using System;
using System.Collections.Generic;
using System.Web.Http;
using User = Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet.User;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// 收费客户端接口
    /// </summary>
    public class ChargeClinetController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request, so this logic object lives only as
        /// long as one request. GetSpaceNum, GetParkingArea and ParkingSpaceRectify use it.
        /// </summary>
        ParkingAreaLogic PAreaLogic = new ParkingAreaLogic();

        /// <summary>
        /// 验证用户登录信息
        /// </summary>
        /// <param name="userName">登录用户名</param>
        /// <param name="password">登录用户密码</param>
        /// <returns></returns>
        [HttpGet]
        public dynamic Login(string userName, string password)
        {
            try
            {
                // The stored hash is built in three steps. The plain password is MD5-hashed here,
                // then DES-encrypted with the account's own SecretKey, then MD5-hashed again in
                // the comparison below. ResetPassword builds its hashes the same way, so the two
                // methods must stay in step.
                password = password.MD5Encrypt();

                SysUserLogOnLogic userLogOnLogic = new SysUserLogOnLogic();
                // The user is looked up by name first. An unknown name returns 201, the same code
                // as a wrong password, so the client cannot tell the two cases apart.
                var userModel = new SysUserLogic().GetByUserName(userName);

                if (userModel != null)
                {
                    // The logon data, meaning the stored hash and SecretKey, is read by the user's
                    // Id. If GetByAccount yields null, the property access below throws and the
                    // catch returns 500.
                    var userLogOnModel = userLogOnLogic.GetByAccount(userModel.Id);
                    if (userLogOnModel.Password != (password.DESEncrypt(userLogOnModel.SecretKey).MD5Encrypt()))
                    {
                        return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(201, "faile"));
                    }
                    else
                    {
                        // Only Id, Account and RealName go back to the client. No field of the
                        // logon record is included.
                        var info = new User
                        {
                            Id = userModel.Id,
                            Account = userModel.Account,
                            RealName = userModel.RealName
                        };

                        // Success uses the three-argument result model, with the User object as
                        // its data.
                        return ApiResponseHelper.ToJson(new ApiResultModel<int, string, User>(200, "success", info));
                    }
                }    
                else
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(201, "faile"));
            }
            catch (Exception ex)
            {
                // The error is logged at ERROR level under a tag naming the action, with the
                // exception message and stack trace joined by an underscore. The other actions log
                // their failures in the same way.
                LogHelper.Write(Level.ERROR, "Login_验证用户登录", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 重置登录密码
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">原密码</param>
        /// <param name="newPassword">新密码</param>
        /// <returns></returns>
        [HttpGet]
        public dynamic ResetPassword(string userName, string password, string newPassword)
        {
            try
            {
                // The old and new passwords are both MD5-hashed first. Each then goes through the
                // same DES-with-SecretKey step and second MD5 as in Login.
                password = password.MD5Encrypt();
                newPassword = newPassword.MD5Encrypt();

                SysUserLogOnLogic userLogOnLogic = new SysUserLogOnLogic();
                var userModel = new SysUserLogic().GetByUserName(userName);

                if (userModel != null)
                {
                    var userLogOnModel = userLogOnLogic.GetByAccount(userModel.Id);
                    // The old password must match before anything is written. A mismatch returns
                    // 201 and leaves the stored hash unchanged.
                    if (userLogOnModel.Password != (password.DESEncrypt(userLogOnModel.SecretKey).MD5Encrypt()))
                    {
                        return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(201, "faile"));
                    }
                    else
                    {
                        // The new hash reuses the account's existing SecretKey, which is the key
                        // Login applies when it checks the new password.
                        userLogOnModel.Password = newPassword.DESEncrypt(userLogOnModel.SecretKey).MD5Encrypt();
                        // ModifyPwd returns a count. Zero means nothing was saved, and the client
                        // gets 203 instead of 200.
                        if (userLogOnLogic.ModifyPwd(userLogOnModel) > 0)
                        {
                            return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(200, "success"));
                        }
                        else
                        {
                            return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(203, "faile"));
                        }
                    }
                }
                else
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(201, "faile"));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "Login_验证用户登录", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取计费配置文件
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetAllocation()
        {
            try
            {
                // The billing configuration is held as one XML string in XmlStr and is sent
                // unchanged. WriteSystemConfig passes this same string to UtilCommon.WriteConfig.
                var model = new AllocationLogic().Get();

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", model.XmlStr));
            }
            catch (Exception ex)
            {                
                LogHelper.Write(Level.ERROR, "GetAllocation_系统配置文件", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取设备信息文件
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetChannelDeviceinfo()
        {
            try
            {
                // Channel device data comes back as an XML document, which
                // XmlHelper.ConvertXmlToString turns into the string payload.
                var doc = new SystemConfig().GetChannelDeviceInfo();

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", XmlHelper.ConvertXmlToString(doc)));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $" GetChannelDeviceinfo_设备信息文件", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取出入口通道信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetChannelInfo()
        {
            try
            {
                var list = new ChannelLogic().GetList();
                // An empty channel list returns 202 with no data, not 200 with an empty array.
                if (list.Count > 0)
                {
                    var parlist = new List<ChannelInfo>();
                    foreach (var item in list)
                    {
                        var par = new ChannelInfo();
                        par.Id = item.Id;
                        par.ChannelName = item.ChannelName;
                        par.InOutType = item.InOutType;
                        // Camera, Computer, Control and Area are sent as strings produced by
                        // ToString.
                        par.Camera = item.Camera.ToString();
                        par.Computer = item.Computer.ToString();
                        par.Control = item.Control.ToString();
                        par.Area = item.Area.ToString();
                        // The client's AuxiliaryCamera field is filled from the entity's
                        // BallotBoxes value.
                        par.AuxiliaryCamera = item.BallotBoxes.ToString();

                        parlist.Add(par);
                    }

                    // The list is serialized to a JSON string first, so the client receives the
                    // channel list as a string value inside the result.
                    var jsonNode = JsonModel.Serialize<List<ChannelInfo>>(parlist);

                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", jsonNode));
                }
                else
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(202, "faile"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $" GetChannelInfo_出入通道信息", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <param name="DeviceType"> 1.车牌识别；2.指纹识别；3.ID卡识别；4.储值识别；5.ID卡发卡器;6.闸机;7.高空相机</param>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetDeviceInfo(string DeviceType)
        {
            try
            {
                // DeviceType arrives as a string and is parsed with int.Parse. A missing or
                // non-numeric value throws and ends in the 500 response. The type codes are listed
                // in the parameter comment above.
                var list = new DeviceInfoLogic().GetList(int.Parse(DeviceType));
                var jsonList = new List<DeviceEquipment>();
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        var par = new DeviceEquipment();
                        // Each device entity is copied field by field into a DeviceEquipment
                        // model, including its connection details such as IP, Port, UserName and
                        // PassWord.
                        par.IId = item.IId;
                        par.DeviceType = item.DeviceType;
                        par.EquipmentType = item.EquipmentType;
                        par.InOutType = item.InOutType;
                        par.IP = item.IP;
                        par.LedNum = item.LedNum;
                        par.Name = item.Name;
                        par.PassWord = item.PassWord;
                        par.Port = item.Port;
                        par.SerialNumber = item.SerialNumber;
                        par.UserName = item.UserName;

                        jsonList.Add(par);
                    }

                    var jsonNode = JsonModel.Serialize<List<DeviceEquipment>>(jsonList);
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", jsonNode));
                }
                else
                {
                    // No device of the requested type returns 202.
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(202, "faile"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $" GetDeviceInfo_设备信息", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取优免类型
        /// </summary>
        /// <param name="Type">类型 2.车辆类型 3优免类型</param>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetOptimalFree(string Type)
        {
            try
            {
                // Type chooses which list is loaded: 2 for vehicle types and 3 for discount types,
                // as the parameter comment lists. A value that cannot be parsed ends in 500, as in
                // GetDeviceInfo.
                var list = new OptimalFreeLogic().GetList(int.Parse(Type));
                var parlist = new List<OptimalFreeInfo>();
                if (list.Count > 0)
                {

                    foreach (var item in list)
                    {
                        var par = new OptimalFreeInfo();
                        par.Fid = item.Fid;
                        par.Type = item.Type;
                        par.Name = item.Name;
                        par.AmountTime = item.AmountTime;
                        par.Remark = item.Remark;

                        parlist.Add(par);
                    }

                    var jsonNode = JsonModel.Serialize<List<OptimalFreeInfo>>(parlist);
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", jsonNode));
                }
                else
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(202, "faile"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetOptimalFree_优免类型", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取组织机构
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public dynamic GetOrgList(string Type)
        {
            // This action has no HTTP attribute. Web API still maps it to GET because its name
            // starts with Get.
            try
            {
                // Type is parsed and passed to GetOrgList. Only the Id and FullName of each
                // organization reach the client, and an empty result returns 202.
                var list = new SysOrganizeLogic().GetOrgList(int.Parse(Type));
                var parlist = new List<OrganizeInfo>();
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        var par = new OrganizeInfo();
                        par.Id = item.Id;
                        par.FullName = item.FullName;

                        parlist.Add(par);
                    }

                    var jsonNode = JsonModel.Serialize<List<OrganizeInfo>>(parlist);
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", jsonNode));
                }
                else
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(202, "faile"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetOrgList_组织机构", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 写入系统配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic WriteSystemConfig()
        {
            try
            {
                // The billing XML is read from AllocationLogic and handed to
                // UtilCommon.WriteConfig. Success returns no payload, and a failure in either step
                // returns 500.
                UtilCommon.WriteConfig(new AllocationLogic().Get().XmlStr);
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(200, "success"));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "WriteSystemConfig_读取系统配置配置文件", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetSystemTime()
        {
            try
            {
                // This is the server's local time in yyyy-MM-dd HH:mm:ss form with a 24-hour
                // clock. The shift actions return their times in the same format.
                var times = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", times));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetSystemTime_系统时间", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 换班操作
        /// </summary>
        /// <param name="userNme">用户名</param>
        /// <param name="operateType">换班方式</param>
        /// <returns></returns>
        [HttpGet]
        public dynamic ShiftDutyOperate(string userNme, string operateTime, string operateType)
        {
            try
            {
                var logic = new ChargeDutyLogic();
                var model = new ChargeDuty();

                // operateTime is the shift start sent by the client and becomes Btime, while
                // CreateTime is the server time of the insert. Convert.ToDateTime returns
                // DateTime.MinValue for a null string and throws on text it cannot parse.
                model.DutyName = userNme;
                model.Btime = Convert.ToDateTime(operateTime);
                model.CreateTime = DateTime.Now;
                // DState 1 marks a started shift. SuccessionDutyOperate writes 2 when the shift is
                // handed over.
                model.DState = 1;
                // operateType is stored as LogType. BoolShiftDutyRecord receives the same kind of
                // value for its lookup.
                model.LogType = int.Parse(operateType);
                model.Upload = 1;

                int res = logic.Insert(model);
                if (res > 0)
                {
                    // On success the server time is returned, so the client can show when the
                    // record was accepted.
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else
                {
                    // An insert that affects no row returns 203.
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(203, "success"));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"ShiftDutyOperate_换班操作", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 判断是否换班记录
        /// </summary>
        /// <param name="userNme"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        [HttpGet]
        public dynamic BoolShiftDutyRecord(string userNme, string operateType)
        {
            try
            {
                // ChargeDutyLogic looks up a duty record by user name and the parsed LogType, and
                // the matching rules live in that method.
                var model = new ChargeDutyLogic().BoolShiftDutyRecord(userNme, int.Parse(operateType));

                if (model != null)
                {
                    // The payload joins the record Id and its start time with a dollar sign. For
                    // example, an Id of 15 gives "15$" followed by the time in yyyy-MM-dd HH:mm:ss
                    // form. A null Btime makes .Value throw, which ends in 500.
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", $"{model.Id}${model.Btime.Value.ToString("yyyy-MM-dd HH:mm:ss")}"));
                }
                else
                {
                    // Finding no record still returns 200, with an empty string as the payload, so
                    // the client tells the two cases apart by whether the payload is empty.
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", ""));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"BoolShiftDutyRecord_换班操作", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 交班操作
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public dynamic SuccessionDutyOperate([FromBody]DutyInfo model)
        {
            try
            {
                int res = 0;
                var logic = new ChargeDutyLogic();
                var member = new ChargeDuty();

                member.Etime = Convert.ToDateTime(model.Etime);
                member.Payment = Convert.ToDouble(model.Payment);
                member.Actual = Convert.ToDouble(model.Actual);
                member.CNum = int.Parse(model.CNum);
                member.FreeMoney = Convert.ToDouble(model.FreeMoney);
                member.FreeNum = int.Parse(model.FreeNum);
                member.PreferentialMoney = Convert.ToDouble(model.PreferentialMoney);
                member.PreferentialNum = int.Parse(model.PreferentialNum);
                member.Describe = model.Describe;
                member.Remark = model.Remark;
                // DutyTime is the server time of the handover, and DState 2 marks the shift as
                // handed over.
                member.DutyTime = DateTime.Now;
                member.DState = 2;

                // With no Id there is no started record to close, so a full record is inserted
                // with name, start time, LogType and CreateTime. With an Id, the existing record
                // is updated instead.
                if (model.Id.IsNullOrEmpty())
                {
                    member.DutyName = model.DutyName;
                    member.Btime = Convert.ToDateTime(model.Btime);
                    member.CreateTime = DateTime.Now;
                    member.LogType = int.Parse(model.LogType);
                    member.Upload = 1;
                    res = logic.Insert(member);
                }
                else
                {
                    // On the update path only the handover fields, Id and Upload are set on this
                    // object. DutyName, Btime and LogType stay unset here.
                    member.Id = model.Id;
                    member.Upload = 1;
                    res = logic.Update(member);
                }

                // Insert and Update both return a row count. Zero returns 203, and any positive
                // count returns the server time.
                if (res > 0)
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(203, "faile"));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"SuccessionDutyOperate_交班操作", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 上传心跳接口
        /// </summary>
        /// <param name="Location">节点位置</param>
        /// <param name="Type">节点类型</param>
        /// <param name="Name">节点名称</param>
        /// <returns></returns>
        [HttpPost]
        public dynamic UploadHeartBeat(int Location, int Type, string Name)
        {
            // Location and Type are simple parameters, so Web API binds them from the query string
            // even though this action is a POST.
            var logic = new HeartBeatLogic();
            var model = new HeartBeat();

            try
            {
                // Each heartbeat gets a new 32-character id made from a GUID string with its
                // hyphens removed.
                model.Id = Guid.NewGuid().ToString().Replace("-", "");
                model.Location = Location;
                model.Type = Type;
                model.Name = Name;
                model.UploadTime = DateTime.Now;
                // IP is taken from Net.Ip, and each heartbeat is stored with State 1.
                model.IP = Net.Ip;
                model.State = 1;

                // Whatever Insert returns, a call that does not throw returns 200. Here the code
                // is the string "200", not the int code most actions use.
                logic.Insert(model);

                return ApiResponseHelper.ToJson(new ApiResultModel<string, string>("200", "success"));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"UploadHeartBeat_上传心跳", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取业务类型
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetBusinesstype()
        {
            try
            {
                // Business types are copied as BId, BusinessName and Describe. An empty list
                // returns 202.
                var list = new BusinessTypeLogic().GetList();
                var parlist = new List<BusinessTypeInfo>();
                if (list.Count > 0)
                {

                    foreach (var item in list)
                    {
                        var par = new BusinessTypeInfo();
                        par.BId = item.BId;
                        par.BusinessName = item.BusinessName;
                        par.Describe = item.Describe;

                        parlist.Add(par);
                    }

                    var jsonNode = JsonModel.Serialize<List<BusinessTypeInfo>>(parlist);
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", jsonNode));
                }
                else
                {
                    return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(202, "faile"));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetBusinesstype_交班操作", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");

                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取停车场剩余车位数
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetSpaceNum()
        {
            try
            {
                int num = 0;
                // GetSumSpaceNum gives one total, and the number and the status code are both sent
                // as strings.
                num = PAreaLogic.GetSumSpaceNum();
                return ApiResponseHelper.ToJson(new ApiResultModel<string, string, string>("200", "success", num.ToString()));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetSpaceNum_剩余车位数", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<string, string>("500", "faile"));
            }
        }

        /// <summary>
        /// 获取LED内容追加
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetLedContent()
        {
            try
            {
                var logic = new LedcontentLogic();

                // The LED content entities are serialized as they are, with no mapping. There is
                // no empty-list check, so the only answers are 200 or the 500 from the catch.
                string str = JsonModel.Serialize<List<Ledcontent>>(logic.GetList());
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", str));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetLedContent_加载LED内容", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        /// <summary>
        /// 获取语音内容追加
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public dynamic GetVoiceContent()
        {
            try
            {
                var logic = new VoiceContentLogic();

                // Voice prompts work like GetLedContent: the entity list is serialized as it is,
                // and there is no 202 case.
                string str = JsonModel.Serialize<List<VoiceContent>>(logic.GetList());
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string, string>(200, "success", str));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetVoiceContent_加载语音内容", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<int, string>(500, "faile"));
            }
        }

        #region 车位版数相关
        /// <summary>
        /// 获取区域配置信息
        /// </summary>
        [HttpGet]
        public dynamic GetParkingArea()
        {
            try
            {
                // Unlike the other list actions, an empty area list still returns 200 with an
                // empty list. The list object itself, not a serialized string, is placed in the
                // result.
                var list = PAreaLogic.GetList();
                var jsonlist = new List<ParkingAreaInfo>();

                if (list.Count > 0)
                {
                    foreach (var area in list)
                    {
                        var info = new ParkingAreaInfo();

                        info.Id = area.Id;
                        info.AreaName = area.AreaName;
                        info.TotailNum = area.TotailNum;
                        info.FixedNum = area.FixedNum;
                        info.TemporaryNum = area.TemporaryNum;
                        info.FRemainingNum = area.FRemainingNum;
                        info.TRemainingNum = area.TRemainingNum;
                        // CalculationRules and PresentRules are nullable. .Value throws when
                        // either is null, which turns the whole call into 500.
                        info.CalculationRules = area.CalculationRules.Value;
                        info.PresentRules = area.PresentRules.Value;

                        jsonlist.Add(info);
                    }
                }

                return ApiResponseHelper.ToJson(new ApiResultModel<string, string, List<ParkingAreaInfo>>("200", "success", jsonlist));

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"GetParkingArea_获取区域信息", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<string, string>("500", "faile"));
            }
        }

        /// <summary>
        /// 停车位剩余车位数校正
        /// </summary>
        [HttpGet]
        public dynamic ParkingSpaceRectify(string areaId, int fixedNum, int temporaryNum)
        {
            try
            {
                // An empty areaId or "0" selects the first area returned by GetList, and if there
                // are no areas, list[0] throws and the call returns 500. A null areaId is not
                // equal to string.Empty, so it goes to the else branch unchanged.
                if (areaId == string.Empty || areaId == "0")
                {
                    var list = PAreaLogic.GetList();
                    // CorrectionNum takes the temporary count before the fixed count, the reverse
                    // of this action's parameter order. For fixedNum 10 and temporaryNum 4 it
                    // receives 4, then 10.
                    PAreaLogic.CorrectionNum(temporaryNum, fixedNum, list[0].Id.ToString());
                }
                else
                {
                    PAreaLogic.CorrectionNum(temporaryNum, fixedNum, areaId);
                }

                // Success carries no payload, and the status code is sent as a string.
                return ApiResponseHelper.ToJson(new ApiResultModel<string, string>("200", "success"));
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, $"ParkingSpaceRectify_车位数校正操作", $"{ex.Message}_{ex.StackTrace}", "Interface", "Interface");
                return ApiResponseHelper.ToJson(new ApiResultModel<string, string>("500", "faile"));
            }
        }
        #endregion
    }
}
