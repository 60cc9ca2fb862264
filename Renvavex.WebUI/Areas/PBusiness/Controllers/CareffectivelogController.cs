/*
 * Serves the MVC pages and JSON endpoints for vehicle renewal records: creating, extending,
 * editing and deleting a car's validity period, listing and summarizing those records, and
 * exporting them as spreadsheet JSON or as PDF tables. Writes go through CareffectiveLogic,
 * usually together with the matching ParkingFixCar, so the car's EndTime follows the record's
 * Etime; edits and deletions also store a JSON snapshot through FixCarLogLogic. The list actions
 * Index, SIndex and RenewalLog build a SQL WHERE fragment from the request filters and keep it in
 * Session under the keys Searcher, StatisticalSearcher and RenewalLogExport. The export and PDF
 * actions read that same fragment, so they return data only after the matching list action has run
 * in the same session. RenewalLog and its exports pair each snapshot with an earlier one for the
 * same record, giving new and old rows side by side.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.Pbusiness;
using Renvavex.Logic.FCar;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.Log;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.PBusiness.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;


namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class CareffectivelogController : BaseController
    {
        /// <summary>
        /// Reads and writes renewal records. Most write actions pass the car entity along with the
        /// record, so one call saves both.
        /// </summary>
        private CareffectiveLogic careffectiveLogic;
        private ParkingCarLogic parkingCarLogic;
        /// <summary>
        /// Used only by GetForm, to look up a plate's in-record and show its entry time.
        /// </summary>
        private InOutRecordLogic dll;
        private FixCarLogLogic fixCarLogic;
        /// <summary>
        /// Created here, but PForm builds its own local AverageRentalLogic, so PForm does not read
        /// rental types through this instance.
        /// </summary>
        public AverageRentalLogic averageRentalLogic;

        /// <summary>
        /// The constructor creates one logic object for each field. Actions that need another
        /// instance create it locally instead.
        /// </summary>
        public CareffectivelogController()
        {
            careffectiveLogic = new CareffectiveLogic();
            parkingCarLogic = new ParkingCarLogic();
            dll = new InOutRecordLogic();
            fixCarLogic = new FixCarLogLogic();
            averageRentalLogic = new AverageRentalLogic();
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside the '...' literal it is formatted
        /// into: ab'c becomes ab''c. A null value passes through, and string.Format then inserts
        /// nothing. Other characters, including % and _ in LIKE patterns, are left unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Lets only an int reach a numeric comparison. "12" stays "12", while "abc", "1.5", an
        /// empty string or a value outside int range becomes "0". Callers test for "0" before
        /// calling, so an unparsable value becomes a filter on 0 rather than being dropped.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }

        /// <summary>
        /// The plain GET list actions only render their views. The list data comes from the POST
        /// overloads with the same names further down.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult SIndex()
        {
            return View();
        }

        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult RenewalLog()
        {
            return View();
        }

        /// <summary>
        /// The form views post back to the POST overloads of Form, EForm and PForm below.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Form()
        {
            return View();
        }
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult EForm()
        {
            return View();
        }
        [HttpGet]
        public ActionResult Detail()
        {
            return View();
        }
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult PForm()
        {
            return View();
        }
        /// <summary>
        /// Renews every car of the organisation OrgId in one request. Btime and Etime give the new
        /// period, and timeNum is the number of price units charged. Accounts is the paid amount,
        /// where "0" means the computed total is paid. MultiplePlate holds the plates to skip.
        /// OperateType "1" always adds a new record; any other value extends the car's existing
        /// record, or adds one when there is none.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult PForm(string Btime, string Etime, string Accounts, string timeNum, string OrgId, string remark, string OperateType, string MultiplePlate)
        {
            // Logs the request before any work, so the range is recorded even if a later date or
            // number parse throws.
            LogHelper.WriteLog("批量续费操作,时段范围:" + Btime + "至" + Etime + ",组织机构:" + OrgId + ",剔除车牌:" + MultiplePlate);
            ParkingCarLogic parkingCarLogic = new ParkingCarLogic();
            AverageRentalLogic averageRentalLogic = new AverageRentalLogic();
            // Cars are fetched by organisation. An empty list goes straight to the error reply at
            // the end, and no other input is read.
            List<ParkingFixCar> list = parkingCarLogic.GetOrgPlateList(OrgId);
            if (list.Count > 0)
            {
                // num keeps the return value of the most recent Insert or Update. It is
                // overwritten for each car, so the last car written decides the reply.
                int num = 0;
                // num2 counts the BusinessType 4 cars already written in the OperateType "1" path.
                // Only the first such car is charged.
                int num2 = 0;
                // Rental types are loaded once and reused for every car's price lookup.
                List<Averagerentaltype> averagerentaltypeList = averageRentalLogic.GetList();
                foreach (ParkingFixCar car in list)
                {
                    // Skipping is a substring test on the trimmed MultiplePlate text, with no
                    // splitting on separators. A car is skipped whenever its plate text appears
                    // anywhere in that string.
                    if (!MultiplePlate.Trim().Contains(car.PlateNo))
                    {
                        // OperateType "1" always creates a new record, with a fresh 32-character
                        // hex Id: a Guid without its dashes.
                        if (OperateType == "1")
                        {
                            Careffectivelog careffectivelog = new Careffectivelog
                            {
                                Id = Guid.NewGuid().ToString().Replace("-", "")
                            };
                            careffectivelog.RenewalPlate = car.PlateNo;
                            careffectivelog.IId = car.Id;
                            // Looks up an existing record by the car's Id. When one exists, its
                            // period becomes the new record's previous period (Bltime/Eltime);
                            // otherwise the requested range fills both.
                            Careffectivelog careffectivelog2 = this.careffectiveLogic.GetCareffectivelog(careffectivelog.IId);
                            if (careffectivelog2 == null)
                            {
                                careffectivelog.Bltime = new DateTime?(Convert.ToDateTime(Btime));
                                careffectivelog.Eltime = new DateTime?(Convert.ToDateTime(Etime));
                            }
                            else
                            {
                                careffectivelog.Bltime = careffectivelog2.Btime;
                                careffectivelog.Eltime = careffectivelog2.Etime;
                            }
                            careffectivelog.RenewalType = car.AverageType;
                            // AverageType 0 prices the renewal at 0. Any other value takes the
                            // unit price from the rental type whose string Id equals that number,
                            // so type 3 matches Id "3".
                            if (car.AverageType == 0)
                            {
                                careffectivelog.RenewalPrice = new double?(0.0);
                            }
                            else
                            {
                                // When no rental type matches, car.UnitPrice keeps the value it
                                // was loaded with. A null price becomes 0 on the line after the
                                // loop.
                                foreach (Averagerentaltype averagerentaltype in averagerentaltypeList)
                                {
                                    if (averagerentaltype.Id == car.AverageType.ToString())
                                    {
                                        car.UnitPrice = averagerentaltype.UnitPrice;
                                        break;
                                    }
                                }
                                careffectivelog.RenewalPrice = (car.UnitPrice == null) ? new double?(0.0) : car.UnitPrice;
                            }
                            careffectivelog.Btime = new DateTime?(Convert.ToDateTime(Btime));
                            careffectivelog.Etime = new DateTime?(Convert.ToDateTime(Etime));
                            // DayNum is the number of whole days in the new period, because
                            // TimeSpan.Days truncates. From the 1st at 00:00 to the 31st at 12:00
                            // gives 30.
                            careffectivelog.DayNum = new int?((careffectivelog.Etime.Value - careffectivelog.Btime.Value).Days);
                            // Worked example: timeNum "3" with price 500 gives Accounts 1500.
                            // Accounts "0" then sets PaidNo to 1500, while Accounts "1200" records
                            // 1200 as paid. int.Parse throws when timeNum is not an integer, which
                            // ends the batch at that car.
                            if (car.BusinessType != 4)
                            {
                                careffectivelog.Accounts = ((double)int.Parse(timeNum)) * ((double?)careffectivelog.RenewalPrice);
                                if (Accounts == "0")
                                {
                                    careffectivelog.PaidNo = careffectivelog.Accounts;
                                }
                                else
                                {
                                    careffectivelog.PaidNo = new double?(Convert.ToDouble(Accounts));
                                }
                            }
                            else
                            {
                                // For BusinessType 4, the first such car carries the whole charge.
                                // Later ones get Accounts and PaidNo of 0, because num2 is raised
                                // after each type-4 write.
                                if (num2 == 0)
                                {
                                    careffectivelog.Accounts = ((double)int.Parse(timeNum)) * ((double?)careffectivelog.RenewalPrice);
                                    if (Accounts == "0")
                                    {
                                        careffectivelog.PaidNo = careffectivelog.Accounts;
                                    }
                                    else
                                    {
                                        careffectivelog.PaidNo = new double?(Convert.ToDouble(Accounts));
                                    }
                                }
                                else
                                {
                                    careffectivelog.Accounts = new double?(0.0);
                                    careffectivelog.PaidNo = new double?(0.0);
                                }
                            }
                            // The creator comes from the signed-in operator. The state, audit,
                            // source and upload flags are set to 1 here, the same as on the other
                            // create and extend paths in this controller.
                            careffectivelog.CreateId = OperatorProvider.Instance.Current.Account;
                            careffectivelog.CreateTime = new DateTime?(DateTime.Now);
                            careffectivelog.OperationState = 1;
                            careffectivelog.AuditState = 1;
                            careffectivelog.OperateType = 1;
                            careffectivelog.BType = car.BusinessType;
                            careffectivelog.SourceType = 1;
                            // OrderNum mirrors the record Id.
                            careffectivelog.OrderNum = careffectivelog.Id;
                            careffectivelog.Upload = 1;
                            careffectivelog.Describe = remark;
                            // The car's EndTime is set to the new Etime and saved by the same
                            // Insert call, which keeps car and record in step.
                            car.EndTime = careffectivelog.Etime;
                            car.UpdateTime = new DateTime?(DateTime.Now);
                            car.UpdateId = OperatorProvider.Instance.Current.Account;
                            car.Upload = 1;
                            num = this.careffectiveLogic.Insert(careffectivelog, car);
                            // The count is raised only after the write, so the first type-4 car
                            // still sees num2 = 0 and is charged.
                            if (car.BusinessType == 4)
                            {
                                num2++;
                            }
                        }
                        else
                        {
                            // Any other OperateType extends. The record is first built from the
                            // car, then either filled in as a new record or merged onto the
                            // existing one.
                            Careffectivelog mode = new Careffectivelog
                            {
                                RenewalPlate = car.PlateNo,
                                IId = car.Id
                            };
                            // Same lookup by car Id as in the other branch. Its result decides
                            // Insert versus Update further down.
                            Careffectivelog careffectivelog4 = this.careffectiveLogic.GetCareffectivelog(mode.IId);
                            mode.RenewalType = car.AverageType;
                            if (car.AverageType == 0)
                            {
                                mode.RenewalPrice = new double?(0.0);
                            }
                            else
                            {
                                foreach (Averagerentaltype averagerentaltype2 in averagerentaltypeList)
                                {
                                    if (averagerentaltype2.Id == car.AverageType.ToString())
                                    {
                                        car.UnitPrice = averagerentaltype2.UnitPrice;
                                        break;
                                    }
                                }
                                mode.RenewalPrice = (car.UnitPrice == null) ? new double?(0.0) : car.UnitPrice;
                            }
                            // No existing record: the record gets a new Id and the requested
                            // period, and UpdateRemark notes the range as the extension period.
                            if (careffectivelog4 == null)
                            {
                                mode.Id = Guid.NewGuid().ToString().Replace("-", "");
                                mode.Bltime = mode.Btime;
                                mode.Eltime = mode.Etime;
                                mode.Btime = new DateTime?(Convert.ToDateTime(Btime));
                                mode.Etime = new DateTime?(Convert.ToDateTime(Etime));
                                mode.CreateId = OperatorProvider.Instance.Current.Account;
                                mode.CreateTime = new DateTime?(DateTime.Now);
                                mode.Describe = remark;
                                mode.DayNum = new int?((mode.Etime.Value - mode.Btime.Value).Days);
                                mode.Accounts = ((double)int.Parse(timeNum)) * ((double?)mode.RenewalPrice);
                                mode.UpdateRemark = "延期时段:" + mode.Btime.ToString() + "至" + mode.Etime.ToString();
                            }
                            else
                            {
                                // Existing record: its Id, Btime, creator and creation time are
                                // kept, so the record grows in place. Only Etime moves to the
                                // requested end, and the new remark is appended after a space.
                                mode.Id = careffectivelog4.Id;
                                mode.Bltime = careffectivelog4.Btime;
                                mode.Eltime = careffectivelog4.Etime;
                                mode.UpdateId = OperatorProvider.Instance.Current.Account;
                                mode.UpdateTime = new DateTime?(DateTime.Now);
                                mode.Btime = careffectivelog4.Btime;
                                mode.Etime = new DateTime?(Convert.ToDateTime(Etime));
                                mode.UpdateRemark = "延期时段:" + careffectivelog4.Etime.ToString() + "至" + mode.Etime.ToString();
                                mode.CreateId = careffectivelog4.CreateId;
                                mode.CreateTime = careffectivelog4.CreateTime;
                                mode.Describe = careffectivelog4.Describe + " " + remark;
                                // DayNum counts only the added days. An old Etime on the 10th and
                                // a new Etime on the 25th, at the same time of day, give 15.
                                mode.DayNum = new int?((mode.Etime.Value - careffectivelog4.Etime.Value).Days);
                                mode.Accounts = ((double)int.Parse(timeNum)) * ((double?)mode.RenewalPrice);
                                LogHelper.WriteLog(mode.RenewalPlate + ",延期操作,延期范围:" + careffectivelog4.Etime.ToString() + "至" + mode.Etime.ToString() + ",操作人:" + OperatorProvider.Instance.Current.Account);
                            }
                            // Same paid-amount rule as in the other branch, applied to both new
                            // and extended records.
                            if (Accounts == "0")
                            {
                                mode.PaidNo = mode.Accounts;
                            }
                            else
                            {
                                mode.PaidNo = new double?(Convert.ToDouble(Accounts));
                            }
                            mode.OperationState = 1;
                            mode.AuditState = 1;
                            mode.OperateType = 1;
                            mode.SourceType = 1;
                            mode.OrderNum = mode.Id;
                            mode.Upload = 1;
                            car.EndTime = mode.Etime;
                            car.UpdateTime = new DateTime?(DateTime.Now);
                            car.UpdateId = OperatorProvider.Instance.Current.Account;
                            car.Upload = 1;
                            // The same null test picks Insert for a new record and Update for an
                            // extended one. Both calls also save the car.
                            if (careffectivelog4 == null)
                            {
                                num = this.careffectiveLogic.Insert(mode, car);
                            }
                            else
                            {
                                num = this.careffectiveLogic.Update(mode, car);
                            }
                        }
                    }
                }
                // Success depends on num from the last car processed. If every car was skipped,
                // num stays 0 and the error reply is returned.
                if (num > 0)
                {
                    return base.Success("恭喜您，操作成功。", null);
                }
                return base.Error("對不起，操作失敗。", null);
            }
            return base.Error("對不起，操作失敗。", null);
        }
        /// <summary>
        /// Returns the record with this primary key as JSON text. GetRecord below does the same.
        /// </summary>
        [HttpPost]
        public ActionResult GetLastRecord(string primaryKey)
        {
            Careffectivelog mode = this.careffectiveLogic.Get(primaryKey);
            string s = JsonHelper.ToJson(mode);
            return this.Content(s);
        }

        /// <summary>
        /// Single-car counterpart of PForm. model.IId names the car. operateType "1" adds a new
        /// record; other values extend the record named by model.Id, or add one when model.Id is
        /// null. Unlike PForm, the unit price is taken straight from car.UnitPrice instead of the
        /// rental type list.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Form(Careffectivelog model, string operateType)
        {
            LogHelper.WriteLog("续费操作:" + Renvavex.Utility.Format.JsonHelper.ToJson(model));
            // If no car matches model.IId, the action reaches the error reply at the bottom
            // without writing anything.
            ParkingFixCar car = new ParkingCarLogic().GetFixCarInfo(model.IId);
            if (car != null)
            {
                if (operateType == "1")
                {
                    model.Id = Guid.NewGuid().ToString().Replace("-", "");
                    model.RenewalPlate = car.PlateNo;
                    // The car's existing record, if any, supplies the previous period. With no
                    // record, the previous period equals the submitted one.
                    Careffectivelog careffectivelog = this.careffectiveLogic.GetCareffectivelog(model.IId);
                    if (careffectivelog == null)
                    {
                        model.Bltime = model.Btime;
                        model.Eltime = model.Etime;
                    }
                    else
                    {
                        model.Bltime = careffectivelog.Btime;
                        model.Eltime = careffectivelog.Etime;
                    }
                    model.RenewalType = car.AverageType;
                    if (car.AverageType == 0)
                    {
                        model.RenewalPrice = new double?(0.0);
                    }
                    else
                    {
                        model.RenewalPrice = car.UnitPrice;
                    }
                    // model.Btime and model.Etime must both be set, because .Value throws on null.
                    // DayNum counts the full days between them.
                    model.DayNum = new int?((model.Etime.Value - model.Btime.Value).Days);
                    // timeNum arrives on the model as a string and must parse as an int. For
                    // example, "2" times a price of 800 gives 1600.
                    model.Accounts = ((double)int.Parse(model.timeNum)) * ((double?)model.RenewalPrice);
                    // A null PaidNo compares unequal to 0.0 under lifted operators. So only an
                    // explicit 0 is replaced by the computed Accounts, and a null PaidNo stays
                    // null.
                    if (((double?)model.PaidNo) == 0.0)
                    {
                        model.PaidNo = model.Accounts;
                    }
                    model.CreateId = OperatorProvider.Instance.Current.Account;
                    model.CreateTime = new DateTime?(DateTime.Now);
                    model.OperationState = 1;
                    model.AuditState = 1;
                    model.OperateType = 1;                    
                    model.BType = car.BusinessType;
                    model.Upload = 1;
                    model.SourceType = 1;
                    model.OrderNum = model.Id;
                    // New records store Describe as an empty string rather than null.
                    if (model.Describe == null)
                    {
                        model.Describe = "";
                    }
                    car.EndTime = model.Etime;
                    car.UpdateTime = new DateTime?(DateTime.Now);
                    car.UpdateId = OperatorProvider.Instance.Current.Account;
                    car.Upload = 1;
                    Renvavex.Utility.Log.LogHelper.WriteLog(model.RenewalPlate + "充值操作,操作人:" + OperatorProvider.Instance.Current.Account + ",续费单价:" + model.RenewalPrice);
                    // Insert saves the record and the car together. Any result of 0 or less is
                    // reported as failure.
                    if (this.careffectiveLogic.Insert(model, car) <= 0)
                    {
                        return base.Error("對不起，操作失敗。", null);
                    }
                    return base.Success("恭喜您，操作成功。", null);
                }
                // flag marks the extend-existing path, so the write below uses Update instead of
                // Insert.
                bool flag = false;                
                model.RenewalPlate = car.PlateNo;                
                model.RenewalType = car.AverageType;
                if (car.AverageType == 0)
                {
                    model.RenewalPrice = new double?(0.0);
                }
                else
                {
                    model.RenewalPrice = car.UnitPrice;
                }
                // No Id posted: the request is treated as a first record, and the previous period
                // equals the submitted period.
                if (model.Id == null)
                {
                    model.Id = Guid.NewGuid().ToString().Replace("-", "");
                    model.Bltime = model.Btime;
                    model.Eltime = model.Etime;
                    model.CreateId = OperatorProvider.Instance.Current.Account;
                    model.CreateTime = new DateTime?(DateTime.Now);
                    model.DayNum = new int?((model.Etime.Value - model.Btime.Value).Days);
                    model.Accounts = ((double)int.Parse(model.timeNum)) * ((double?)model.RenewalPrice);
                    model.UpdateRemark = "延期时段:" + model.Btime.ToString() + "至" + model.Etime.ToString();
                }
                else
                {
                    // An Id was posted, so the stored record must exist: its fields are read
                    // without a null check. Its Btime and creator are kept, and the submitted
                    // Etime extends it.
                    Careffectivelog model2 = this.careffectiveLogic.Get(model.Id);
                    model.Id = model2.Id;
                    model.Bltime = model2.Btime;
                    model.Eltime = model2.Etime;
                    model.UpdateId = OperatorProvider.Instance.Current.Account;
                    model.UpdateTime = new DateTime?(DateTime.Now);
                    model.UpdateRemark = "延期时段:" + model2.Etime.ToString() + "至" + model.Etime.ToString();
                    model.Btime = model2.Btime;
                    model.CreateId = model2.CreateId;
                    model.CreateTime = model2.CreateTime;
                    if (model.Describe == null)
                    {
                        model.Describe = model2.Describe;
                    }
                    else
                    {
                        // A posted Describe is appended to the stored text after a space. If none
                        // is posted, the stored text is kept.
                        model.Describe = model2.Describe + " " + model.Describe;
                    }
                    // DayNum counts the days added beyond the stored Etime, not the whole period.
                    model.DayNum = new int?((model.Etime.Value - model2.Etime.Value).Days);
                    model.Accounts = ((double)int.Parse(model.timeNum)) * ((double?)model.RenewalPrice);
                    flag = true;
                    LogHelper.WriteLog(model.RenewalPlate + ",延期操作,延期范围:" + model2.Etime.ToString() + "至" + model.Etime.ToString() + ",操作人:" + OperatorProvider.Instance.Current.Account);
                }
                if (((double?)model.PaidNo) == 0.0)
                {
                    model.PaidNo = model.Accounts;
                }
                model.OperationState = 1;
                model.AuditState = 1;
                model.OperateType = 1;
                model.BType = car.BusinessType;
                model.Upload = 1;
                model.SourceType = 1;
                model.OrderNum = model.Id;
                car.EndTime = model.Etime;
                car.UpdateTime = new DateTime?(DateTime.Now);
                car.UpdateId = OperatorProvider.Instance.Current.Account;
                car.Upload = 1;
                int num = 0;
                // Insert is used on the new-record path, and Update when an existing record was
                // merged.
                if (!flag)
                {
                    num = this.careffectiveLogic.Insert(model, car);
                }
                else
                {
                    num = this.careffectiveLogic.Update(model, car);
                }
                if (num <= 0)
                {
                    return base.Error("對不起，操作失敗。", null);
                }
                return base.Success("恭喜您，操作成功。", null);
            }
            return base.Error("對不起，操作失敗。", null);
        }
        /// <summary>
        /// Edits an existing record in place: its period, paid amount and update remark. On success
        /// it stores a JSON snapshot of the updated record in FixCarLog with RecordType 2 and OType
        /// 2, which RenewalLog and its exports later list as a modification. Only the record is
        /// passed to Update; no car entity is sent.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult EForm(Careffectivelog model)
        {
            LogHelper.WriteLog("修改续费操作:" + Renvavex.Utility.Format.JsonHelper.ToJson(model));
            // The record is loaded by model.Id and must exist. Only the fields copied below
            // change; all others keep their stored values.
            Careffectivelog careffectivelog = this.careffectiveLogic.Get(model.Id);
            careffectivelog.Btime = model.Btime;
            careffectivelog.Etime = model.Etime;
            careffectivelog.PaidNo = model.PaidNo;
            careffectivelog.UpdateId = OperatorProvider.Instance.Current.Account;
            careffectivelog.UpdateTime = new DateTime?(DateTime.Now);
            careffectivelog.UpdateRemark = model.UpdateRemark;
            int num = this.careffectiveLogic.Update(careffectivelog);
            // The snapshot is written only after a successful update, so a failed edit leaves no
            // log entry. Its Content JSON is what PackagingData and ExportPackagingData later
            // deserialize.
            if (num > 0)
            {
                FixCarLog log = new FixCarLog
                {
                    Id = Guid.NewGuid().ToString().Replace("-", ""),
                    RecordType = 2,
                    PlateNo = careffectivelog.RenewalPlate,
                    RecordId = careffectivelog.Id,
                    Content = Renvavex.Utility.Format.JsonHelper.ToJson(careffectivelog),
                    UpdateId = OperatorProvider.Instance.Current.Account,
                    UpdateTime = DateTime.Now,
                    OType = 2
                };
                this.fixCarLogic.Insert(log);
            }
            if (num <= 0)
            {
                return base.Error("對不起，操作失敗。", null);
            }
            return base.Success("恭喜您，操作成功。", null);
        }
        /// <summary>
        /// Supplies the renewal form with defaults for the car whose Id is primaryKey. The car must
        /// exist, because its PlateNo is read without a null check.
        /// </summary>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            Careffectivelog careffectivelog = this.careffectiveLogic.GetCareffectivelog(primaryKey);
            ParkingFixCar car = this.parkingCarLogic.Get(primaryKey);
            var model = new CarEffectiveRecord();
            // The plate's latest in-record, if any, supplies InTime for display.
            Renvavex.Entity.PRecord.InOutRecord inRecord = dll.GetInRecord(car.PlateNo);
            // With an existing record, the suggested new period both starts and ends at that
            // record's Etime, formatted as yyyy-MM-dd HH:mm:ss. Bltime shows the record's Btime.
            if (careffectivelog != null)
            {
                model.Id = careffectivelog.Id;
                model.PlateNo = car.PlateNo;
                model.Btime = (((careffectivelog.Etime.ToString() == null) ? 
                    DateTime.Now.ToShortDateString() + " 00:00:00" : ((DateTime)careffectivelog.Etime).ToString("yyyy-MM-dd HH:mm:ss"))).Replace('/', '-');
                model.Eltime = (((careffectivelog.Etime.ToString() == null) ?
                    DateTime.Now.ToShortDateString() + " 00:00:00" : ((DateTime)careffectivelog.Etime).ToString("yyyy-MM-dd HH:mm:ss"))).Replace('/', '-');
                model.Bltime = (((careffectivelog.Btime.ToString() == null) ?
                    DateTime.Now.ToShortDateString() + " 00:00:00" : ((DateTime)careffectivelog.Btime).ToString("yyyy-MM-dd HH:mm:ss"))).Replace('/', '-');
            }
            else
            {
                // With no record, all three times default to today at 00:00. ToShortDateString
                // follows the server culture, and slashes are turned into dashes, so a
                // slash-separated short date comes out dash-separated.
                model.Id = "";
                model.PlateNo = car.PlateNo;
                model.Btime = (DateTime.Now.ToShortDateString() + " 00:00:00").Replace('/', '-');
                model.Eltime = (DateTime.Now.ToShortDateString() + " 00:00:00").Replace('/', '-');
                model.Bltime = (DateTime.Now.ToShortDateString() + " 00:00:00").Replace('/', '-');
            }
            // An existing in-record must carry an InTime, because .Value is read directly.
            if (inRecord != null)
            {
                model.InTime = inRecord.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }           
            string s = Renvavex.Utility.Format.JsonHelper.ToJson(model);
            return this.Content(s);
        }
        [HttpPost]
        public ActionResult GetRecord(string primaryKey)
        {
            Renvavex.Entity.FCar.Careffectivelog mode = this.careffectiveLogic.Get(primaryKey);
            string s = JsonHelper.ToJson(mode);
            return this.Content(s);
        }
        /// <summary>
        /// Paged list of renewal records. Every filter that is set adds one condition to a WHERE
        /// fragment, which starts with fixed conditions on BlackWhite, ISShow and BusinessType. The
        /// fragment is kept in Session["Searcher"] for Export and CareffectivePDF. The reply is
        /// LayPadding JSON holding the page rows and the total count.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string PlateNo, string Name,
            string BusinessType, string state, string OrgId, string Btime, string Etime,
            string begintime, string endtime, string PBtime, string PEtime, string AverageType, string CState)
        {
            // Cleared first, so if building the filter throws, the export actions find no search
            // rather than the previous one.
            Session["Searcher"] = null;
            int totalCount = 0;
            StringBuilder pars = new StringBuilder();
            pars.Append(" 1=1 and BlackWhite=1 and ISShow=1 and BusinessType!=7");
            // A value of "0" means any state. Other values pass through SqlNumber.
            if (state != "0")
            {
                pars.Append(string.Format(" and OperationState={0}", SqlNumber(state)));
            }
            // The test is against string.Empty, so a null PlateNo still adds a LIKE '%%'
            // condition, which matches any non-null plate.
            if (PlateNo != string.Empty)
            {
                // The same text is matched against both RenewalPlate and PlateNo.
                pars.Append(string.Format(" and (RenewalPlate like '%{0}%' or PlateNo like '%{0}%' )", SqlText(PlateNo)));
            }
            if (Name != string.Empty)
            {
                pars.Append(string.Format(" and Name like '%{0}%'", SqlText(Name)));
            }
            // BusinessType "0" or empty means any type. The fixed prefix already excludes type 7.
            if (BusinessType != "0" && BusinessType != string.Empty)
            {
                pars.Append(string.Format(" and BusinessType={0}", SqlNumber(BusinessType)));
            }
            if (OrgId != string.Empty)
            {
                // OrgId is matched as text against FullName, not as an id.
                pars.Append(string.Format(" and FullName like '%{0}%'", SqlText(OrgId)));
            }
            // Btime and Etime select records whose period overlaps the range: the record's Etime
            // must be on or after Btime, and its Btime on or before Etime. A record that starts
            // before the range and ends inside it still matches.
            if (Btime != string.Empty)
            {
                pars.Append(string.Format(" and Etime>='{0}'", SqlText(Btime)));
            }
            if (Etime != string.Empty)
            {
                pars.Append(string.Format(" and Btime<='{0}'", SqlText(Etime)));
            }
            // begintime and endtime bound the record's CreateTime, and PBtime and PEtime bound its
            // UpdateTime. Both use the B alias of the joined query.
            if(begintime != string.Empty)
            {
                pars.Append(string.Format(" and B.CreateTime>='{0}'", SqlText(begintime)));
            }
            if(endtime != string.Empty)
            {
                pars.Append(string.Format(" and B.CreateTime<='{0}'", SqlText(endtime)));
            }
            if(PBtime != string.Empty)
            {
                pars.Append(string.Format(" and B.UpdateTime>='{0}'", SqlText(PBtime)));
            }
            if(PEtime != string.Empty)
            {
                pars.Append(string.Format(" and B.UpdateTime<='{0}'", SqlText(PEtime)));
            }
            // AverageType "0" or empty means any rental type.
            if (AverageType != "0" && AverageType != "")
            {
                pars.Append(string.Format(" and B.RenewalType={0}", SqlNumber(AverageType)));
            }
            // CState "0" means any recycling state.
            if (CState != "0")
            {
                pars.Append(string.Format(" and RecyclingState={0}", SqlNumber(CState)));
            }
            // Stored before the query runs, so the export actions get this fragment even if the
            // query fails.
            Session["Searcher"] = pars.ToString();
            // totalCount is filled by reference with the number of matching rows across all pages.
            List<Careffectivelog> rows = careffectiveLogic.GetList(pageIndex, pageSize, pars.ToString(), ref totalCount);
            LayPadding<Careffectivelog> result = new LayPadding<Careffectivelog>()
            {
                result = true, //操作状态
                msg = "success", //提示信息
                list = rows,
                count = totalCount              
            };
            return Content(JsonHelper.ToJson(result));
        }

        /// <summary>
        /// Statistics list. It uses the same filters as Index except the creation and update
        /// ranges, and it also excludes rows whose Describe equals a fixed system text. All
        /// matching rows are returned at once rather than as a page.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult SIndex(int pageIndex, int pageSize, string PlateNo, string Name,
            string BusinessType, string state, string OrgId, string Btime, string Etime, string AverageType, string CState)
        {
            Session["StatisticalSearcher"] = null;
            // When neither date is given, the range defaults to the current month. On the 15th,
            // AddDays(1 - 15) goes back 14 days to the 1st at 00:00; one month later minus one
            // second gives 23:59:59 on the month's last day.
            if (Btime == string.Empty && Etime == string.Empty)
            {
                var topDatetime = DateTime.Now.AddDays(1 - DateTime.Now.Day).Date;
                Btime = topDatetime.ToString();
                Etime = topDatetime.AddMonths(1).AddSeconds(-1).ToString();
            }
            StringBuilder pars = new StringBuilder();
            // B.Describe is compared against a fixed text, so records created with exactly that
            // description are left out of the statistics.
            pars.Append(" 1=1 and BlackWhite=1 and ISShow=1 and B.Describe!='系統預設創建' and BusinessType!=7");
            if (state != "0")
            {
                pars.Append(string.Format(" and OperationState={0}", SqlNumber(state)));
            }
            if (PlateNo != string.Empty)
            {
                pars.Append(string.Format(" and (RenewalPlate like '%{0}%' or PlateNo like '%{0}%' )", SqlText(PlateNo)));
            }
            if (Name != string.Empty)
            {
                pars.Append(string.Format(" and Name like '%{0}%'", SqlText(Name)));
            }
            if (BusinessType != "0" && BusinessType != string.Empty)
            {
                pars.Append(string.Format(" and BusinessType={0}", SqlNumber(BusinessType)));
            }
            if (OrgId != string.Empty)
            {
                pars.Append(string.Format(" and FullName like '%{0}%'", SqlText(OrgId)));
            }
            // Only the lower bound reaches SQL here. The upper bound Etime is applied in memory
            // after the query.
            if (Btime != string.Empty)
            {
                pars.Append(string.Format(" and Etime>='{0}'", SqlText(Btime)));
            }
            if (AverageType != "0" && AverageType != "")
            {
                pars.Append(string.Format(" and B.RenewalType={0}", SqlNumber(AverageType)));
            }
            if (CState != "0")
            {
                pars.Append(string.Format(" and RecyclingState={0}", SqlNumber(CState)));
            }
            // Kept in Session["StatisticalSearcher"] for SExport and SCareffectivePDF. Those
            // actions repeat the in-memory Etime filter using the Etime they receive.
            Session["StatisticalSearcher"] = pars.ToString();
            List<Careffectivelog> ResList = careffectiveLogic.StatisticalGetList(pars.ToString());
            if (ResList.Count > 0)
            {
                // When only Btime was given, the upper bound falls back to the end of the current
                // month, computed as above.
                if (Etime == string.Empty)
                {
                    Etime = DateTime.Now.AddDays(1 - DateTime.Now.Day).Date.AddMonths(1).AddSeconds(-1).ToString();
                }
                // Keeps rows whose Btime is before Etime, the second half of the overlap test. The
                // final OrderBy is a stable sort, so rows come out ordered by FinaceName, and rows
                // with equal FinaceName keep the descending-Btime order from the step before.
                List<Careffectivelog> rows = ResList.Where(t => t.Btime < Convert.ToDateTime(Etime)).OrderByDescending(t => t.Btime).OrderBy(t => t.FinaceName).ToList();
                LayPadding<Careffectivelog> result = new LayPadding<Careffectivelog>()
                {
                    result = true, //操作状态
                    msg = "success", //提示信息
                    list = rows,
                    count = rows.Count
                };
                return Content(JsonHelper.ToJson(result));
            }
            // With no rows, the action returns the view instead of LayPadding JSON, so an empty
            // result reaches the caller as HTML.
            return View();
        }

        /// <summary>
        /// Paged history of every record whose IId is recordId. It skips the fixed visibility
        /// conditions used by Index and does not touch Session.
        /// </summary>
        [HttpPost]
        public ActionResult RecordInfo(int pageIndex, int pageSize, string recordId)
        {
            int totalCount = 0;
            StringBuilder pars = new StringBuilder();
            pars.Append(" 1=1");            
            pars.Append(string.Format(" and IId='{0}'", SqlText(recordId)));
            List<Careffectivelog> rows = careffectiveLogic.GetList(pageIndex, pageSize, pars.ToString(), ref totalCount);
            LayPadding<Careffectivelog> result = new LayPadding<Careffectivelog>()
            {
                result = true, //操作状态
                msg = "success", //提示信息
                list = rows,
                count = totalCount
            };
            return Content(JsonHelper.ToJson(result));
        }

        /// <summary>
        /// Paged list of FixCarLog entries with RecordType 2, such as those written by EForm and
        /// Delete. Each entry is expanded into display rows, and the filter is kept in
        /// Session["RenewalLogExport"] for RenewalLogExport and RenewalLogPDF.
        /// </summary>
        [HttpPost]
        public ActionResult RenewalLog(int page, int limit, string Btime, string Etime, string PlateNo,string OType)
        {
            StringBuilder pars = new StringBuilder();
            List<Careffectivelog> ComResList = new List<Careffectivelog>();
            Session["RenewalLogExport"] = null;
            // With no date and no plate given, Btime defaults to the current moment, so only
            // entries whose UpdateTime is at or after now match.
            if (Btime == string.Empty && Etime == string.Empty && PlateNo == string.Empty)
            {
                Btime = DateTime.Now.ToString();
            }
            pars.Append(" 1=1 and RecordType=2");
            if (Btime != string.Empty)
            {
                pars.Append(string.Format(" and UpdateTime>='{0}'", SqlText(Btime)));
            }
            if (Etime != string.Empty)
            {
                // Etime is an exclusive upper bound here, unlike the inclusive bounds in Index.
                pars.Append(string.Format(" and UpdateTime<'{0}'", SqlText(Etime)));
            }
            if (PlateNo != string.Empty)
            {
                pars.Append(string.Format(" and PlateNo LIKE  '%{0}%'", SqlText(PlateNo)));
            }
            // OType "0" means every operation type. ExportPackagingData shows 1 as add and 2 as
            // modify, with any other value shown as delete.
            if(OType != "0")
            {
                pars.Append(string.Format(" and OType={0}", SqlNumber(OType)));
            }
            Session["RenewalLogExport"] = pars.ToString();
            int totalCount = 0;
            // page and limit go straight to the paged query. totalCount counts log entries, not
            // output rows.
            List<FixCarLog> ResList = fixCarLogic.GetFixCarLogList(page, limit, ref totalCount, pars.ToString());
            if (ResList.Count > 0)
            {
                foreach (FixCarLog log in ResList)
                {
                    // Each entry yields a row labelled "新" built from its own snapshot. When
                    // GetFixCarLogRecord finds an entry for the same RecordId and this entry's
                    // UpdateTime, a row labelled "舊" is added from that snapshot, so one entry
                    // gives one or two rows.
                    Careffectivelog res = PackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(log.Content), "新", log);
                    ComResList.Add(res);
                    FixCarLog mode = fixCarLogic.GetFixCarLogRecord(log.RecordId, log.UpdateTime.ToString());
                    if (mode != null)
                    {
                        Careffectivelog mRes = PackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(mode.Content), "舊", mode);
                        ComResList.Add(mRes);
                    }
                }
            }
            // count is the number of log entries from the paged query, so data can hold up to
            // twice as many rows.
            ExcelPadding<Careffectivelog> table = new ExcelPadding<Careffectivelog>()
            {
                msg = "success", //提示信息
                data = ComResList,
                count = totalCount
            };
            return Content(JsonHelper.ToJson(table));
        }
        /// <summary>
        /// Flattens a deserialized snapshot into a display row by reusing fields. Id carries the
        /// label passed as DataType, Upload carries the log's OType, and UpdateRemark joins
        /// Describe and UpdateRemark with a space. Plate, operator and time come from the log
        /// entry, not from the snapshot.
        /// </summary>
        public Careffectivelog PackagingData(Renvavex.Entity.FCar.Careffectivelog md, string DataType, FixCarLog mode)
        {
            return new Careffectivelog
            {
                Id = DataType,
                RenewalPlate = mode.PlateNo,
                PaidNo = md.PaidNo,
                Btime = md.Btime,
                Etime = md.Etime,
                OperationState = md.OperationState,
                UpdateId = mode.UpdateId,
                UpdateTime = mode.UpdateTime,
                UpdateRemark = md.Describe + " " + md.UpdateRemark,
                Upload = mode.OType
            };
        }

        /// <summary>
        /// Export variant of PackagingData. It adds RenewalPrice, writes the state as text into
        /// RecyclingState and the operation name into FinaceRemark, and keeps UpdateRemark without
        /// Describe.
        /// </summary>
        public Careffectivelog ExportPackagingData(Renvavex.Entity.FCar.Careffectivelog md, string DataType, FixCarLog mode)
        {
            Careffectivelog res = new Careffectivelog();
            res.Id = DataType;
            res.RenewalPlate = mode.PlateNo;
            res.PaidNo = md.PaidNo;
            res.RenewalPrice = md.RenewalPrice;
            res.Btime = md.Btime;
            res.Etime = md.Etime;
            // OperationState 1 is shown as valid. Any other value, including null, is shown as
            // invalid.
            if (md.OperationState == 1)
            {
                res.RecyclingState = "有效";
            }
            else
            {
                res.RecyclingState = "無效";
            }
            res.UpdateId = mode.UpdateId;
            res.UpdateTime = mode.UpdateTime;
            res.UpdateRemark = md.UpdateRemark;
            // OType 1 maps to add and 2 to modify. Every other value, including 3, falls back to
            // delete.
            string O = "删除";
            if (mode.OType == 1)
            {
                O = "新增";
            }
            else if (mode.OType == 2)
            {
                O = "修改";
            }
            res.FinaceRemark = O;
            return res;
        }

        /// <summary>
        /// Returns every row matching the last Index search, unpaged, as ExcelPadding JSON with
        /// code 0. With no stored search or no rows, it returns the plain success message instead
        /// of data, so the caller must tell the two reply shapes apart. Any exception becomes the
        /// error message.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Export()
        {
            try
            {
                if (Session["Searcher"] != null)
                {
                    string Searcher = Session["Searcher"].ToString();
                    // The stored fragment is run without paging, so this covers every page of the
                    // on-screen result.
                    List<Careffectivelog> ResList = careffectiveLogic.GetList(Searcher);
                    if (ResList.Count > 0)
                    {

                        ExcelPadding<Careffectivelog> table = new ExcelPadding<Careffectivelog>()
                        {
                            code = 0,
                            msg = "success", //提示信息
                            data = ResList,
                            count = ResList.Count
                        };
                        return Content(JsonHelper.ToJson(table));
                    }
                    else
                    {
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception e)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// Spreadsheet counterpart of SIndex. It reruns the stored statistics fragment, then
        /// applies the same Etime filter and ordering in memory; an empty Etime falls back to the
        /// end of the current month.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult SExport(string Etime)
        {
            try
            {
                if (Session["StatisticalSearcher"] != null)
                {
                    string Searcher = Session["StatisticalSearcher"].ToString();
                    List<Careffectivelog> ResList = careffectiveLogic.StatisticalGetList(Searcher);
                    if (ResList.Count > 0)
                    {
                        if (Etime == string.Empty)
                        {
                            Etime = DateTime.Now.AddDays(1 - DateTime.Now.Day).Date.AddMonths(1).AddSeconds(-1).ToString();
                        }
                        // Same filter and stable ordering as SIndex, so the export rows match the
                        // on-screen statistics list when the same Etime is passed.
                        List<Careffectivelog> rows = ResList.Where(t => t.Btime < Convert.ToDateTime(Etime)).OrderByDescending(t => t.Btime).OrderBy(t => t.FinaceName).ToList();
                        ExcelPadding<Careffectivelog> table = new ExcelPadding<Careffectivelog>()
                        {
                            code = 0,
                            msg = "success", //提示信息
                            data = rows,
                            count = rows.Count
                        };
                        return Content(JsonHelper.ToJson(table));
                    }
                    else
                    {
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception e)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// Builds a landscape A4 PDF of the last Index search. It holds a title row spanning 13
        /// columns, a 13-cell header, one row per record and a totals row. The file is written
        /// under ~/Uploads/PDF, rewritten through PdfStamper, then sent from disk. Btime and Etime
        /// only label the title.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public FileResult CareffectivePDF(string Etime, string Btime)
        {
            //生成pdf
            Document doc = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);
            string path = Server.MapPath("~/Uploads/PDF/");
            // The file name carries a timestamp down to ten-thousandths of a second. The "yyy"
            // year pattern prints at least three digits, which for four-digit years is the full
            // year.
            string Tpath = "車輛续费記錄信息表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            path = path + Tpath;
            // FileMode.Create overwrites any file with the same name. The stream must stay open
            // until doc.Close has run.
            FileStream fs = new FileStream(path, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(doc, fs);
            // The font file comes from ConfigComon.PdfFont and is used with Identity-H encoding so
            // the Chinese headers and data can be drawn. The last argument turns embedding off.
            BaseFont TitleBF = BaseFont.CreateFont(ConfigComon.PdfFont, "Identity-H", false);
            iTextSharp.text.Font titleK = new iTextSharp.text.Font(TitleBF, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentK = new iTextSharp.text.Font(TitleBF, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentW = new iTextSharp.text.Font(TitleBF, 8);
            doc.Open();
            // PdfPTable fills cells left to right and starts a new row after 13 cells. Every row
            // below supplies exactly 13 cells, which keeps the columns aligned.
            PdfPTable table = new PdfPTable(13);
            string dataTime = string.Empty;
            if (Btime != string.Empty && Etime != string.Empty)
            {
                dataTime = Btime + "-" + Etime;
            }
            // The title cell spans all 13 columns. dataTime is added only when both dates are
            // non-empty.
            PdfPCell cell = new PdfPCell(new Phrase("車輛續費記錄" + dataTime, titleK));
            cell.Colspan = 13;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.PaddingBottom = 6;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("車牌號碼", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            // Vertical alignment 5 is iText's middle alignment. The same alignment and padding are
            // repeated for every cell.
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("姓名", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("公司機構", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("類型", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("單價", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("續費金額", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("有效起始時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("有效结束時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("創建人", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("創建時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("修改人", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("修改時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("備註", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            // Without a stored search, the PDF holds only the title and the header.
            if (Session["Searcher"] != null)
            {
                double Account = 0;
                double PaidAccount = 0;
                string Searcher = Session["Searcher"].ToString();
                // The whole result of the stored fragment is listed, not just the page shown on
                // screen.
                List<Careffectivelog> ResList = careffectiveLogic.GetList(Searcher);
                if (ResList.Count > 0)
                {
                    foreach (Careffectivelog em in ResList)
                    {
                        cell = new PdfPCell(new Phrase(em.RenewalPlate, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.CName, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.FullName == null ? "" : em.FullName.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.BusinessName, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.RenewalPrice.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        // A null RenewalPrice prints as an empty string and counts as 0 in the
                        // sum. For example, prices 500, null and 300 total 800.
                        Account += Convert.ToDouble(em.RenewalPrice.ToString() == "" ? "0" : em.RenewalPrice.ToString());

                        cell = new PdfPCell(new Phrase(em.PaidNo.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        // PaidNo is summed the same way to give the paid-amount total.
                        PaidAccount += Convert.ToDouble(em.PaidNo.ToString()==""?"0": em.PaidNo.ToString());

                        cell = new PdfPCell(new Phrase(em.Btime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.Etime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.CreateId, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.CreateTime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.UpdateId, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.UpdateTime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.Describe, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                    }

                    // Totals row of 13 cells: a label, the record count, a blank, a total label,
                    // the price sum under the unit-price column, the paid sum under the amount
                    // column, then seven blanks.
                    cell = new PdfPCell(new Phrase("總條數", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(ResList.Count.ToString(), contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("合計", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(Account.ToString(), contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(PaidAccount.ToString(), contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", contentW));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);
                }
            }
            // The document must be closed before its file stream, so that iText finishes writing
            // the PDF into the file.
            doc.Add(table);
            doc.Close();
            fs.Close();
            // The finished file is read back and passed through PdfStamper with form flattening
            // into memory. The result is then written over the same path.
            PdfReader reader = new PdfReader(path);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, ms);
            stamper.FormFlattening = true;
            stamper.Close();
            reader.Close();
            byte[] data = ms.ToArray();
            FileStream fs2 = new FileStream(path, FileMode.Create, FileAccess.Write);
            fs2.Write(data, 0, data.Length);
            fs2.Flush();
            fs2.Close();
            // The file is served from disk and remains in the uploads folder afterwards. The
            // download name is URL-encoded because it contains Chinese text.
            return File(path, "application/pdf", Url.Encode(Tpath));
        }

        /// <summary>
        /// PDF of the statistics search stored by SIndex, in 11 columns. It adds a running serial
        /// number, the rental type name and the monthly price. It applies the same Etime filter and
        /// ordering as SIndex and SExport.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public FileResult SCareffectivePDF(string Etime, string Btime)
        {
            //生成pdf
            Document doc = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);
            string path = Server.MapPath("~/Uploads/PDF/");
            string Tpath = "車輛续费統計信息表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            path = path + Tpath;
            FileStream fs = new FileStream(path, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(doc, fs);
            BaseFont TitleBF = BaseFont.CreateFont(ConfigComon.PdfFont, "Identity-H", false);
            iTextSharp.text.Font titleK = new iTextSharp.text.Font(TitleBF, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentK = new iTextSharp.text.Font(TitleBF, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentW = new iTextSharp.text.Font(TitleBF, 8);
            doc.Open();
            // 11 columns. The title, each data row and the totals row each fill exactly 11 cells.
            PdfPTable table = new PdfPTable(11);
            string dataTime = string.Empty;
            if (Btime != string.Empty && Etime != string.Empty)
            {
                dataTime = Btime + "-" + Etime;
            }
            PdfPCell cell = new PdfPCell(new Phrase("車輛續費記錄" + dataTime, titleK));
            cell.Colspan = 11;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.PaddingBottom = 6;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("序号", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("車牌號碼", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("姓名", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("车位号", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("公司機構", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("停車類型", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("月租種類", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("單價(月)", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("有效起始时间", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("有效结束时间", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("備註", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            if (Session["StatisticalSearcher"] != null)
            {
                double Account = 0;
                string Searcher = Session["StatisticalSearcher"].ToString();
                List<Careffectivelog> ResList = careffectiveLogic.StatisticalGetList(Searcher);
                if (ResList.Count > 0)
                {
                    // Same fallback as SIndex: an empty Etime means the end of the current month.
                    if (Etime == string.Empty)
                    {
                        Etime = DateTime.Now.AddDays(1 - DateTime.Now.Day).Date.AddMonths(1).AddSeconds(-1).ToString();
                    }
                    // When this filter leaves no rows, the table keeps only its title and header.
                    List<Careffectivelog> rows = ResList.Where(t => t.Btime < Convert.ToDateTime(Etime)).OrderByDescending(t => t.Btime).OrderBy(t => t.FinaceName).ToList();
                    if (rows.Count > 0)
                    {
                        // Serial numbers start at 1 and follow the sorted order.
                        int count = 1;
                        foreach (Careffectivelog em in rows)
                        {
                            cell = new PdfPCell(new Phrase(count.ToString(), contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);
                            count++;
                            cell = new PdfPCell(new Phrase(em.RenewalPlate, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            cell = new PdfPCell(new Phrase(em.CName, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            // FinaceRemark fills the column headed as the parking space number.
                            cell = new PdfPCell(new Phrase(em.FinaceRemark, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            cell = new PdfPCell(new Phrase(em.FullName == null ? "" : em.FullName.ToString(), contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            cell = new PdfPCell(new Phrase(em.BusinessName, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(em.AveragerentalName, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(em.RenewalPrice.ToString(), contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);
                            // Only RenewalPrice is summed here. A null price counts as 0.
                            Account += Convert.ToDouble(em.RenewalPrice.ToString() == "" ? "0" : em.RenewalPrice.ToString());

                            cell = new PdfPCell(new Phrase(em.Btime.ToString(), contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            cell = new PdfPCell(new Phrase(em.Etime.ToString(), contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                            cell = new PdfPCell(new Phrase(em.Describe, contentW));
                            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                            cell.VerticalAlignment = 5;
                            cell.Padding = 5;
                            table.AddCell(cell);

                        }

                        // Totals row of 11 cells: a label, the count, four blanks, the total label
                        // in column 7, the price sum under the monthly price column, then three
                        // blanks.
                        cell = new PdfPCell(new Phrase("總條數", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(rows.Count.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("合計", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(Account.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase("", contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }
                }
            }
            // Same close, flatten and rewrite sequence as CareffectivePDF.
            doc.Add(table);
            doc.Close();
            fs.Close();
            PdfReader reader = new PdfReader(path);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, ms);
            stamper.FormFlattening = true;
            stamper.Close();
            reader.Close();
            byte[] data = ms.ToArray();
            FileStream fs2 = new FileStream(path, FileMode.Create, FileAccess.Write);
            fs2.Write(data, 0, data.Length);
            fs2.Flush();
            fs2.Close();
            return File(path, "application/pdf", Url.Encode(Tpath));
        }

        /// <summary>
        /// Unpaged export of the last RenewalLog filter, expanded into new and old rows with
        /// ExportPackagingData. Here count is the number of output rows, whereas RenewalLog counts
        /// log entries.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult RenewalLogExport()
        {
            try
            {
                if (Session["RenewalLogExport"] != null)
                {
                    InOutRecordLogic carLogic = new InOutRecordLogic();
                    List<FixCarLog> ResList = fixCarLogic.GetFixCarLogList(Session["RenewalLogExport"].ToString());
                    if (ResList.Count > 0)
                    {
                        List<Careffectivelog> ComResList = new List<Careffectivelog>();
                        foreach (FixCarLog log in ResList)
                        {
                            // Same pairing as RenewalLog, but rows carry the export fields: price,
                            // state text and operation name.
                            Careffectivelog res = ExportPackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(log.Content), "新", log);
                            ComResList.Add(res);
                            FixCarLog mode = fixCarLogic.GetFixCarLogRecord(log.RecordId, log.UpdateTime.ToString());
                            if (mode != null)
                            {
                                Careffectivelog mRes = ExportPackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(mode.Content), "舊", mode);
                                ComResList.Add(mRes);
                            }
                        }
                        ExcelPadding<Careffectivelog> table = new ExcelPadding<Careffectivelog>()
                        {
                            msg = "success", //提示信息
                            data = ComResList,
                            count = ComResList.Count
                        };

                        return Content(JsonHelper.ToJson(table));
                    }
                    else
                    {
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception e)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// PDF of the last RenewalLog filter in 11 columns, with rows built the same way as in
        /// RenewalLogExport. Btime, Etime and OType only shape the title.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public FileResult RenewalLogPDF(string Etime, string Btime,string OType)
        {
            //生成pdf
            Document doc = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);
            string path = Server.MapPath("~/Uploads/PDF/");
            string Tpath = "續期操作記錄表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            path = path + Tpath;
            FileStream fs = new FileStream(path, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(doc, fs);
            BaseFont TitleBF = BaseFont.CreateFont(ConfigComon.PdfFont, "Identity-H", false);
            iTextSharp.text.Font titleK = new iTextSharp.text.Font(TitleBF, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentK = new iTextSharp.text.Font(TitleBF, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font contentW = new iTextSharp.text.Font(TitleBF, 8);
            doc.Open();
            PdfPTable table = new PdfPTable(11);
            string dataTime = string.Empty;
            if (Btime != string.Empty && Etime != string.Empty)
            {
                string DataType = string.Empty;
                // An OType outside 1 to 3 leaves the label empty, which puts "()" in the title.
                switch (OType)
                {
                    case "1": DataType = "新增"; break;
                    case "2": DataType = "修改"; break;
                    case "3":DataType = "删除";break;
                }
                dataTime = Btime + "-" + Etime + "(" + DataType + ")";
            }
            PdfPCell cell = new PdfPCell(new Phrase("續期操作記錄表" + dataTime, titleK));
            cell.Colspan = 11;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.PaddingBottom = 6;
            table.AddCell(cell);

            // The first header is blank. That column holds the new/old label carried in Id.
            cell = new PdfPCell(new Phrase("", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作人", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("車牌號碼", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("單價", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("續費金額", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("續費起始時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("續費截止時間", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("續期狀態", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("備註", contentW));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            if (Session["RenewalLogExport"] != null)
            {
                List<FixCarLog> ResList = fixCarLogic.GetFixCarLogList(Session["RenewalLogExport"].ToString());
                if (ResList.Count > 0)
                {
                    List<Careffectivelog> ComResList = new List<Careffectivelog>();
                    foreach (FixCarLog log in ResList)
                    {
                        Careffectivelog res = ExportPackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(log.Content), "新", log);
                        ComResList.Add(res);
                        FixCarLog mode = fixCarLogic.GetFixCarLogRecord(log.RecordId, log.UpdateTime.ToString());
                        if (mode != null)
                        {
                            Careffectivelog mRes = ExportPackagingData(Renvavex.Utility.Format.JsonHelper.ToObject<Careffectivelog>(mode.Content), "舊", mode);
                            ComResList.Add(mRes);
                        }
                    }
                    foreach (Careffectivelog em in ComResList)
                    {
                        cell = new PdfPCell(new Phrase(em.Id, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.FinaceRemark, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.UpdateId, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.UpdateTime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.RenewalPlate, contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        // A null RenewalPrice is turned into an empty string here explicitly.
                        // PaidNo, Btime and Etime rely on nullable ToString, which also gives an
                        // empty string for null.
                        cell = new PdfPCell(new Phrase(em.RenewalPrice==null?"":em.RenewalPrice.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.PaidNo.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.Btime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.Etime.ToString(), contentW));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        // RecyclingState and FinaceRemark hold the text that ExportPackagingData
                        // placed there, not their stored meanings.
                        cell = new PdfPCell(new Phrase(em.RecyclingState, contentW));
                        cell.HorizontalAlignment = 1; 
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(em.UpdateRemark, contentW));
                        cell.HorizontalAlignment = 1; 
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }
                }
            }
            doc.Add(table);
            doc.Close();
            fs.Close();
            PdfReader reader = new PdfReader(path);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, ms);
            stamper.FormFlattening = true;
            stamper.Close();
            reader.Close();
            byte[] data = ms.ToArray();
            FileStream fs2 = new FileStream(path, FileMode.Create, FileAccess.Write);
            fs2.Write(data, 0, data.Length);
            fs2.Flush();
            fs2.Close();
            return File(path, "application/pdf", Url.Encode(Tpath));
        }

        /// <summary>
        /// 删除车辆续费记录信息
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // primaryKey packs three parts separated by '#': the record Id, the car Id, and a
            // timestamp such as yyyy-MM-ddTHH:mm:ss, whose 'T' is replaced by a space before
            // parsing. A key with fewer than three parts throws IndexOutOfRangeException.
            string[] ks = primaryKey.Split('#');
            var Res = 0;
            // Deletion goes ahead only when the lookup for this car and timestamp returns null.
            // Otherwise Res stays 0, nothing is changed, and the error reply is returned.
            if (this.careffectiveLogic.GetCareffectivelog(ks[1], Convert.ToDateTime(ks[2].Replace('T', ' '))) == null)
            {
                // UpdateState receives the record Id and the operator account. The record is still
                // loaded by that Id further down to build the snapshot.
                Res = this.careffectiveLogic.UpdateState(ks[0],OperatorProvider.Instance.Current.Account);
                if (Res > 0)
                {
                    ParkingCarLogic carLogic = new ParkingCarLogic();
                    // After the state change, the car's EndTime is reset from the record the
                    // single-argument lookup now returns for the car.
                    Careffectivelog Cc = this.careffectiveLogic.GetCareffectivelog(ks[1]);
                    if (Cc != null)
                    {
                        carLogic.UpdateEndTime(ks[1], (DateTime)Cc.Etime);
                    }
                    else
                    {
                        // With no record left, converting today's short date string back gives
                        // today at midnight.
                        carLogic.UpdateEndTime(ks[1], Convert.ToDateTime(DateTime.Now.ToShortDateString()));
                    }
                }
                // The snapshot is written with OType 3 whenever the guard lookup returned null,
                // whether or not UpdateState succeeded. Get must find the record, or this step
                // throws.
                Renvavex.Entity.FCar.Careffectivelog careffectivelog = this.careffectiveLogic.Get(ks[0]);
                FixCarLog log = new FixCarLog
                {
                    Id = Guid.NewGuid().ToString().Replace("-", ""),
                    RecordType = 2,
                    PlateNo = careffectivelog.RenewalPlate,
                    RecordId = careffectivelog.Id,
                    Content = Renvavex.Utility.Format.JsonHelper.ToJson(careffectivelog),
                    UpdateId = OperatorProvider.Instance.Current.Account,
                    UpdateTime = DateTime.Now,
                    OType =3
                };
                this.fixCarLogic.Insert(log);
            }
            // Only Res decides the reply. The result of the snapshot insert does not affect it.
            if (Res <= 0)
            {
                return Error("對不起，操作失敗。", null);
            }
            return Success("恭喜您，操作成功。", null);
        }
    }
}
