/*
 * Serves the fixed-car pages: listing, creating, editing, disabling and re-enabling car records,
 * bulk import from Excel, traffic statistics built from in/out records, an operation-log view, and
 * JSON and PDF exports. Each list action builds its filter and stores it in Session before
 * querying, and the matching export reads that stored filter back. The list must therefore be
 * requested in the same session before its export: Index feeds Export and CarInfoPDF through
 * "Searcher", FixTraffic feeds TrafficExport through "TrafficExport", and FCarLog feeds
 * FCarLogExport and FCarLogPDF through "FCarLogExport". Car writes go through ParkingCarLogic.
 * Creations and imports add a Careffectivelog row, while edits, deletes and enables add a
 * FixCarLog JSON snapshot. PackagingData and ExportPackagingData turn business-type, organisation
 * and rental-type ids in those snapshots into names, using lookup lists loaded once per request.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.FCar;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.Sys;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Files;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using ExcelDataReader;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Renvavex.CMS;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Enum;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    /// <summary>
    /// 固定车信息管理控制器
    /// </summary>
    [LoginChecked(true)]
    public class CarInfoController : BaseController
    {
        #region 请求处理
        /// <summary>
        /// Main data access for ParkingFixCar rows, shared by the list, exports, form save, state
        /// changes and both imports.
        /// </summary>
        private ParkingCarLogic parkingCarLogic;
        /// <summary>
        /// Resolves organisation names to ids, and lets the imports create organisations whose
        /// names are not yet stored before rows are matched against them.
        /// </summary>
        private SysOrganizeLogic organizeLogic;
        private BusinessTypeLogic businessTypeLogic;
        /// <summary>
        /// Store for FixCarLog snapshots: written after edit, delete and enable, and read back by
        /// the log list, its export and its PDF.
        /// </summary>
        private FixCarLogLogic fixCarLogic;
        /// <summary>
        /// Supplies the rental-type list whose Id values are matched against a car's AverageType
        /// when log rows are given readable names.
        /// </summary>
        public AverageRentalLogic averageRentalLogic;
        /// <summary>
        /// Used only by CheckPlateNo; the traffic actions declare a local InOutRecordLogic with the
        /// same name, which hides this field inside those methods.
        /// </summary>
        private InOutRecordLogic dll;
        /// <summary>
        /// 方法
        /// </summary>
        public CarInfoController()
        {
            // Each controller instance gets its own set of logic objects; no state is kept between
            // requests except what the actions put in Session.
            parkingCarLogic = new ParkingCarLogic();
            organizeLogic = new SysOrganizeLogic();
            businessTypeLogic = new BusinessTypeLogic();
            fixCarLogic = new FixCarLogLogic();
            averageRentalLogic = new AverageRentalLogic();
            dll = new InOutRecordLogic();
        }

        /// <summary>
        /// 数据列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            // Only renders the page; the grid data comes from the POST overload of Index.
            return View();
        }



        /// <summary>
        /// 操作日誌
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult FCarLog()
        {
            // Only renders the page; the log rows come from the POST overload of FCarLog.
            return View();
        }

        /// <summary>
        /// 详细
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Detail()
        {
            // Renders the detail view; no data is loaded here.
            return View();
        }

        /// <summary>
        /// 表单
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {           
            // Passes the FixCarEdit setting to the view; CheckPlateNo compares the same setting
            // with "2" to decide whether a plate change is blocked while the car is parked.
            ViewBag.FixCarEdit = SettingHelper.GetXmlFileNodeValue("FixCarEdit");
            return View();
        }
        #endregion
        #region 获取数据
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(string PlateNo, string Name, string Phone,string BusinessType, string state, string OrgId, string BlackWhite,string AverageType,string PlaceNum, int pageIndex = -1, int pageSize = -1,int page=-1,int limit=-1)
        {
            // The stored filter is cleared first and written again once built, so Export and
            // CarInfoPDF pick up the filter of the most recent list request in this session.
            Session["Searcher"] = null;
            // Falls back to page/limit only when neither pageIndex nor pageSize was sent, because
            // both default to -1. Example: page=2, limit=20 gives pageIndex 2 and pageSize 20. If
            // just one of the pair is sent, the other stays -1.
            if (pageIndex==-1&&pageSize==-1)
            {
                pageIndex=page;
                pageSize=limit;
            }            
            int totalCount = 0;
            List<IConditionalModel> list = new List<IConditionalModel>();
            // These two conditions are added on every request: only rows with ISShow equal to 1,
            // and never business type 7. A later BusinessType Equal condition narrows the result
            // further.
            list.Add(new ConditionalModel()
            {
                FieldName = "ISShow",
                ConditionalType = ConditionalType.Equal,
                FieldValue = "1"
            });
            list.Add(new ConditionalModel()
            {
                FieldName = "BusinessType",
                ConditionalType = ConditionalType.NotIn,
                FieldValue = "7"
            });
            // "0" acts as "all" for state, BlackWhite and AverageType, and BusinessType treats
            // both "0" and empty that way. Example: state="2" adds RecyclingState = 2.
            if (state != "0")
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "RecyclingState",
                    ConditionalType = ConditionalType.Equal,
                    FieldValue = state
                });
            }
            // Free-text fields use Like, so partial input matches. An empty string adds no
            // condition.
            if (PlateNo != string.Empty)
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "PlateNo",
                    ConditionalType = ConditionalType.Like,
                    FieldValue = PlateNo
                });
            }
            if (Name != string.Empty)
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "Name",
                    ConditionalType = ConditionalType.Like,
                    FieldValue = Name
                });
            }
            if (Phone != string.Empty)
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "Phone",
                    ConditionalType = ConditionalType.Like,
                    FieldValue = Phone
                });
            }
            // The Equal condition is added alongside the NotIn "7" condition above, so
            // BusinessType="7" can never return rows.
            if (BusinessType != "0"&&BusinessType!=string.Empty)
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "BusinessType",
                    ConditionalType = ConditionalType.Equal,
                    FieldValue = BusinessType
                });
            }
            // The OrgId parameter carries organisation name text here: it is matched with Like
            // against FullName, not compared with an id.
            if (OrgId != string.Empty)
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "FullName",
                    ConditionalType = ConditionalType.Like,
                    FieldValue = OrgId
                });
            }
            if (BlackWhite != "0")
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "BlackWhite",
                    ConditionalType = ConditionalType.Equal,
                    FieldValue = BlackWhite
                });
            }
            if (AverageType!= "0")
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "AverageType",
                    ConditionalType = ConditionalType.Equal,
                    FieldValue = AverageType
                });
            }
            // PlaceNum is tested against "", which is the same value the other fields test as
            // string.Empty.
            if (PlaceNum != "")
            {
                list.Add(new ConditionalModel()
                {
                    FieldName = "PlaceNum",
                    ConditionalType = ConditionalType.Like,
                    FieldValue = PlaceNum
                });
            }
            // The finished condition list is kept for Export and CarInfoPDF, which rerun it
            // without paging.
            Session["Searcher"] = list;
            // totalCount is passed by ref so the logic layer can report the full match count
            // alongside the single page in data.
            List<ParkingFixCar> data= parkingCarLogic.GetList(pageIndex, pageSize, list,ref totalCount);
            LayPadding<ParkingFixCar> jsonLay = new LayPadding<ParkingFixCar>
            {
                result = true,
                msg = "success",
                list = data,
                count = totalCount
            };
            // The grid reads result, msg, list and count from this JSON. count is the overall
            // total, not the page length.
            return Content(jsonLay.ToJson());
        }


        /// <summary>
        /// 获取导出数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export()
        {
            try
            {
                // Export works only after an Index POST in the same session. Without a stored
                // filter it returns a success message with no data.
                if (Session["Searcher"] != null)
                {
                    List<IConditionalModel> list = (List<IConditionalModel>)Session["Searcher"];
                    //获取导出文件数据
                    List<ParkingFixCar> data = parkingCarLogic.GetList(list);
                    if (data.Count > 0)
                    {
                        List<Models.FixCar> exportlist = new List<Models.FixCar>();
                        //配置导出数据
                        foreach (ParkingFixCar md in data)
                        {
                            Models.FixCar mode = new Models.FixCar();
                            mode.PlateNo = md.PlateNo;
                            mode.Name = md.Name;
                            mode.Address = md.Address;
                            mode.Phone = md.Phone;
                            mode.PlaceNum = md.PlaceNum;
                            // Dates are turned into text in the server's current culture, so the
                            // exported format follows that culture.
                            mode.BeginTime = md.BeginTime.ToString();
                            mode.EndTime = md.EndTime.ToString();
                            mode.Remark = md.Remark;
                            // Only 1 maps to 白名單. Any other value, 0 included, is exported as 黑名單.
                            if (md.BlackWhite == 1)
                            {
                                mode.BlackWhite = "白名單";
                            }
                            else
                            {
                                mode.BlackWhite = "黑名單";
                            }
                            mode.FullName = md.FullName;
                            mode.BusinessName = md.BusinessName;
                            mode.CreateId = md.CreateId;
                            mode.CreateTime = md.CreateTime.ToString();
                            mode.UpdateId = md.UpdateId;
                            mode.UpdateTime = md.UpdateTime.ToString();
                            exportlist.Add(mode);
                        }
                        // code 0 marks a successful export payload, and count equals the number of
                        // exported rows.
                        ExcelPadding<Models.FixCar> excelPadding = new ExcelPadding<Models.FixCar>
                        {
                            code = 0,
                            msg = "success",
                            data = exportlist,
                            count = exportlist.Count
                        };
                        return Content(JsonHelper.ToJson(excelPadding));
                    }
                    else
                    {
                        // An empty result still answers with success, just without data, so the
                        // page shows no error.
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                // Any exception becomes the generic failure message, and its details are not
                // logged here.
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// 打印月租车辆数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult CarInfoPDF()
        {

            //创建document对象，指明布局
            Document document = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);
            // The PDF is written to ~/Uploads/PDF/ under a name stamped to the ten-thousandth of a
            // second, so requests made at nearly the same moment still get different files. The
            // page set up just above is A4 rotated to landscape, with no side margins and 10-point
            // top and bottom margins.
            string fileDir = Server.MapPath("~/Uploads/PDF/");
            string filename = "月租車輛記錄信息表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            fileDir += filename;
            // FileMode.Create replaces any existing file with the same path.
            FileStream fs = new FileStream(fileDir, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            // The font file named by ConfigComon.PdfFont is loaded with Identity-H (Unicode
            // horizontal) encoding, so the CJK headings and data can render; false means the font
            // is not embedded.
            BaseFont bfSong = BaseFont.CreateFont(ConfigComon.PdfFont, "Identity-H", false);
            Font fontFirstTitle = new Font(bfSong, 12, Font.NORMAL, BaseColor.Black);
            Font fontTwoTitle = new Font(bfSong, 8, Font.NORMAL, BaseColor.Black);
            Font fontContext = new Font(bfSong, 8);
            document.Open();
            // With 11 columns, the title row, the header row, each data row and the total row must
            // each add exactly 11 cells, or the row will not line up with the columns.
            PdfPTable table = new PdfPTable(11);//创建一个11列的表格
            PdfPCell mergeRowCell = new PdfPCell(new Phrase("月租車輛記錄信息表", fontFirstTitle));
            mergeRowCell.Colspan = 11;//设置该单元格横跨11列
            // In iText alignment constants, 1 centres text horizontally and 5 centres it
            // vertically; every cell in this table uses the same pair.
            mergeRowCell.HorizontalAlignment = 1;
            mergeRowCell.PaddingBottom = 6f;
            table.AddCell(mergeRowCell);
            //标题
            PdfPCell cell = new PdfPCell(new Phrase("車牌號碼", fontContext));
            // Header order defines the columns: plate, name, organisation, phone, type, address,
            // place number, begin, end, list type, remark. Data cells below must be added in this
            // same order.
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("姓名", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("公司機構", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("聯繫電話", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("種類", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);            
            cell = new PdfPCell(new Phrase("地 址", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("車位編號", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("開卡時間", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("截止時間", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("白黑名單", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("備註", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            //导出数据
            if (Session["Searcher"] != null)
            {
                // Without a stored filter from Index, the PDF holds only the title and the header
                // row.
                List<IConditionalModel> slist = (List<IConditionalModel>)Session["Searcher"];
                //获取导出文件数据
                List<ParkingFixCar> data = parkingCarLogic.GetList(slist);
                // With no matching cars, the total row is left out as well.
                if (data.Count > 0)
                {
                    foreach (ParkingFixCar md in data)
                    {
                        cell = new PdfPCell(new Phrase(md.PlateNo, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(md.Name, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(md.FullName, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // Phone is converted with ToString before being placed in the cell.
                        cell = new PdfPCell(new Phrase(md.Phone.ToString(), fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // The 種類 column shows BusinessName, the resolved name of the business
                        // type.
                        cell = new PdfPCell(new Phrase(md.BusinessName, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);                        
                        cell = new PdfPCell(new Phrase(md.Address, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(md.PlaceNum, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(md.BeginTime.ToString(), fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(md.EndTime.ToString(), fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // Same mapping as Export: BlackWhite "1" prints 白名單, anything else 黑名單.
                        cell = new PdfPCell(new Phrase(md.BlackWhite.ToString()=="1"?"白名單":"黑名單", fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);                       
                        cell = new PdfPCell(new Phrase(md.Remark, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);

                    }
                    //合计
                    cell = new PdfPCell(new Phrase("合計", fontContext));
                    // Total row: the label cell, the car count, then nine blank cells, for 2 + 9 =
                    // 11 cells. Example: 25 matching cars print 合計 and 25.
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase(data.Count.ToString(), fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", fontContext));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                }
            }
            // Closing the document finishes the PDF, and the file stream is closed after it, so
            // the reader below sees a complete file.
            document.Add(table);
            document.Close();
            fs.Close();
            // Second pass: the finished file is read back, run through PdfStamper with
            // FormFlattening into memory, and the resulting bytes replace the file's contents.
            PdfReader pdfReader = new PdfReader(fileDir);
            MemoryStream stream = new MemoryStream();
            PdfStamper ps = new PdfStamper(pdfReader, stream) { FormFlattening = true };//PdfStamper新建，指向开始创建的文件
            ps.Close();
            pdfReader.Close();

            byte[] pdfBytes = stream.ToArray();

            // FileMode.Create truncates the file, so only the stamped bytes remain in it.
            FileStream pdfFile = new FileStream(fileDir, FileMode.Create, FileAccess.Write);

            pdfFile.Write(pdfBytes, 0, pdfBytes.Length);

            pdfFile.Flush(); pdfFile.Close();
            // The download name is URL-encoded because it contains CJK characters. The file itself
            // stays in the PDF folder after it is sent.
            return File(fileDir, "application/pdf", Url.Encode(filename));
        }

        #endregion
        #region 固定位车辆处理        
        /// <summary>
        /// 添加/编辑表单
        /// </summary>
        /// <param name="model">实体表单模型</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(ParkingFixCar model,string channelIds,string plate)
        {
            // The posted model and the extra plates are logged as JSON before anything is changed,
            // on both the create and the edit path.
            LogHelper.WriteLog("固定車輛操作:"+model.ToJson()+",多輛車牌;"+plate);
            // The updater account and time are set on every save, whether it creates or edits.
            model.UpdateId = OperatorProvider.Instance.Current.Account;
            model.UpdateTime = DateTime.Now;
            // Null text fields are turned into empty strings before the model is saved or reused
            // for several plates.
            model.Remark = model.Remark == null ? "" : model.Remark;            
            model.Channel = channelIds;
            model.Phone = model.Phone == null ? "" : model.Phone;
            model.Address = model.Address == null ? "" : model.Address;
            model.Brand = model.Brand == null ? "" : model.Brand;
            model.Upload = 1;
            // Extra plates arrive in plate, '|'-separated, and are appended to the main plate.
            // Example: PlateNo " ab12 " and plate "CD34|EF56" give "ab12|CD34|EF56". Only the
            // create path uses this combined string.
            string plateNo = model.PlateNo.Trim();
            string[] plateStr;
            int t;
            // A null plate also passes this test and appends "|" alone; the resulting empty piece
            // is skipped in the loop.
            if (plate != "")
            {
                plateNo = model.PlateNo.Trim() + "|" + plate;
            }
            // An empty Id means a new record and leads to per-plate inserts; otherwise the single
            // posted record is updated.
            if (model.Id.IsNullOrEmpty())
            {                
                plateStr = plateNo.Split('|');
                // t keeps only the result of the most recent insert, and stays 0 if every plate is
                // skipped.
                t = 0;
                for (var i = 0; i < plateStr.Length; i++)
                {
                    // Empty pieces, as produced by "||" or a trailing "|", are skipped.
                    if(plateStr[i].ToString()!="")
                    {
                        // A plate that is already registered is logged and skipped; the remaining
                        // plates are still processed.
                        if (parkingCarLogic.GetPlateNum(plateStr[i].ToUpper().Trim()) != null)
                        {
                            LogHelper.WriteLog(plateStr[i]+",重复车牌添加!!!!!!");
                            continue;
                        }
                        // The same model object is reused for every plate, so each pass gives it a
                        // new 32-character dashless GUID and its own upper-cased plate before
                        // inserting.
                        model.Id = Guid.NewGuid().ToString().Replace("-", "");
                        model.PlateNo = plateStr[i].ToUpper().Trim();
                        model.RecyclingState = 1;
                        model.ChannelType = 1;
                        model.ISShow = 1;
                        model.CarType = 1;
                        model.Area = "1";
                        model.CreateTime = DateTime.Now;
                        model.CreateId = OperatorProvider.Instance.Current.Account;
                        // The round trip through a short date string sets BeginTime to today at
                        // midnight, parsed in the current culture.
                        model.BeginTime = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                        // BlackWhite 1 ends validity on the start day itself; any other value gets
                        // two years. Example: a plate added today ends today, or on this date two
                        // years from now.
                        if (model.BlackWhite == 1)
                        {
                            model.EndTime = model.BeginTime;
                        }
                        else
                        {
                            model.EndTime = model.BeginTime.Value.AddYears(2);
                        }
                        // Each new car gets a companion Careffectivelog: IId points at the car,
                        // begin and end copy the car's dates, money fields are zero, OrderNum
                        // reuses the log's own Id, and Insert writes both rows.
                        Careffectivelog log = new Careffectivelog();
                        log.Id = Guid.NewGuid().ToString().Replace("-", "");
                        log.IId = model.Id;
                        log.RenewalPlate = model.PlateNo.ToUpper().Trim();
                        log.Bltime = Convert.ToDateTime(model.BeginTime.Value.ToShortDateString());
                        log.Eltime = model.EndTime;
                        log.Btime = log.Bltime;
                        log.Etime = model.EndTime;
                        log.RenewalType = model.AverageType;
                        log.RenewalPrice = 0.00;
                        log.DayNum = 0;
                        log.Accounts = 0.00;
                        log.PaidNo = 0.00;
                        log.CreateId = OperatorProvider.Instance.Current.Account;
                        log.CreateTime = DateTime.Now;
                        log.OperationState = 1;
                        log.AuditState = 1;
                        log.OperateType = 1;
                        log.BType = model.BusinessType;
                        log.Upload = 1;
                        log.SourceType = 1;
                        log.OrderNum = log.Id;
                        log.Describe = "系統預設創建";
                        t = parkingCarLogic.Insert(model, log);
                    }
                    
                }
                // The reply follows the last real insert. Example: "A|B" with B already stored
                // reports the result of inserting A; if both are already stored, t stays 0 and an
                // error is returned.
                if (t > 0)
                {
                    return Success("恭喜您，操作成功。", null);
                }
                else
                {
                    return Error("對不起，操作失敗。", null);
                }
            }
            else
            {
                // Edit path: the posted model is updated as sent. The extra plates and the
                // creation defaults are not applied here.
                int r = parkingCarLogic.Update(model);
                // The record is read again after the update, so the log Content holds the stored
                // state rather than the posted form. OType 2 is the value ExportPackagingData
                // labels 修改.
                ParkingFixCar current = parkingCarLogic.Get(model.Id);
                //记录操作日志
                FixCarLog log = new FixCarLog()
                {
                    OType=2,
                    Id = Guid.NewGuid().ToString().Replace("-",""),
                    RecordType = 1,
                    PlateNo = model.PlateNo.ToUpper().Trim(),
                    RecordId=model.Id,
                    Content=current.ToJson(),
                    UpdateId=model.UpdateId,
                    UpdateTime=DateTime.Now
                };
                // The log entry is written whether or not the update reported any affected rows.
                fixCarLogic.Insert(log);
                if (r > 0)
                {
                    return Success("恭喜您，操作成功。", null);
                }
                else
                {
                    return Error("對不起，操作失敗。", null);
                }
            }
        }
        

        /// <summary>
        /// 获取表单
        /// </summary>
        /// <param name="primaryKey">查询条件</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            // Channel is stored as comma-separated text and split into Channels for the form.
            // Example: "3,5" becomes ["3","5"]; an empty Channel leaves Channels untouched.
            ParkingFixCar mode = parkingCarLogic.Get(primaryKey);
            List<string> ilist = new List<string>();
            if (!mode.Channel.IsNullOrEmpty())
            {
                string[] clist = mode.Channel.Split(',');
                for (int i = 0; i < clist.Length; i++)
                {
                    ilist.Add(clist[i]);
                }
                mode.Channels = ilist;
            }
            return Content(mode.ToJson());
        }
        /// <summary>
        /// 验证车牌号码
        /// </summary>
        /// <param name="plateNo">车牌号码</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CheckPlateNo(string plateNo, string plate)
        {
            // Result codes: 1 means the plate may be used, 3 means the plate is already registered
            // while creating a new record, and 2 means the old plate has an in-record.
            int data = 1;
            if (parkingCarLogic.GetPlateNum(plateNo) != null)
            {
                // plate holds the record's current plate and is empty for a new record. Only that
                // case yields 3; while editing, an existing plateNo leaves the result at 1.
                if(plateNo != plate && plate == string.Empty)
                {
                    data = 3;
                }                
            }
            // Only when FixCarEdit is "2" and an existing record's plate is being changed is the
            // old plate checked for an in-record. A non-empty InPlate on that record returns 2.
            if(SettingHelper.GetXmlFileNodeValue("FixCarEdit") == "2" && plate != string.Empty && plateNo != plate)
            {
                InOutRecord inRecord = dll.GetInRecord(plate);
                if(inRecord!=null)
                {
                    if (inRecord.InPlate != string.Empty)
                    {
                        data = 2;
                    }
                }
            }
            // The code is sent back as a plain digit string for the page to compare.
            return Content(data.ToString(), "text/html");
        }
        /// <summary>
        /// 表单删除
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // UpdateState receives 1 here and 2 in Enable. The record is re-read afterwards, so
            // the log snapshot shows the state after the change, with OType 3.
            int r = parkingCarLogic.UpdateState(primaryKey,OperatorProvider.Instance.Current.Account, 1);
            ParkingFixCar parkingFix = parkingCarLogic.Get(primaryKey);
            FixCarLog log = new FixCarLog()
            {
                Id = Guid.NewGuid().ToString().Replace("-", ""),
                RecordType = 1,
                PlateNo = parkingFix.PlateNo,
                RecordId = parkingFix.Id,
                Content = parkingFix.ToJson(),
                UpdateId = OperatorProvider.Instance.Current.Account,
                UpdateTime = DateTime.Now,
                OType=3
            };
            fixCarLogic.Insert(log);
            // The log is inserted before the result is checked, so a snapshot is written even when
            // no row changed.
            if (r > 0)
            {
                return Success("恭喜您，操作成功。", null);
            }
            else
            {
                return Error("對不起，操作失敗。", null);
            }
        }
        /// <summary>
        /// 表单启用
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Enable(string primaryKey)
        {
            // A debug entry is written through CMSLogger before the state change.
            CMSLogger.CreateCMSDebugLog("Enable " + primaryKey, CMSLogLevel.Debug, CMSLogType.Client, SolutionType.Weixin, CMSGenericEventType.CMSApplicationException);
            // The enable is logged with OType 2, which ExportPackagingData shows as 修改, the same
            // label as an edit.
            int r = parkingCarLogic.UpdateState(primaryKey, OperatorProvider.Instance.Current.Account, 2);
            ParkingFixCar parkingFix = parkingCarLogic.Get(primaryKey);
            FixCarLog log = new FixCarLog()
            {
                Id = Guid.NewGuid().ToString().Replace("-", ""),
                RecordType = 1,
                PlateNo = parkingFix.PlateNo,
                RecordId = parkingFix.Id,
                Content = parkingFix.ToJson(),
                UpdateId = OperatorProvider.Instance.Current.Account,
                UpdateTime = DateTime.Now,
                OType=2
            };
            fixCarLogic.Insert(log);
            if (r > 0)
            {
                return Success("恭喜您，操作成功。", null);
            }
            else
            {
                return Error("對不起，操作失敗。", null);
            }
        }
        #endregion
        #region 导入
        /// <summary>
        /// 上传EXCEL
        ///</summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult UploadAvatar()
        {
            // Only the first uploaded file is processed.
            HttpPostedFileBase file = Request.Files[0];
            if (file == null)
            {
                return Error("對不起，操作失敗。", null);
            }
            // The extension is the text after the last '.', compared case-sensitively with "xlsx".
            // Example: "a.b.xlsx" passes, "cars.XLSX" is rejected.
            string[] files = file.FileName.Split('.');
            if (files[files.Length - 1].ToString() != "xlsx")
            {
                return Error("對不起，操作失敗。", null);
            }
            // The stored name joins the user id with a millisecond timestamp, and the original
            // extension is added next.
            string fileName = OperatorProvider.Instance.Current.UserId + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string filePath = Path.Combine("/Uploads/File/", fileName + Path.GetExtension(file.FileName));
            string fileNames = Request.MapPath(filePath);
            // Any file already at that path is removed before the upload is saved.
            if (FileUtil.Exists(fileNames))
            {
                FileUtil.Delete(fileNames);
            }
            file.SaveAs(fileNames);
            // ImportXlsToData returns null on any failure, including on non-Windows hosts, and
            // that leads to the 上傳失敗 reply.
            DataSet ds = ImportXlsToData(fileNames);
            if (ds != null)
            {
                //验证并添加公司组织名
                AddOrgNameInfo(ds.Tables[0]);
                // Organisations were inserted just before this, so orgList already contains the
                // names from the file.
                List<Entity.Pbusiness.BusinessType> typeList = businessTypeLogic.GetList();
                List<Entity.Sys.SysOrganize> orgList = organizeLogic.GetList();
                // The existing-car list is loaded once before the loop and not refreshed, so each
                // row is checked only against cars stored before the upload began.
                List<ParkingFixCar> carList = parkingCarLogic.GetParkingCarList();
                for (var i = 0; i < ds.Tables["m_tableName"].Rows.Count; i++)
                {
                    // Rows with a blank 車牌號碼 cell are skipped.
                    if (ds.Tables["m_tableName"].Rows[i]["車牌號碼"].ToString().Trim() != string.Empty)
                    {
                        bool isAdd = false;
                        // The plate is compared after trimming but without upper-casing, so "ab12"
                        // and "AB12" count as different plates here.
                        foreach (ParkingFixCar tempStr in carList)
                        {
                            if (ds.Tables["m_tableName"].Rows[i]["車牌號碼"].ToString().Trim() == tempStr.PlateNo)
                            {
                                isAdd = true;
                                break;
                            }
                        }
                        if(!isAdd)
                        {
                            ParkingFixCar mode = new ParkingFixCar();
                            mode.Id = Guid.NewGuid().ToString().Replace("-", "");
                            mode.PlateNo = ds.Tables["m_tableName"].Rows[i]["車牌號碼"].ToString().Trim();
                            mode.Name = ds.Tables["m_tableName"].Rows[i]["車主姓名"].ToString().Trim();
                            // orgid stays "0" when the cell is blank or no organisation has that
                            // FullName. If several share the name, the highest Id in string order
                            // wins.
                            string orgid = "0";
                            if (ds.Tables["m_tableName"].Rows[i]["公司機構"].ToString().Trim() != "")
                            {
                                List<Entity.Sys.SysOrganize> plist = orgList.Where(t => t.FullName == ds.Tables["m_tableName"].Rows[i]["公司機構"].ToString().Trim()).OrderByDescending(t => t.Id).ToList();
                                if (plist.Count > 0)
                                {
                                    orgid = plist[0].Id;
                                }
                            }
                            mode.OrgId = orgid;
                            mode.CardNum = "";
                            mode.Address = ds.Tables["m_tableName"].Rows[i]["地址"].ToString().Trim();
                            mode.Phone = ds.Tables["m_tableName"].Rows[i]["電話"].ToString().Trim();
                            mode.RecyclingState = 1;
                            mode.Brand = "";
                            mode.Color = 0;
                            mode.CarType = 1;
                            // bId stays 0 when the type cell is blank or unmatched. A match parses
                            // BId as an int, and several matches take the highest BId in string
                            // order.
                            int bId = 0;
                            if (ds.Tables["m_tableName"].Rows[i]["類型"].ToString().Trim() != "")
                            {
                                List<Entity.Pbusiness.BusinessType> blist = typeList.Where(t => t.BusinessName == ds.Tables["m_tableName"].Rows[i]["類型"].ToString().Trim()).OrderByDescending(t => t.BId).ToList();
                                if (blist.Count > 0)
                                {
                                    bId = int.Parse(blist[0].BId);
                                }
                            }
                            // Every imported car is white-listed (BlackWhite 1) and marked with
                            // the import remark.
                            mode.BlackWhite = 1;
                            mode.Remark = "批量導入數據";
                            mode.BusinessType = bId;
                            mode.ChannelType = 1;
                            mode.ISShow = 1;
                            mode.CarType = 1;
                            mode.Area = "1";
                            mode.CreateTime = DateTime.Now;
                            mode.CreateId = OperatorProvider.Instance.Current.Account;
                            // A blank date cell becomes today. Any other text goes to
                            // Convert.ToDateTime, and text that cannot be parsed throws out of
                            // this action, because nothing here catches it.
                            mode.BeginTime = Convert.ToDateTime(ds.Tables["m_tableName"].Rows[i]["有效起止時間"].ToString() == "" ? DateTime.Now.ToShortDateString() : ds.Tables["m_tableName"].Rows[i]["有效起止時間"].ToString().Trim());
                            mode.EndTime = Convert.ToDateTime(ds.Tables["m_tableName"].Rows[i]["有效截止時間"].ToString() == "" ? DateTime.Now.ToShortDateString() : ds.Tables["m_tableName"].Rows[i]["有效截止時間"].ToString().Trim()).AddDays(0);
                            mode.Upload = 1;
                            Careffectivelog log = new Careffectivelog();
                            log.Id = Guid.NewGuid().ToString().Replace("-", "");
                            log.IId = mode.Id;
                            log.RenewalPlate = mode.PlateNo;
                            log.Bltime = mode.BeginTime;
                            log.Eltime = mode.EndTime;
                            log.Btime = mode.BeginTime;
                            log.Etime = mode.EndTime;
                            log.RenewalType = 0;
                            log.DayNum = 0;
                            log.Accounts = 0.00;
                            log.PaidNo = 0.00;
                            log.CreateId = OperatorProvider.Instance.Current.Account;
                            log.CreateTime = DateTime.Now;
                            log.OperationState = 1;
                            log.AuditState = 1;
                            log.OperateType = 1;
                            log.BType = bId;
                            log.Upload = 1;
                            log.OrderNum = log.Id;
                            log.SourceType = 1;
                            // The insert result is not checked; each row is attempted
                            // independently.
                            parkingCarLogic.Insert(mode, log);
                        }
                    }
                }
                // The uploaded file is deleted only on this path; when reading fails it stays in
                // the upload folder.
                FileUtil.Delete(fileNames);
                return Success("上傳成功", "");
            }
            else
            {
                return Error("上傳失敗", null);
            }
        }

        /// <summary>
        /// 上传EXCEL
        ///</summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult UploadAvatarExcel()
        {
            // Unlike UploadAvatar, all work is inside a try, so any exception is logged and
            // answered with 上传失败.
            try
            {
                HttpPostedFileBase file = Request.Files[0];
                if (file == null)
                {
                    return Error("對不起，操作失敗。", null);
                }
                string[] files = file.FileName.Split('.');
                if (files[files.Length - 1].ToString() != "xlsx")
                {
                    return Error("對不起，操作失敗。", null);
                }
                string fileName = OperatorProvider.Instance.Current.UserId + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                string filePath = Path.Combine("/Uploads/File/", fileName + Path.GetExtension(file.FileName));
                string fileNames = Request.MapPath(filePath);
                if (FileUtil.Exists(fileNames))
                {
                    FileUtil.Delete(fileNames);
                }
                file.SaveAs(fileNames);
                // ImportXlsToList returns null when the sheet has no data rows below the header.
                DataTable ds = ImportXlsToList(fileNames);
                if (ds != null)
                {
                    //验证并添加公司组织名
                    AddOrgName(ds);
                    // AddOrgName has already inserted organisations named in the OrgId column, so
                    // orgList includes them.
                    List<Entity.Pbusiness.BusinessType> typeList = businessTypeLogic.GetList();
                    List<Entity.Sys.SysOrganize> orgList = organizeLogic.GetList();
                    List<ParkingFixCar> carList = parkingCarLogic.GetParkingCarList();
                    for (var i = 0; i < ds.Rows.Count; i++)
                    {
                        if (ds.Rows[i]["PlateNo"].ToString().Trim() != string.Empty)
                        {
                            bool isAdd = false;
                            foreach (ParkingFixCar tempStr in carList)
                            {
                                // Here the plate is upper-cased both for the duplicate check and
                                // for storage.
                                if (ds.Rows[i]["PlateNo"].ToString().Trim().ToUpper() == tempStr.PlateNo)
                                {
                                    isAdd = true;
                                    break;
                                }
                            }
                            if(!isAdd)
                            {
                                ParkingFixCar mode = new ParkingFixCar();
                                mode.Id = Guid.NewGuid().ToString().Replace("-", "");
                                mode.PlateNo = ds.Rows[i]["PlateNo"].ToString().Trim().ToUpper();
                                mode.Name = ds.Rows[i]["Name"].ToString().Trim();
                                string orgid = "0";
                                if (ds.Rows[i]["OrgId"].ToString().Trim() != "")
                                {
                                    // The OrgId column holds organisation name text, which is
                                    // resolved to an id by matching FullName.
                                    List<Entity.Sys.SysOrganize> plist = orgList.Where(t => t.FullName == ds.Rows[i]["OrgId"].ToString().Trim()).OrderByDescending(t => t.Id).ToList();
                                    if (plist.Count > 0)
                                    {
                                        orgid = plist[0].Id;
                                    }
                                }
                                mode.OrgId = orgid;
                                mode.CardNum = "";
                                mode.Address = ds.Rows[i]["Address"].ToString().Trim();
                                mode.Phone = ds.Rows[i]["Phone"].ToString().Trim();
                                mode.RecyclingState = 1;
                                // This import copies Brand from the file, while UploadAvatar
                                // stores an empty brand.
                                mode.Brand = ds.Rows[i]["Brand"].ToString().Trim();
                                mode.Color = 0;
                                mode.CarType = 1;
                                int bId = 0;
                                // BusinessName defaults to 月卡車 in ImportXlsToList, so blank cells
                                // still look up that type by name.
                                if (ds.Rows[i]["BusinessName"].ToString().Trim() != "")
                                {
                                    List<Entity.Pbusiness.BusinessType> blist = typeList.Where(t => t.BusinessName == ds.Rows[i]["BusinessName"].ToString().Trim()).OrderByDescending(t => t.BId).ToList();
                                    if (blist.Count > 0)
                                    {
                                        bId = int.Parse(blist[0].BId);
                                    }
                                }
                                mode.BlackWhite = 1;
                                mode.Remark = "批量導入數據";
                                mode.BusinessType = bId;
                                mode.ChannelType = 1;
                                mode.ISShow = 1;
                                mode.CarType = 1;
                                mode.Area = "1";
                                mode.CreateTime = DateTime.Now;
                                mode.CreateId = OperatorProvider.Instance.Current.Account;
                                // BeginTime and EndTime are read back as text from the table and
                                // parsed again, with a blank value falling back to today.
                                mode.BeginTime = Convert.ToDateTime(ds.Rows[i]["BeginTime"].ToString() == "" ? DateTime.Now.ToShortDateString() : ds.Rows[i]["BeginTime"].ToString().Trim());
                                mode.EndTime = Convert.ToDateTime(ds.Rows[i]["EndTime"].ToString() == "" ? DateTime.Now.ToShortDateString() : ds.Rows[i]["EndTime"].ToString().Trim()).AddDays(0);
                                mode.Upload = 1;
                                // Imported cars get AverageType 0.
                                mode.AverageType = 0;
                                Careffectivelog log = new Careffectivelog();
                                log.Id = Guid.NewGuid().ToString().Replace("-", "");
                                log.IId = mode.Id;
                                log.RenewalPlate = mode.PlateNo;
                                log.Bltime = mode.BeginTime;
                                log.Eltime = mode.EndTime;
                                log.Btime = mode.BeginTime;
                                log.Etime = mode.EndTime;
                                log.RenewalType = 0;
                                log.DayNum = 0;
                                log.Accounts = 0.00;
                                log.PaidNo = 0.00;
                                log.CreateId = OperatorProvider.Instance.Current.Account;
                                log.CreateTime = DateTime.Now;
                                log.OperationState = 1;
                                log.AuditState = 1;
                                log.OperateType = 1;
                                log.BType = bId;
                                log.OrderNum = log.Id;
                                log.SourceType = 1;
                                log.Upload = 1;
                                log.Describe = "系统導入創建";
                                parkingCarLogic.Insert(mode, log);
                            }
                        }
                    }
                    // The saved upload is removed after all rows are processed.
                    FileUtil.Delete(fileNames);
                    return Success("上传成功", "");
                }
                else
                {
                    // An empty sheet also answers 上传成功, and the uploaded file is not deleted on
                    // this path.
                    return Success("上传成功", "");
                }
            }
            catch (Exception msg)
            {
                // Exception message and stack trace are written to the log before the failure
                // reply.
                LogHelper.Write(Level.Error, "UploadAvatarExcel_固定车信息导入", msg.Message + "_" + msg.StackTrace.ToString(), "系统", "系统");
                return Error("上传失败", null);
            }
        }
        /// <summary>
        /// Excel 数据导入 
        /// </summary>
        /// <returns></returns>
        private DataSet ImportXlsToData(string fileName)
        {
            try
            {
                // Mono has no OleDb: a connection object made there kills the process when it is finalized
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    throw new PlatformNotSupportedException("OleDb (Jet/ACE) needs Windows");
                }
                // The provider is chosen by whether "xlsx" appears anywhere in the path: Jet 4.0
                // for the older format, ACE 12.0 otherwise.
                string strConn = string.Empty;
                if (!fileName.Contains("xlsx"))
                {
                    strConn = "Provider=Microsoft.Jet.OLEDB.4.0;";//office 97
                    strConn += "Data Source=";
                    strConn += fileName;
                    // HDR=Yes makes the first sheet row the column names, which is why
                    // UploadAvatar indexes cells by Chinese header text. IMEX=1 tells the driver
                    // to read mixed-type columns as text.
                    strConn += ";Extended Properties='Excel 8.0; HDR=Yes; IMEX=1'";
                }
                else
                {
                    strConn = "Provider=Microsoft.Ace.OleDb.12.0;";//office 07
                    strConn += "Data Source=";
                    strConn += fileName;
                    strConn += ";Extended Properties='Excel 12.0; HDR=Yes; IMEX=1'";
                }

                OleDbConnection myConn = null;
                DataTable schemaTable = new DataTable();
                DataSet ds = new DataSet();

                myConn = new OleDbConnection(strConn);
                myConn.Open();
                // The restriction array keeps only entries of type TABLE, so the schema table
                // lists the workbook's sheets.
                schemaTable = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                // Only the first listed sheet is used; its name becomes the table name placed in
                // brackets in the SELECT below.
                if (schemaTable != null && schemaTable.Rows.Count > 0)
                {
                    //默认取第一张表的数据  
                    schemaTable.TableName = schemaTable.Rows[0]["TABLE_NAME"].ToString();
                }

                String strSql = " SELECT *  FROM [" + schemaTable.TableName + "]";
                OleDbDataAdapter myCommand = new OleDbDataAdapter(strSql, myConn);
                // The result is stored under "m_tableName", the table name UploadAvatar indexes
                // by. AddOrgNameInfo reads the same table as Tables[0].
                myCommand.Fill(ds, "m_tableName");
                myCommand.Dispose();
                myConn.Close();
                myConn.Dispose();
                return ds;
            }
            catch (Exception msg)
            {
                // Failures are logged and reported to the caller as null instead of being thrown.
                LogHelper.Write(Level.Error, "ImportXlsToData_固定车信息导入", msg.Message + "_" + msg.StackTrace.ToString(), "系统", "系统");
                return null;
            }
        }

        /// <summary>
        /// Excel 数据导入 
        /// </summary>
        /// <returns></returns>
        private DataTable ImportXlsToList(string fileName)
        {
            // dt stays null unless at least one data row is read.
            DataTable dt = null;
            using (var stream = FileUtil.FileToStream(fileName))
            {
                using (var reader = ExcelReaderFactory.CreateReader(stream))
                {

                    // Only a sheet named "Sheet1" is read. If there is none, sheet is null and the
                    // exception reaches the catch in UploadAvatarExcel.
                    DataTable sheet = reader.AsDataSet().Tables["Sheet1"];
                    List<ParkingFixCar> carList = new List<ParkingFixCar>();
                    // Starting at 1 skips the header row, so only rows below it become cars.
                    for (int i=1;i<sheet.Rows.Count;i++)
                    {
                        ParkingFixCar car = new ParkingFixCar();
                        // Columns are read by position: 0 plate, 1 organisation name, 2 owner
                        // name, 3 phone, 4 card, 5 address, 6 begin, 7 end, 8 place number, 9
                        // brand, 10 business type name, 11 remark.
                        car.PlateNo = sheet.Rows[i][0].ToString();
                        car.Name = sheet.Rows[i][2].ToString();
                        car.OrgId = sheet.Rows[i][1].ToString();
                        car.Address = sheet.Rows[i][5].ToString();
                        car.Phone = sheet.Rows[i][3].ToString();
                        car.CardNum = sheet.Rows[i][4].ToString();
                        car.PlaceNum = sheet.Rows[i][8].ToString();
                        car.Brand = sheet.Rows[i][9].ToString();
                        // A date that cannot be parsed is logged with its plate, and the row is
                        // still added with whichever date fields were set before the failure.
                        try
                        {
                            car.BeginTime = Convert.ToDateTime(sheet.Rows[i][6].ToString() == "" ? DateTime.Now.ToShortDateString() : sheet.Rows[i][6].ToString().Trim());
                            car.EndTime = Convert.ToDateTime(sheet.Rows[i][7].ToString() == "" ? DateTime.Now.ToShortDateString() : sheet.Rows[i][7].ToString().Trim());
                        }
                        catch(Exception msg)
                        {
                            LogHelper.Write(Level.Error, "ImportXlsToList_固定车信息导入", car.PlateNo+"__"+msg.Message ,"系统", "系统");
                        }
                        
                        // A blank type cell becomes 月卡車, so the later lookup by name still finds a
                        // type.
                        car.BusinessName = sheet.Rows[i][10].ToString() ==""?"月卡車": sheet.Rows[i][10].ToString();
                        car.Remark = sheet.Rows[i][11].ToString();
                        carList.Add(car);
                    }                    
                    if (carList.Count > 0)
                    {
                        // UploadAvatarExcel reads the result by the property names PlateNo, OrgId,
                        // BusinessName, BeginTime and so on, so this conversion must keep them as
                        // the column names.
                        dt= JsonModel.ListToDataTable(carList);
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// 增加公司名称
        /// </summary>
        /// <param name="dt"></param>
        private void AddOrgNameInfo(DataTable dt)
        {
            //查询
            DataTable dtItemNo = Renvavex.Utility.Files.FileUtil.SelectDistinct(dt, "公司機構");
            // SelectDistinct reduces the column to unique values, so each organisation name is
            // checked and inserted at most once per upload.
            if (dtItemNo.Rows.Count > 0)
            {
                foreach (DataRow dr in dtItemNo.Select())
                {
                    // Names are trimmed before the check. A name for which GetOrgList returns no
                    // entries is inserted as a new organisation.
                    if (dr["公司機構"].ToString().Trim() != "" && organizeLogic.GetOrgList(dr["公司機構"].ToString().Trim()).Count <= 0)
                    {
                        Entity.Sys.SysOrganize mode = new Entity.Sys.SysOrganize();
                        // New organisations are placed at the top level (ParentId "0") with type
                        // 2. Contact fields are empty and the remark marks them as created by
                        // import.
                        mode.EnCode = "0000";
                        mode.FullName = dr["公司機構"].ToString().Trim();
                        mode.ParentId = "0";
                        mode.Type = 2;
                        mode.SpaceNum = 0;
                        mode.SortCode = 1;
                        mode.IsEnabled = "1";
                        mode.Address = "";
                        mode.TelePhone = "";
                        mode.Email = "";
                        mode.Fax = "";
                        mode.ManagerId = "";
                        mode.ParentId = "0";
                        mode.Remark = "系統導入";
                        mode.SharedRules = 1;

                        // UploadAvatar later matches rows to organisations by exact FullName, so
                        // the trimmed name stored here is the one that matches.
                        organizeLogic.Insert(mode);
                    }                       
                }
            }
        }
        /// <summary>
        /// 添加公司组织
        /// </summary>
        /// <param name="dt"></param>
        private void AddOrgName(DataTable dt)
        {
            //查询
            DataTable dtItemNo = Renvavex.Utility.Files.FileUtil.SelectDistinct(dt, "OrgId");
            // Same procedure as AddOrgNameInfo, using the OrgId column, which holds name text. The
            // existence check uses the untrimmed value, but the stored FullName is trimmed.
            if (dtItemNo.Rows.Count > 0)
            {
                foreach (DataRow dr in dtItemNo.Select())
                {
                    if (dr["OrgId"].ToString() != "" && organizeLogic.GetOrgList(dr["OrgId"].ToString()).Count <= 0)
                    {
                        Entity.Sys.SysOrganize mode = new Entity.Sys.SysOrganize();
                        mode.EnCode = "0000";
                        mode.FullName = dr["OrgId"].ToString().Trim();
                        mode.ParentId = "0";
                        mode.Type = 2;
                        mode.SpaceNum = 0;
                        mode.SortCode = 1;
                        mode.IsEnabled = "1";
                        mode.Address = "";
                        mode.TelePhone = "";
                        mode.Email = "";
                        mode.Fax = "";
                        mode.ManagerId = "";
                        mode.ParentId = "0";
                        mode.Remark = "系統導入";
                        mode.SharedRules = 1;
                        organizeLogic.Insert(mode);
                    }
                }
            }
        }
        #endregion
        #region 固定车流量统计
        /// <summary>
        /// 流量统计
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult FixTraffic()
        {
            // Only renders the traffic page; the numbers come from the POST overload.
            return View();
        }
       
        /// <summary>
        /// Builds one row per grouped result of GetFixTraffic, adds the owner name by plate, and
        /// sums the stay time of every finished in/out record with the same MembersId.
        /// </summary>
        [HttpPost]
        public ActionResult FixTraffic(int page, int limit, string Btime, string Etime, string PlateNo)
        {
            // The export filter is reset and then set again below, so TrafficExport follows the
            // latest traffic query.
            Session["TrafficExport"] = null;
            InOutRecordLogic dll = new InOutRecordLogic();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            List<Models.FixTrafficInfo> mlist = new List<Models.FixTrafficInfo>();
            // page arrives 1-based and is made 0-based for GetFixTraffic. Example: page 1 becomes
            // 0.
            page -= 1;
            // This is a raw SQL WHERE fragment. The base clause keeps records with a member id
            // other than '0' and State 1 or 2, and user values are placed inside quotes after
            // EscapeSql.
            stringBuilder.Append("  MembersId!='0' and (State=1 or State=2)");
            if (Btime != string.Empty)
            {
                stringBuilder.Append(string.Format(" and InTime>='{0}'", EscapeSql(Btime)));
            }
            if (Etime != string.Empty)
            {
                // Etime is an exclusive upper bound on InTime.
                stringBuilder.Append(string.Format(" and InTime<'{0}'", EscapeSql(Etime)));
            }
            if (PlateNo != string.Empty)
            {
                stringBuilder.Append(string.Format(" AND InPlate LIKE  '%{0}%'", EscapeSql(PlateNo)));
            }
            // The fragment text is stored so TrafficExport can rerun the same filter.
            Session["TrafficExport"] = stringBuilder.ToString();
            int total = 0;
            // Each returned row supplies InPlate, Num and MembersId. total is set by ref to the
            // full number of groups.
            DataTable dt = dll.GetFixTraffic(page, limit, stringBuilder.ToString(), ref total);
            if(total>0)
            {
                // All matching records, without paging, are loaded once so durations can be summed
                // in memory.
                List<InOutRecord> logs = dll.GetFixRecordList(stringBuilder.ToString());
                
                // All fixed cars are loaded once; a name is taken from the first car whose plate
                // equals InPlate exactly, and stays empty otherwise.
                List<ParkingFixCar> fixCars = parkingCarLogic.GetList();
                foreach (DataRow dr in dt.Select())
                {
                    Models.FixTrafficInfo mode = new Models.FixTrafficInfo();
                    mode.PlateNo = dr["InPlate"].ToString();
                    mode.Num = dr["Num"].ToString();
                    mode.MembersId = dr["MembersId"].ToString();
                    string name = string.Empty;
                    foreach (ParkingFixCar ite in fixCars)
                    {
                        if (ite.PlateNo == dr["InPlate"].ToString())
                        {
                            name = ite.Name;
                            break;
                        }
                    }
                    mode.Name = name;
                    int hour = 0;
                    int min = 0;
                    List<InOutRecord> rlist = null;
                     // Records are matched by MembersId, not by plate. The ordering does not
                     // affect the sum.
                     rlist = logs.Where(t => t.MembersId == mode.MembersId).OrderByDescending(t => t.InTime).ToList();
                    if(rlist.Count>0)
                    {
                        foreach(InOutRecord item in rlist)
                        {
                            // For a null OutTime, ToString gives an empty string, so records still
                            // inside the car park are left out of the total.
                            if (!item.OutTime.ToString().IsNullOrEmpty())
                            {
                                // Whole days count as 24 hours each. Minutes are added up
                                // separately, and seconds are dropped.
                                TimeSpan ts = item.OutTime.Value.Subtract(item.InTime.Value);                                
                                hour += ts.Days * 24 + ts.Hours;
                                min += ts.Minutes;
                            }                            
                        }
                    }
                    // Surplus minutes are carried into hours. Example: stays of 1h50m and 0h40m
                    // give hour 1 and min 90, so 1 more hour and 30 minutes remain, shown as
                    // "2:30".
                    int zIndex = min / 60;
                    int zIndex2 = min % 60;
                    // Minutes are not zero-padded, so 2h5m shows as "2:5".
                    mode.ServerTime = (hour+ zIndex).ToString() + ":" + zIndex2.ToString();
                    mlist.Add(mode);
                }
            }
            // count is the total number of groups, while data holds only the current page.
            ExcelPadding<Models.FixTrafficInfo> excelPadding = new ExcelPadding<Models.FixTrafficInfo>
            {
                msg = "success",
                data = mlist,
                count = total
            };
            return Content(excelPadding.ToJson());
        }
        /// <summary>
        /// 获取数据表列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult FixTrafficList(int page, int limit, string Btime, string Etime, string PlateNo)
        {
            // Lists individual in/out records, each with its own stay time. A local
            // InOutRecordLogic hides the field of the same name.
            InOutRecordLogic dll = new InOutRecordLogic();
            List<InOutRecord> ilist = new List<InOutRecord>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("  MembersId!='0' and (State=1 or State=2)");
            if (Btime != string.Empty)
            {
                stringBuilder.Append(string.Format(" and InTime>='{0}'", EscapeSql(Btime)));
            }
            if (Etime != string.Empty)
            {
                stringBuilder.Append(string.Format(" and InTime<'{0}'", EscapeSql(Etime)));
            }
            if (PlateNo != string.Empty)
            {
                // Substring(1) leaves out the first character of the entered plate. Example:
                // "AB123" searches for '%B123%'.
                stringBuilder.Append(string.Format(" and InPlate like '%{0}%'", EscapeSql(PlateNo.Substring(1))));

            }
            int total = 0;
            // page is passed as received, unlike FixTraffic, which first subtracts one. Records
            // come back in descending order.
            List<InOutRecord> data = dll.GetInList(page, limit, ref total, stringBuilder.ToString(), OrderByType.Desc);
            if (data.Count > 0)
            {
                foreach (var item in data)
                {
                    int hour = 0; int min = 0;
                    InOutRecord mode = new InOutRecord();
                    mode.InPlate = item.InPlate;
                    mode.InTime = item.InTime;
                    mode.OutTime = item.OutTime;
                    // Records without an OutTime keep 0 hours and 0 minutes.
                    if (!item.OutTime.ToString().IsNullOrEmpty())
                    {
                        TimeSpan ts = item.OutTime.Value.Subtract(item.InTime.Value);
                        hour += ts.Days * 24 + ts.Hours;
                        min += ts.Minutes;
                    }
                    // The stay is written into Remark, with days folded into hours. Example: 1 day
                    // 2h 5m gives "26小時5分鐘".
                    mode.Remark = hour.ToString()+"小時"+min.ToString()+"分鐘";
                    ilist.Add(mode);
                }
            }
            ExcelPadding<InOutRecord> excelPadding = new ExcelPadding<InOutRecord>
            {
                msg = "success",
                data = ilist,
                count = total
            };
            return Content(excelPadding.ToJson());
        }

        /// <summary>
        /// 获取操作日志列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult FCarLog(int page, int limit, string Btime, string Etime, string PlateNo, string OType)
        {
            // The export filter is reset and rebuilt below, so FCarLogExport and FCarLogPDF follow
            // the latest log query.
            Session["FCarLogExport"] = null;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            List<ParkingFixCar> carList = new List<ParkingFixCar>();
            // With no time or plate filter, the lower bound becomes the current moment in the
            // server's culture format, so only entries logged from now on match.
            if (Btime == string.Empty && Etime == string.Empty && PlateNo == string.Empty)
            {
                Btime = DateTime.Now.ToString();
            }
            // Only entries with RecordType 1 are listed; every FixCarLog this controller writes
            // uses that value.
            stringBuilder.Append(" 1=1 and RecordType=1");
            if (Btime != string.Empty)
            {
                stringBuilder.Append(string.Format(" and UpdateTime>='{0}'", EscapeSql(Btime)));
            }
            if (Etime != string.Empty)
            {
                stringBuilder.Append(string.Format(" and UpdateTime<'{0}'", EscapeSql(Etime)));
            }
            if (PlateNo != string.Empty)
            {
                stringBuilder.Append(string.Format(" and PlateNo LIKE  '%{0}%'", EscapeSql(PlateNo)));
            }
            int oType;
            // "0" means all operations. Other values are added only when they parse as an integer,
            // so this part of the fragment holds nothing but a number.
            if (OType != "0" && int.TryParse(OType, out oType))
            {
                stringBuilder.Append(string.Format(" and OType={0}", oType));
            }
            Session["FCarLogExport"] = stringBuilder.ToString();
            int total = 0;
            // page and limit are passed as received, and total is set by ref to the overall number
            // of log entries.
            List<FixCarLog> logList = fixCarLogic.GetFixCarLogList(page, limit, ref total, stringBuilder.ToString());
            if (logList.Count > 0)
            {
                // The lookup lists are loaded once and shared by every PackagingData call.
                List<Entity.Pbusiness.BusinessType> btList = businessTypeLogic.GetList();
                List<Entity.Sys.SysOrganize> orgList = organizeLogic.GetList();
                List<Entity.Pbusiness.Averagerentaltype> Averagelist = averageRentalLogic.GetList();
                foreach (FixCarLog mode in logList)
                {
                    // The log's Content is the JSON snapshot of the car, turned back into a
                    // ParkingFixCar and labelled 新.
                    ParkingFixCar tempMode = PackagingData(mode.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "新", mode);
                    carList.Add(tempMode);
                    //原始数据
                    FixCarLog nlog = fixCarLogic.GetFixCarLogRecord(mode.RecordId, mode.UpdateTime.ToString());
                    if (nlog != null)
                    {
                        ParkingFixCar tempMode2 = PackagingData(nlog.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "舊", nlog);
                        carList.Add(tempMode2);
                    }
                }
            }
            // count is the number of log entries, while data may hold two rows per entry.
            ExcelPadding<ParkingFixCar> excelPadding = new ExcelPadding<ParkingFixCar>
            {
                msg = "success",
                data = carList,
                count = total
            };
            return Content(excelPadding.ToJson());
        }

        /// <summary>
        /// 数据类型处理
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        private ParkingFixCar PackagingData(ParkingFixCar md, List<Entity.Pbusiness.BusinessType> btList,List<Entity.Sys.SysOrganize> orgList, List<Entity.Pbusiness.Averagerentaltype> Averagelist, string DataType,FixCarLog mode)
        {
            // Builds a grid row from a snapshot. Id is reused to carry the 新/舊 label instead of
            // the record's key.
            ParkingFixCar car = new ParkingFixCar()
            {
                Id=DataType,
                PlateNo=md.PlateNo,
                Name = md.Name,
                CardNum = md.CardNum,
                Address = md.Address,
                Phone = md.Phone,
                Brand = md.Brand,
                Color = md.Color,
                PlateType = md.PlateType,
                PlaceNum = md.PlaceNum,
                CarType = md.CarType
            };
            //业务类型
            string businessName  = "月卡車";
            // Business names default to 月卡車 when no type matches.
            if (btList.Count > 0)
            {
                // BId text is compared with BusinessType as a string; among several matches the
                // highest BId in string order wins.
                List<Entity.Pbusiness.BusinessType> btids = btList.Where(t => t.BId == md.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                if (btids.Count > 0)
                {
                    businessName = btids[0].BusinessName;
                }
            }
            car.BusinessName = businessName;
            car.Compatibility = md.Compatibility;
            //回收状态
            car.RecyclingState = md.RecyclingState;
            car.ISShow =md.ISShow;
            car.BeginTime = md.BeginTime;
            car.EndTime = md.EndTime;
            car.Remark = md.Remark;
            car.VipNo= md.VipNo;
            car.VipMoney= md.VipMoney;
            car.CreateId= md.CreateId;
            car.CreateTime=md.CreateTime;
            car.Channel=md.Channel;
            car.ChannelType=md.ChannelType;
            car.HourPeriod=md.HourPeriod;
            car.BlackWhite=md.BlackWhite;
            string orgName = string.Empty;
            // OrgId is overwritten with the organisation's name, and stays empty when the id is
            // blank or unmatched.
            if (orgList.Count>0 && md.OrgId != null && md.OrgId != string.Empty)
            {
                List<Entity.Sys.SysOrganize> orids = orgList.Where(t => t.Id == md.OrgId.ToString()).OrderByDescending(t => t.Id).ToList();
                if (orids.Count > 0)
                {
                    orgName = orids[0].FullName;
                }
            }
            car.OrgId = orgName;
            // The updater and update time come from the log entry, not from the snapshot.
            car.UpdateId = mode.UpdateId;
            car.UpdateTime = mode.UpdateTime;
            string aveName = string.Empty;
            if (Averagelist.Count > 0)
            {
                List<Entity.Pbusiness.Averagerentaltype> averages = Averagelist.Where(t => t.Id == md.AverageType.ToString()).OrderByDescending(t => t.Id).ToList();
                if (averages.Count > 0)
                {
                    aveName = averages[0].TypeName;
                }
            }
            car.AverageName = aveName;
            car.Area = md.Area;
            // Upload carries the entry's OType, so the grid can show which operation the row
            // records.
            car.Upload = mode.OType;
            return car;
        }
        /// <summary>
        /// Text-only version of PackagingData for exports. PlateNo comes from the log entry rather
        /// than the snapshot, and state and list values become labels.
        /// </summary>
        private Models.FixCar ExportPackagingData(ParkingFixCar md, List<Entity.Pbusiness.BusinessType> btList, List<Entity.Sys.SysOrganize> orgList, List<Entity.Pbusiness.Averagerentaltype> Averagelist, string DataType, FixCarLog mode)
        {
             Models.FixCar car = new Models.FixCar();
            car.Id = DataType;
            car.PlateNo = mode.PlateNo;          
            car.Name = md.Name;
            car.Address = md.Address;
            car.Phone = md.Phone;
            car.PlaceNum = md.PlaceNum;

            //业务类型
            string businessName = "月卡車";
            if (btList.Count > 0)
            {
                List<Entity.Pbusiness.BusinessType> btids = btList.Where(t => t.BId == md.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                if (btids.Count > 0)
                {
                    businessName = btids[0].BusinessName;
                }
            }
            car.BusinessName = businessName;
            //回收状态
            string recyclingState = "有效";
            // Only RecyclingState 1 counts as 有效; any other value is shown as 已回收.
            if (md.RecyclingState != 1)
            {
                recyclingState = "已回收";
            }
            car.RecyclingState = recyclingState;
            //黑白名单
            string bakWhit = "白名單";
            if (md.BlackWhite != 1)
            {
                bakWhit = "黑名單";
            }
            car.BlackWhite = bakWhit;
            car.Remark = md.Remark;
            string orgName = string.Empty;
            if (orgList.Count > 0 && md.OrgId != null && md.OrgId != string.Empty)
            {
                List<Entity.Sys.SysOrganize> orids = orgList.Where(t => t.Id == md.OrgId.ToString()).OrderByDescending(t => t.Id).ToList();
                if (orids.Count > 0)
                {
                    orgName = orids[0].FullName;
                }
            }
            car.FullName = orgName;
            car.UpdateId = mode.UpdateId;
            car.UpdateTime = mode.UpdateTime.ToString();
            // OType 1 is 新增, 2 is 修改, and every other value, 3 from Delete included, is shown as
            // 删除.
            string other = "删除";
            if (mode.OType == 1)
            {
                other = "新增";
            }
            else if (mode.OType == 2)
            {
                other = "修改";
            }
            car.Other = other;
            string aveName = string.Empty;
            if (Averagelist.Count > 0)
            {
                List<Entity.Pbusiness.Averagerentaltype> averages = Averagelist.Where(t => t.Id == md.AverageType.ToString()).OrderByDescending(t => t.Id).ToList();
                if (averages.Count > 0)
                {
                    aveName = averages[0].TypeName;
                }
            }
            car.AverageName = aveName;
            return car;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal. Example: O'B
        /// becomes O''B. null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion
        #region 导出操作日志

        /// <summary>
        /// 获取导出操作日志数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult FCarLogExport()
        {
            // Needs an earlier FCarLog request in the same session; reruns the stored fragment
            // without paging.
            try
            {
                if (Session["FCarLogExport"] != null)
                {
                    //获取导出文件数据
                    List<FixCarLog> logList = fixCarLogic.GetFixCarLogList(Session["FCarLogExport"].ToString());
                    if (logList.Count > 0)
                    {
                        List<Models.FixCar> exportlist = new List<Models.FixCar>();
                        List<Entity.Pbusiness.BusinessType> btList = businessTypeLogic.GetList();
                        List<Entity.Sys.SysOrganize> orgList = organizeLogic.GetList();
                        List<Entity.Pbusiness.Averagerentaltype> Averagelist = averageRentalLogic.GetList();
                        //配置导出数据
                        foreach (FixCarLog mode in logList)
                        {
                            // Same pairing as FCarLog: each entry gives a 新 row, followed by a 舊
                            // row when an earlier snapshot is found.
                            Models.FixCar tempMode = ExportPackagingData(mode.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "新", mode);
                            exportlist.Add(tempMode);
                            //原始数据
                            FixCarLog nlog = fixCarLogic.GetFixCarLogRecord(mode.RecordId, mode.UpdateTime.ToString());
                            if (nlog != null)
                            {
                                Models.FixCar tempMode2 = ExportPackagingData(nlog.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "舊", nlog);
                                exportlist.Add(tempMode2);
                            }
                        }
                        // count here is the number of exported rows, with pairs counted
                        // individually.
                        ExcelPadding<Models.FixCar> excelPadding = new ExcelPadding<Models.FixCar>
                        {
                            msg = "success",
                            data = exportlist,
                            count = exportlist.Count
                        };
                        return Content(JsonHelper.ToJson(excelPadding));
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
            catch (Exception)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// 打印月租车辆操作记录
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult FCarLogPDF(string Etime,string Btime,string OType)
        {

            //创建document对象，指明布局
            Document document = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);
            // Same write, stamp and rewrite sequence as CarInfoPDF, in its own timestamped file.
            string fileDir = Server.MapPath("~/Uploads/PDF/");
            string filename = "月租車操作日誌記錄表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") +".pdf";
            fileDir += filename;
            FileStream fs = new FileStream(fileDir, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            BaseFont bfSong = BaseFont.CreateFont(ConfigComon.PdfFont, "Identity-H", false);
            Font fontFirstTitle = new Font(bfSong, 12, Font.NORMAL, BaseColor.Black);
            Font fontTwoTitle = new Font(bfSong, 8, Font.NORMAL, BaseColor.Black);
            Font fontContext = new Font(bfSong, 8);
            document.Open();
            // 14 columns, so the title row, the header row and each data row must each add 14
            // cells.
            PdfPTable table = new PdfPTable(14);//创建一个14列的表格
            string btime = string.Empty;
            // The title gets the date range and operation name only when both dates are given. An
            // OType other than 1 to 3 leaves the parentheses empty, for example "start-end()".
            if (Btime != string.Empty && Etime != string.Empty)
            {
                string otypeName = string.Empty;
                if (OType == "1")
                {
                    otypeName = "新增";
                }else if (OType == "2")
                {
                    otypeName = "修改";
                }
                else if (OType == "3")
                {
                    otypeName = "删除";
                }
                btime = Btime + "-" +Etime +"("+ otypeName +")";
            }
            PdfPCell mergeRowCell = new PdfPCell(new Phrase("月租車操作日誌記錄表"+ btime, fontFirstTitle));
            mergeRowCell.Colspan = 14;//设置该单元格横跨14列
            mergeRowCell.HorizontalAlignment = 1;
            mergeRowCell.PaddingBottom = 6f;
            table.AddCell(mergeRowCell);
            //标题
            PdfPCell cell = new PdfPCell(new Phrase("", fontContext));
            // The blank first header cell heads the column that holds the 新/舊 label.
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("操作", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("操作人", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("操作時間", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("車牌號碼", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("姓名", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("公司機構", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("聯繫電話", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("車位編號", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("類型", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("狀態", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("黑白名單", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("月租種類", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("地址", fontContext));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);
            //导出数据
            if (Session["FCarLogExport"] != null)
            {

                //获取导出文件数据
                List<FixCarLog> logList = fixCarLogic.GetFixCarLogList(Session["FCarLogExport"].ToString());
                //导出数据
                if (logList.Count > 0)
                {
                    // Rows come from the stored session filter. The Btime, Etime and OType
                    // parameters only shape the title.
                    List<Models.FixCar> exportlist = new List<Models.FixCar>();
                    List<Entity.Pbusiness.BusinessType> btList = businessTypeLogic.GetList();
                    List<Entity.Sys.SysOrganize> orgList = organizeLogic.GetList();
                    List<Entity.Pbusiness.Averagerentaltype> Averagelist = averageRentalLogic.GetList();
                    //配置导出数据
                    foreach (FixCarLog mode in logList)
                    {
                        Models.FixCar tempMode = ExportPackagingData(mode.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "新", mode);
                        exportlist.Add(tempMode);
                        //原始数据
                        FixCarLog nlog = fixCarLogic.GetFixCarLogRecord(mode.RecordId,mode.UpdateTime.ToString());
                        if (nlog != null)
                        {
                            Models.FixCar tempMode2 = ExportPackagingData(nlog.Content.ToObject<ParkingFixCar>(), btList, orgList, Averagelist, "舊", nlog);
                            exportlist.Add(tempMode2);
                        }
                    }
                    foreach (Models.FixCar m in exportlist)
                    {
                        // m.Id carries the 新/舊 label set by ExportPackagingData.
                        cell = new PdfPCell(new Phrase(m.Id, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.Other, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.UpdateId, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // UpdateTime was already turned into text by ExportPackagingData.
                        cell = new PdfPCell(new Phrase(m.UpdateTime.ToString(), fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.PlateNo, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.Name, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.FullName, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.Phone, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.PlaceNum, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.BusinessName, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.RecyclingState, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.BlackWhite, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.AverageName, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(m.Address, fontContext));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                    }
                }
            }
            // Closing document and stream before the reader pass is required so PdfReader sees a
            // complete file.
            document.Add(table);
            document.Close();
            fs.Close();
            // As in CarInfoPDF, the file is flattened through PdfStamper into memory and then
            // overwritten with the result.
            PdfReader pdfReader = new PdfReader(fileDir);
            MemoryStream stream = new MemoryStream();
            PdfStamper ps = new PdfStamper(pdfReader, stream) { FormFlattening = true };//PdfStamper新建，指向开始创建的文件
            ps.Close();
            pdfReader.Close();

            byte[] pdfBytes = stream.ToArray();

            FileStream pdfFile = new FileStream(fileDir, FileMode.Create, FileAccess.Write);

            pdfFile.Write(pdfBytes, 0, pdfBytes.Length);

            pdfFile.Flush(); pdfFile.Close();
            // The filename is URL-encoded for the download header, and the file is left in the PDF
            // folder.
            return File(fileDir, "application/pdf", Url.Encode(filename));
        }

        /// <summary>
        /// 获取流量统计数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TrafficExport()
        {
            // Needs an earlier FixTraffic request in the same session, and uses the same
            // aggregation as that action.
            try
            {
                if (Session["TrafficExport"] != null)
                {
                    InOutRecordLogic dll = new InOutRecordLogic();
                    //获取导出文件数据
                    int total = 0;
                    // Requests page 0 with size 2000 using the same arguments FixTraffic passes as
                    // page and limit, so this export covers the first 2000 groups at most.
                    DataTable dt = dll.GetFixTraffic(0, 2000, Session["TrafficExport"].ToString(), ref total);
                    if (total > 0)
                    {
                        List<Models.FixTrafficInfo> exportlist = new List<Models.FixTrafficInfo>();
                        // All records matching the stored fragment are loaded to sum durations per
                        // MembersId.
                        List<InOutRecord> logs = dll.GetFixRecordList(Session["TrafficExport"].ToString());

                        List<ParkingFixCar> fixCars = parkingCarLogic.GetList();
                        foreach (DataRow dr in dt.Select())
                        {
                            Models.FixTrafficInfo mode = new Models.FixTrafficInfo();
                            mode.PlateNo = dr["InPlate"].ToString();
                            mode.Num = dr["Num"].ToString();
                            mode.MembersId = dr["MembersId"].ToString();
                            string name = string.Empty;
                            foreach (ParkingFixCar ite in fixCars)
                            {
                                if (ite.PlateNo == dr["InPlate"].ToString())
                                {
                                    name = ite.Name;
                                    break;
                                }
                            }
                            mode.Name = name;
                            int hour = 0;
                            int min = 0;
                            List<InOutRecord> rlist = null;
                            rlist = logs.Where(t => t.MembersId == mode.MembersId).OrderByDescending(t => t.InTime).ToList();
                            if (rlist.Count > 0)
                            {
                                foreach (InOutRecord item in rlist)
                                {
                                    // Records without an OutTime are skipped, as in FixTraffic.
                                    if (!item.OutTime.ToString().IsNullOrEmpty())
                                    {
                                        TimeSpan ts = item.OutTime.Value.Subtract(item.InTime.Value);
                                        hour += ts.Days * 24 + ts.Hours;
                                        min += ts.Minutes;
                                    }
                                }
                            }
                            // The same minute carry as FixTraffic. Example: 3 hours plus 125
                            // minutes gives 5小時5分.
                            int zIndex = min / 60;
                            int zIndex2 = min % 60;
                            // Exported text uses 小時 and 分, where the on-screen grid uses "H:M".
                            mode.ServerTime = (hour + zIndex).ToString() + "小時" + zIndex2.ToString() + "分";
                            exportlist.Add(mode);
                        }

                        ExcelPadding<Models.FixTrafficInfo> excelPadding = new ExcelPadding<Models.FixTrafficInfo>
                        {
                            msg = "success",
                            data = exportlist,
                            count = total
                        };
                        // count is the full group total from GetFixTraffic, which can exceed the
                        // number of exported rows.
                        return Content(JsonHelper.ToJson(excelPadding));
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
            catch (Exception)
            {
                return Error("對不起，操作失敗。", null);
            }
        }
        #endregion



    }
}
