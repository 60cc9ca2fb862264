/*
 * Serves the Highways reservation list as a paged JSON search over ParkingFixCar records. The POST
 * Index builds SqlSugar conditional models, keeps them in Session["ReservationSearcher"] and
 * passes them to ParkingCarLogic, which returns one page plus the total match count.
 */
using Renvavex.Entity.FCar;
using Renvavex.Logic.FCar;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.Highways.Controllers
{
    [LoginChecked]
    public class ReservationController : WebUI.Controllers.BaseController
    {
        #region 参数定义

        ParkingCarLogic parkingCarLogic;

        BusinessTypeLogic businessTypeLogic;
        #endregion
        #region 视图
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        public ReservationController()
        {
            businessTypeLogic = new BusinessTypeLogic();
            parkingCarLogic = new ParkingCarLogic();
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string PlateNo)
        {
            Session["ReservationSearcher"] = null;
            int totalsize = 0;
            List<IConditionalModel> conditionalModels = new List<IConditionalModel>();
            // Every search keeps ISShow equal to "1" and BusinessType equal to "7". The plate
            // filter is added only when PlateNo is not the empty string, and it uses a Like match.
            conditionalModels.Add(new ConditionalModel() { FieldName = "ISShow", ConditionalType = ConditionalType.Equal, FieldValue = "1" });
            conditionalModels.Add(new ConditionalModel() { FieldName = "BusinessType", ConditionalType = ConditionalType.Equal, FieldValue = "7" });
            if (PlateNo != string.Empty)
            {
                conditionalModels.Add(new ConditionalModel() { FieldName = "PlateNo", ConditionalType = ConditionalType.Like, FieldValue = PlateNo });
            }

            // The condition list itself is stored in the session, unlike StaggerController, which
            // stores a SQL string.
            Session["ReservationSearcher"] = conditionalModels;
            // totalsize is filled by reference with the full match count and returned as count,
            // while list holds only the requested page.
            List<ParkingFixCar> GateList = parkingCarLogic.GetList(pageIndex, pageSize, conditionalModels, ref totalsize);
            // LayPadding carries the rows in list together with result true, which is a different
            // shape from the data field of ExcelPadding.
            LayPadding<ParkingFixCar> layPadding = new LayPadding<ParkingFixCar>
            {
                result = true,
                msg = "success",
                list = GateList,
                count = totalsize
            };
            return Content(JsonHelper.ToJson(layPadding));
        }

        #endregion
    }
}
