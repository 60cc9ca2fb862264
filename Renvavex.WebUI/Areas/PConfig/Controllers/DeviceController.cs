/*
 * Manages device records: views, a paged list, add/edit with trimmed serial number and IP, delete,
 * and lookups that fill the form's dropdowns and trees. Device types are returned either as flat
 * zTree nodes carrying parent ids or, through TreeSelectHelper, as select-tree JSON. Equipment
 * types and devices are filtered by a numeric type id and begin with a "0" 請選擇 entry, and
 * GetStreamURL returns only RTSP cameras and SR710 trigger devices. The three logic objects are
 * created in the constructor and shared by the actions.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Utility.Extension;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

using Renvavex.CMS;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Enum;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    [LoginChecked(true)]
    public class DeviceController : BaseController
    {
        private DeviceTypeLogic deviceTypeLogic;
        private DeviceInfoLogic deviceInfoLogic;

        /// <summary>
        /// Used only by GetStreamURL, which loads every channel.
        /// </summary>
        private ChannelLogic channelLogic;

        public DeviceController()
        {
            deviceTypeLogic = new DeviceTypeLogic();
            deviceInfoLogic = new DeviceInfoLogic();
            channelLogic = new ChannelLogic();
        }

        #region 视图功能

        /// <summary>
        /// 设备管理首页
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 设备表单页面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        /// <summary>
        /// 提交表单页面
        /// </summary>
        /// <param name="model">表单实体对象</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(DeviceInfo model)
        {
            DeviceInfo _model = model;
            // Trimming applies only to non-null, non-empty values; empty or null fields are saved
            // unchanged.
            if (model.SerialNumber != null && model.SerialNumber != "")
            {
                _model.SerialNumber = _model.SerialNumber.Trim();
            }
            if (model.IP != null && model.IP != "")
            {
                _model.IP = model.IP.Trim();
            }


            // An empty IId means a new device and goes to Insert; otherwise the record is updated.
            if (model.IId.IsNullOrEmpty())
            {
                int i = deviceInfoLogic.Insert(_model);
                // A returned row count of zero or less is reported as failure.
                if (i <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                return Success("恭喜您，操作成功。");
            }
            else
            {
                int i = deviceInfoLogic.Update(_model);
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
            DeviceInfo entity = deviceInfoLogic.Get(primaryKey);
            return Content(entity.ToJson());
        }

        /// <summary>
        /// 设备分页列表
        /// </summary>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="itemId">类别Id</param>
        /// <param name="keyWord">搜索关键字</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string itemId, string keyWord)
        {
            int recordCount = 0;
            // itemId narrows the list to one device category and keyWord filters further;
            // recordCount receives the total for paging.
            List<DeviceInfo> list = deviceInfoLogic.GetList(pageIndex, pageSize, itemId, keyWord, ref recordCount);

            LayPadding<DeviceInfo> layPadding = new LayPadding<DeviceInfo>
            {
                result = true,
                msg = "success",
                list = list,
                count = recordCount,
            };
            return Content(layPadding.ToJson());
        }

        /// <summary>
        /// 获取类别Tree列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetListTree()
        {
            List<DeviceType> data = deviceTypeLogic.GetList();
            List<ZTreeNode> TreeList = new List<ZTreeNode>();
            foreach (var item in data)
            {
                ZTreeNode tree = new ZTreeNode();
                tree.id = item.DId.ToString();
                // pId links each node to its parent so zTree can nest them; open = true shows
                // every branch expanded.
                tree.pId = item.ParentId.ToString();
                tree.name = item.Name;
                tree.open = true;
                TreeList.Add(tree);
            }
            return Content(TreeList.ToJson());
        }

        /// <summary>
        /// 获取类别Tree列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetListSelectTree()
        {
            List<DeviceType> data = deviceTypeLogic.GetList();
            List<TreeSelect> TreeList = new List<TreeSelect>();
            foreach (var item in data)
            {
                TreeSelect tree = new TreeSelect();
                tree.id = item.DId.ToString();
                tree.text = item.Name;
                // The flat list keeps parentId so TreeSelectHelper.ToTreeSelectJson receives the
                // parent links along with each node.
                tree.parentId = item.ParentId.ToString();
                TreeList.Add(tree);
            }
            return Content(TreeSelectHelper.ToTreeSelectJson(TreeList));
        }


        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns>是否执行成功的布尔值</returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // Failure is a deleted-row count of zero or less.
            if (deviceInfoLogic.Delete(primaryKey) <= 0)
            {

                return Error("對不起，操作失敗。");
            }
            return Success("恭喜您，操作成功。");
        }

        #endregion

        /// <summary>
        /// 取得設備配件類型
        /// </summary>
        /// <param name="itemId">設備類型(見 DeviceInfo.DeviceType)</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetEquipmentType(string itemId)
        {
            // itemId must parse as an int, or int.Parse throws before any list is built.
            List<EquipmentType> list = new EquipmentTypeLogic().GetList(int.Parse(itemId));
            List<TreeSelect> treeSelectList = new List<TreeSelect>();
            TreeSelect firstSelect = new TreeSelect();
            // A "0" 請選擇 entry always comes first, so the dropdown has a no-selection value.
            firstSelect.id = "0";
            firstSelect.text = "請選擇";
            treeSelectList.Add(firstSelect);
            foreach (EquipmentType entity in list)
            {
                var select = new TreeSelect();
                select.id = entity.EId.ToString();
                select.text = entity.Name;
                treeSelectList.Add(select);
            }
            return Content(treeSelectList.ToJson());
        }

        /// <summary>
        /// 取得設備列表
        /// </summary>
        /// <param name="deviceType">設備類型(見 DeviceInfo.DeviceType)</param>
        /// <returns></returns>

        public ActionResult GetDeviceInfo(string deviceType)
        {

            // This action has no verb attribute, so both GET and POST reach it; deviceType must
            // parse as an int.
            List<DeviceInfo> deviceList = deviceInfoLogic.GetList(int.Parse(deviceType));

            List<TreeSelect> TreeSelectList = new List<TreeSelect>();

            TreeSelect firstSelect = new TreeSelect();

            firstSelect.id = "0";
            firstSelect.text = "請選擇";
            TreeSelectList.Add(firstSelect);

            foreach (var item in deviceList)
            {
                var select = new TreeSelect();

                select.id = item.IId.ToString();
                select.text = item.Name;
                TreeSelectList.Add(select);
            }
            return Content(TreeSelectList.ToJson());
        }

        public ActionResult GetStreamURL()
        {
            int recordCount = 0;
            List<DeviceInfo> list = deviceInfoLogic.GetList();
            List<Channel> channellist = channelLogic.GetListAll();
            List<DeviceInfo> returnlist = new List<DeviceInfo>();

            foreach (var item in list)
            {
                CMSLogger.CreateCMSDebugLog($"Channel {channellist}");
                // Only RTSP cameras and SR710 trigger devices are kept; every other device type is
                // skipped.
                if (item.DeviceType == (int)Generic.Model.DeviceType.RTSPCamera)
                {
                    returnlist.Add(item);
                }
                else if (item.DeviceType == (int)Generic.Model.DeviceType.SR710TriggerDevice)
                {
                    returnlist.Add(item);
                }
            }

            ExcelPadding<DeviceInfo> layPadding = new ExcelPadding<DeviceInfo>
            {
                msg = "success",
                data = returnlist,
                count = recordCount
            };

            return Content(layPadding.ToJson());
        }
    }
}
