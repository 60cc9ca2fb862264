/*
 * Offers a test page and two POST endpoints for FuzzyExecutor plate matching. One reports the
 * similarity score of two plate strings, and the other finds the in-lot record that best matches a
 * plate at a given threshold and reports its plate, entry time and similarity.
 */
using Renvavex.Bll.Fuzzy;
using Renvavex.Generic.Model;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    public class FuzzyTestController : BaseController
    {
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return this.View();
        }

        [HttpPost]
        public object GetSimilarityScore(GetSimilarityScoreRequest request)
        {
            var dsc = FuzzyExecutor.GetSimilarityScore(request.plate1, request.plate2);

            return Success($"相似度　{dsc}");
        }

        [HttpPost]
        public object GetTopMatchedPlate(GetTopMatchedPlateRequest request)
        {
            var record = FuzzyExecutor.GetTopMatchedInOutRecord(request.plateToSearch, request.threshold);
            // A null result means no in-lot vehicle met the threshold, which is returned as an
            // error message.
            if (record == null)
            {
                return Error($"沒有找到符合條件的在場車輛");
            }

            return Success($"找到車輛 {record.InPlate} / 於 {record.InTime} 進場 / 相似度 {record.InOutSimilar}");
        }
    }
}
