/*
 * Holds two controllers. ReconciliationController gives the client a reconciliation page address
 * built from settings. SharedOrgController lets the current operator's department confirm a
 * parking record as a shared car against today's org log for that department. SharedCalculate
 * loads the in/out record and checks a time window and that no org has claimed it yet. It then
 * either adds the record to the org log as free or marks it chargeable, and it can also register
 * the plate as a fixed car. The other actions read back records listed in the log's
 * comma-separated RecordId, page org logs, or change a log's remaining count.
 */
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Renvavex.Logic.PRecord;
using Newtonsoft.Json;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Format;
using Renvavex.Entity.PRecord;
using Renvavex.Utility.Operator;
using Renvavex.Utility.SettingOperator;
using Renvavex.Logic.FCar;
using Renvavex.Entity.FCar;


namespace Renvavex.WebUI.Areas.Report.Controllers
{
    [LoginChecked(true)]
    public class ReconciliationController : BaseController
    {
        #region 对账管理
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult CIndex()
        {
            return View();
        }
        /// <summary>
        /// 页面初始化加载详细参数
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult GetUrlAddress()
        {
            // The address is the CloudManage setting, then a fixed path, then a parkId query taken
            // from the CloudParkId setting; it goes to the client as the AjaxResult data.
            var apiurl = SettingHelper.GetXmlFileNodeValue("CloudManage") + "/Reconciliation/Reconciliationsummary/LReconciliationsummaryIndex?parkId="+ SettingHelper.GetXmlFileNodeValue("CloudParkId");
            return Content(new AjaxResult(ResultType.success, "Success", apiurl).ToJson());
        }
        #endregion

        public ReconciliationController()
        {
        }
    }
    public class SharedOrgController : BaseController
    {
        /// <summary>
        /// dll works on org logs and bll on in/out records; SharedCalculate also creates its own
        /// OrgRecordLogic to read the org log.
        /// </summary>
        OrgRecordLogic dll;
        InOutRecordLogic bll;
        public SharedOrgController()
        {
            dll = new OrgRecordLogic();
            bll = new InOutRecordLogic();

        }

        /// <summary>
        /// Doubles single quotes for use inside quoted SQL literals; null comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult SharedConfirm()
        {
            return View();
        }
        /// <summary>
        /// 共享车辆确认
        /// </summary>
        /// <param name="recordId">总表记录id</param>
        /// <param name="InoutRules">进出规则</param>
        /// <param name="EndTime">截止有效期</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SharedCalculate(string recordId, string InoutRules, string EndTime)
        {
            // Result codes: "1" means no record was found, or today's org log was missing; "2"
            // means the record was confirmed, free or charged; "3" means it was outside the time
            // window or already had an OrgId.
            string result = "1";
            InOutRecord incord = bll.GetOutRecord(recordId);
            if (incord != null)
            {
               
                OrgRecordLogic orgRcodeBll = new OrgRecordLogic();
                // SharedConfirmTime is a limit in minutes; int.Parse throws if the setting is not
                // an integer.
                int limitConfirmTime = int.Parse(SettingHelper.GetXmlFileNodeValue("SharedConfirmTime"));
                // InTime.Value throws InvalidOperationException when InTime has no value.
                TimeSpan span = DateTime.Now.Subtract(incord.InTime.Value);
                // Elapsed whole minutes, with seconds dropped: 1 day, 2 h, 5 min and 40 s gives
                // 1*1440 + 2*60 + 5 = 1565. The limit is inclusive.
                if (span.Days * 24 * 60 + span.Hours * 60 + span.Minutes <= limitConfirmTime && string.IsNullOrEmpty(incord.OrgId))
                {
                    // The key is today's date with the time removed, by round-tripping through
                    // ToShortDateString, together with the operator's department.
                    OrgLog orgLog = orgRcodeBll.GetOrgDataRecord(Convert.ToDateTime(DateTime.Now.ToShortDateString()), OperatorProvider.Instance.Current.DepartmentId);
                    if (orgLog != null)
                    {
                        if (orgLog.RemainingNum > 0)
                        {
                            // Appends this record to the log's comma list, e.g. "a,b" plus c gives
                            // "a,b,c".
                            string recordids = orgLog.RecordId + "," + incord.Id;
                            string platerecords = string.Empty;
                            // A plate is appended only if it is not already listed: "P1,P2" stays
                            // "P1,P2" for P2 and becomes "P1,P2,P3" for P3. A null PlateInfo is
                            // replaced by the plate alone.
                            if (orgLog.PlateInfo != null && !orgLog.PlateInfo.Split(',').Contains(incord.InPlate))
                            {
                                platerecords = orgLog.PlateInfo + "," + incord.InPlate;
                            }
                            else
                            {
                                platerecords = orgLog.PlateInfo ?? incord.InPlate;
                            }
                            // The org log is written first and the record after; IsCharge 0 marks
                            // the confirmed car as free.
                            dll.UpdateOrgDataRecord(Convert.ToDateTime(DateTime.Now.ToShortDateString()), OperatorProvider.Instance.Current.DepartmentId, recordids, 1, platerecords);
                            incord.OrgId = OperatorProvider.Instance.Current.DepartmentId;
                            incord.IsNew = 1;
                            incord.IsCharge = 0;
                            // The remark stores the time, the operator account and the free-shared
                            // label.
                            incord.ORemark = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "," + OperatorProvider.Instance.Current.Account + ",确认为共享车(免费)";
                            bll.Update(incord);
                        }
                        else
                        {
                            // With RemainingNum at zero or below, the department still claims the
                            // record but IsCharge is 1 and the org log is not written;
                            // GetParkingRecord later adds such IsCharge=1 records to its list.
                            incord.OrgId = OperatorProvider.Instance.Current.DepartmentId;
                            incord.IsNew = 1;
                            incord.IsCharge = 1;
                            incord.ORemark = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "," + OperatorProvider.Instance.Current.Account + ",确认为共享车(收費)";
                            bll.Update(incord);
                        }
                        //进出规则为2(过车方可)
                        if (InoutRules == "2")
                        {
                            // Runs only for rule "2": it adds a fixed-car entry for the plate and
                            // a validity log, each with a new dashless GUID, and log.IId links the
                            // log to the car.
                            ParkingCarLogic parkLogic = new ParkingCarLogic();
                            ParkingFixCar car = new ParkingFixCar();
                            car.Id = Guid.NewGuid().ToString().Replace("-", "");
                            car.PlateNo = incord.InPlate;
                            car.Name = "服务台確認";
                            car.OrgId = orgLog.OrgId;
                            car.CardNum = "";
                            car.Address = "";
                            car.Phone = "";
                            car.RecyclingState = 1;
                            car.Brand = "";
                            car.Color = 0;
                            car.CarType = 1;
                            car.BlackWhite = 1;
                            car.Remark = "服务台確認共享車位";
                            car.BusinessType = 4;
                            car.ChannelType = 1;
                            car.ISShow = 1;
                            car.CarType = 1;
                            car.Area = "1";
                            car.CreateTime = DateTime.Now;
                            car.CreateId = OperatorProvider.Instance.Current.Account;
                            // Validity starts at midnight of the entry day; Convert.ToDateTime
                            // throws if EndTime cannot be parsed, and AddDays(0) leaves it
                            // unchanged.
                            car.BeginTime = Convert.ToDateTime(incord.InTime.Value.ToShortDateString());
                            car.EndTime = Convert.ToDateTime(EndTime).AddDays(0);
                            car.Upload = 1;

                            // Both pairs of bounds (Bltime/Eltime and Btime/Etime) copy the car's
                            // window, and OrderNum reuses the log's own Id.
                            Careffectivelog log = new Careffectivelog();
                            log.Id = Guid.NewGuid().ToString().Replace("-", "");
                            log.IId = car.Id;
                            log.RenewalPlate = car.PlateNo;
                            log.Bltime = car.BeginTime;
                            log.Eltime = car.EndTime;
                            log.Btime = car.BeginTime;
                            log.Etime = car.EndTime;
                            log.RenewalType = 0;
                            log.DayNum = 0;
                            log.Accounts = 0;
                            log.PaidNo = 0;
                            log.CreateId = OperatorProvider.Instance.Current.Account;
                            log.CreateTime = DateTime.Now;
                            log.OperationState = 1;
                            log.AuditState = 1;
                            log.OperateType = 1;
                            log.BType = 4;
                            log.OrderNum = log.Id;
                            log.SourceType = 1;
                            log.Upload = 1;
                            // UpdatePlateState is called for the plate before the new car and log
                            // are inserted.
                            parkLogic.UpdatePlateState(incord.InPlate, car.CreateId);
                            parkLogic.Insert(car, log);
                        }
                        // Set after either branch, whether or not a fixed car was added.
                        result = "2";
                    }
                }
                else
                {
                    result = "3";
                }
            }
            return Content(result);
        }

        [HttpPost]
        public ActionResult GetParkingRecord()
        {
            //共享自己车辆详细==有入场记录的需勾选
            OrgLog orgLog = dll.GetOrgDataRecord(Convert.ToDateTime(DateTime.Now.ToShortDateString()), OperatorProvider.Instance.Current.DepartmentId);
            // With no org log for today, the reply has null data and count 0.
            if (orgLog != null)
            {
                // Records named in RecordId are merged by Id with the department's IsCharge=1
                // records, which this filter does not limit to today; log ids a,b and charged ids
                // b,c give a,b,c.
                var recordlist = bll.GetRecordList(orgLog.RecordId.Split(','));
                List<InOutRecord> flist = bll.GetOutList(string.Format(" IsCharge=1 and OrgId='{0}'", OperatorProvider.Instance.Current.DepartmentId));
                if (flist.Count > 0)
                {
                    foreach (var cord in flist)
                    {
                        bool flog = false;
                        foreach (var ex in recordlist)
                        {
                            if (cord.Id == ex.Id)
                            {
                                flog = true;
                                break;
                            }
                        }
                        if (!flog)
                        {
                            recordlist.Add(cord);
                        }
                    }
                }
                var defaultresult = new ExcelPadding<InOutRecord>
                {
                    msg = "success",
                    data = recordlist,
                    count = recordlist.Count

                };
                return Content(defaultresult.ToJson());
            }
            else
            {
                var defaultresult = new ExcelPadding<InOutRecord>
                {
                    msg = "success",
                    data = null,
                    count = 0

                };
                return Content(defaultresult.ToJson());
            }
        }

        [HttpPost]
        public ActionResult Index(int page, int limit, string Btime, string OrgName, string Etime)
        {
            int totalCount = 0;
            StringBuilder strWhere = new StringBuilder();
            strWhere.Append(" 1=1");
            // An empty Btime defaults to today's date; an empty Etime adds no upper bound.
            if (Btime != string.Empty)
                strWhere.Append(string.Format(" and Dtime>='{0}'", EscapeSql(Btime)));
            else
                strWhere.Append(string.Format(" and Dtime>='{0}'", DateTime.Now.ToShortDateString()));
            if (Etime != string.Empty)
                strWhere.Append(string.Format(" and Dtime<='{0}'", EscapeSql(Etime)));
            if (OrgName != string.Empty)
                strWhere.Append(string.Format(" and FullName like '%{0}%'", EscapeSql(OrgName)));
            // page and limit choose the page, and totalCount comes back through the out parameter
            // as the reply's count.
            List<OrgLog> recordlist = dll.GetSharedRecordList(page, limit, out totalCount, strWhere.ToString());
            var defaultresult = new ExcelPadding<OrgLog>
            {
                msg = "success",
                data = recordlist,
                count = totalCount

            };
            return Content(defaultresult.ToJson());
        }
        [HttpPost]
        public ActionResult GetInOutList(string recordId)
        {
            //勾选了的车辆详细列表
            var recordlist = bll.GetRecordList(recordId.Split(','));
            var defaultresult = new ExcelPadding<InOutRecord>
            {
                msg = "success",
                data = recordlist,
                count = recordlist.Count

            };
            return Content(defaultresult.ToJson());
        }

        [HttpGet]
        public ActionResult Form()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Form(string primaryKey, string num)
        {

            // num goes through int.Parse and throws if it is not numeric; a positive return counts
            // as success, and zero or less as failure.
            int result = dll.UpdateRemainingNum(primaryKey, int.Parse(num));
            if (result > 0)
            {

                return Success("恭喜您，操作成功。");
            }
            else
            {
                return Error("對不起，操作失敗。");
            }
        }
    }
}
