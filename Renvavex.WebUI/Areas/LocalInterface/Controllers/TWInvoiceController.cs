/*
 * Passes electronic invoice work between this system's own records and a remote invoice service.
 * The service's base address, seller identifier and API key come from settings. Every outbound
 * call follows one pattern: build a NameValueCollection that starts with the seller identifier and
 * key, log it as JSON with the key masked by HideKey, post it as multipart form data to a path
 * under the base address, then turn the reply into a JSON object with a code and a message. Number
 * fetching runs GetInvoiceNo, then InvoiceNoOperate, which stores new ranges through
 * InvoiceNoLogic and confirms them with IvNoReceiveOK. The two upload actions read pending rows
 * from ElectronicInvoiceLogic and write each row's outcome back through it.
 */
using Renvavex.Entity.Invoice;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.Invoice;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Log;
using MyLog = Renvavex.Utility.MyLog;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.Invoice;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// Each action stands alone and shares only the fields below. Every remote call is a blocking
    /// post whose reply comes back as a plain string, and each action decides for itself what an
    /// empty reply means.
    /// </summary>
    public class TWInvoiceController : ApiController
    {
        /// <summary>
        /// Checks for and inserts fetched number ranges; only InvoiceNoOperate uses it.
        /// </summary>
        public InvoiceNoLogic invoiceNoLogic;
        /// <summary>
        /// Supplies the pending invoice records and receives the upload status updates for both
        /// upload actions.
        /// </summary>
        public ElectronicInvoiceLogic electronicInvoiceLogic;
        /// <summary>
        /// These settings are read in field initializers, so every controller instance reads them
        /// again when it is created. Sidentifier and InvoiceKey go into every request body, and
        /// HideKey masks InvoiceKey in the logs.
        /// </summary>
        public string Sidentifier = SettingHelper.GetXmlFileNodeValue("Sidentifier");
        public string InvoiceKey = SettingHelper.GetXmlFileNodeValue("InvoiceKey");
        /// <summary>
        /// Holds only the base address. Each call appends a path that starts with a slash, such as
        /// "/ReceiveEInvoice/PostWebAPI.aspx", so a setting that ends in a slash gives a double
        /// slash in the URL.
        /// </summary>
        public string ServerIP = SettingHelper.GetXmlFileNodeValue("InvoiceUrl");
        /// <summary>
        /// Creates its own logic objects, so no instance shares them through these fields.
        /// </summary>
        public TWInvoiceController()
        {
            invoiceNoLogic = new InvoiceNoLogic();
            electronicInvoiceLogic = new ElectronicInvoiceLogic();
        }
        /// <summary>
        /// 获取票号相关信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object GetInvoiceNo(string year, int month, string machineNo, int volume)
        {
            string invoiceNoResult = InvoiceNoOperate(year, month, machineNo, volume);
            // InvoiceNoOperate returns a message rather than a code. Only this exact success text
            // counts as success; any other message, including its default failure text, becomes
            // the msg of a "500" reply.
            if (invoiceNoResult == "取号成功")
            {
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "200", msg = "succeed" });
            }
            return ApiResponseHelper.ToJson(new { code = "500", msg = invoiceNoResult });
        }
        /// <summary>
        /// 上传发票操作
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        [HttpGet]
        public object UploadInvoiceRecord(string ss)
        {
            try
            {
                // result stays "succeed" unless some reply carries a PostError.
                string result = "succeed";
                int TotalNum = 0;
                // The filter picks rows with IsUpload=1 and State 2 or 4, so the State test below
                // only has to tell those two apart. State 2 is sent as "1", and State 4, the
                // voided case, as "2".
                string filter = string.Format(" 1=1 and IsUpload=1 and State in(2,4)");
                // GetRecordList gets 1, 5 and the filter and fills TotalNum by reference. Only the
                // returned list is used here.
                List<ElectronicInvoice> LstRecord = electronicInvoiceLogic.GetRecordList(1, 5, ref TotalNum, filter);
                if (LstRecord.Count > 0)
                {
                    // Each record goes out in its own request with one-element main and item
                    // lists, so WId always names the record of the current pass.
                    foreach (var item in LstRecord)
                    {
                        #region 1.1 设置上传主资料参数json

                        List<InvoiceMain> JInvoiceMains = new List<InvoiceMain>();
                        List<InvoiceItem> JInvoiceItems = new List<InvoiceItem>();
                        string WId = string.Empty;

                        InvoiceMain JInvoiceMain = new InvoiceMain();
                        JInvoiceMain.InvoiceNumber = item.TaxNumber;//发票号码
                        if (item.State == 2)
                        {
                            JInvoiceMain.InvoiceState = "1";
                        }
                        else
                        {
                            //作废发票
                            JInvoiceMain.InvoiceState = "2";
                        }
                        // ToShortDateString follows the current thread culture, so the date text
                        // depends on the server's culture. Replacing '-' with '/' turns a
                        // yyyy-MM-dd pattern into the yyyy/MM/dd form shown.
                        JInvoiceMain.InvoiceDate = item.CreateTime.ToShortDateString().Replace('-', '/');//发票日期格式：2022/01/01
                        JInvoiceMain.InvoiceTime = item.CreateTime.ToString("HH:mm:ss");//发票时间

                        JInvoiceMain.SIdentifier = Sidentifier;//销方识别号
                        JInvoiceMain.MachineNo = item.MachineNo;//机号
                        JInvoiceMain.BIdentifier = string.Empty;//买方识别号
                        JInvoiceMain.BName = string.Empty;//买方名称

                        JInvoiceMain.InvoiceType = "07";//発票類別（07 or 04）

                        JInvoiceMain.CarrierType = string.Empty;
                        JInvoiceMain.CarrierId1 = string.Empty;//载具显码(手机条码)
                        JInvoiceMain.CarrierId2 = string.Empty;//载具隐码(自然人凭证)

                        JInvoiceMain.PrintMark = "Y";//是否打印发票
                        JInvoiceMain.DonateNo = string.Empty;//捐赠码
                        JInvoiceMain.RandomNumber = item.VerificationCode;//随机码

                        // The amount is treated as tax-inclusive: InTaxAMT and TotalAMT get the
                        // same whole-number value.
                        JInvoiceMain.InTaxAMT = Convert.ToInt32(item.Amount);//应稅销售额
                        JInvoiceMain.FreeTaxAMT = 0;//免稅銷售額合計
                        JInvoiceMain.ZeroTaxAMT = 0;//零稅率銷售額合計
                        JInvoiceMain.TaxType = 1;//課稅別(1：應稅、2：零稅率、3：免稅)
                        JInvoiceMain.TaxRate = 0.05;//稅率%
                        // Dividing by 21 equals 0.05/1.05, which is the 5% tax inside a
                        // tax-inclusive total. For example, 105 gives exactly 5, 100 gives 4.76
                        // and rounds to 5, and 50 gives 2.38 and rounds to 2. Whole-number amounts
                        // never land exactly on .5, so the midpoint rule never decides. The
                        // rounded double is turned into text and parsed back to int.
                        JInvoiceMain.TaxAMT = int.Parse(Math.Round(Convert.ToDouble(JInvoiceMain.InTaxAMT) / 21d, MidpointRounding.AwayFromZero).ToString());//稅額合計
                        JInvoiceMain.TotalAMT = Convert.ToInt32(item.Amount);//總計金額

                        JInvoiceMains.Add(JInvoiceMain);

                        #endregion

                        #region 1.2 设置上传明细资料参数json
                        // The single line item mirrors the main record: the plate number is the
                        // product name, the quantity is 1, and the amount is the whole invoice
                        // total.
                        InvoiceItem JInvoicItem = new InvoiceItem();

                        JInvoicItem.InvoiceNumber = item.TaxNumber;//发票号码
                        JInvoicItem.SIdentifier = Sidentifier;//销方识别号
                        JInvoicItem.ProductID = string.Empty;//货品编号(料号 / 产品编号 / 货品ID)
                        JInvoicItem.ProductName = item.PlateNo;//货品名称(料名)
                        JInvoicItem.Quantity = 1;
                        JInvoicItem.Unit = "PCS";
                        JInvoicItem.Amount = Convert.ToInt32(item.Amount);
                        JInvoicItem.TaxType = "1";
                        JInvoiceItems.Add(JInvoicItem);

                        WId = item.Id;

                        #endregion

                        #region 1.3 设置请求参数
                        // Both lists are serialized to JSON text and sent as plain form values
                        // next to the seller identifier and key.
                        NameValueCollection dataUpload = new NameValueCollection(); //传输资料 
                        dataUpload.Add("Sidentifier", Sidentifier);
                        dataUpload.Add("ApiKey", InvoiceKey);
                        dataUpload.Add("JsonMain", JsonModel.Serialize(JInvoiceMains));
                        dataUpload.Add("JsonItem", JsonModel.Serialize(JInvoiceItems));

                        // content is used only for the log line; the post sends dataUpload itself.
                        string content = JsonModel.NameVlueToJson(dataUpload);
                        // HideKey runs before writing, so the key sent as ApiKey stays out of the
                        // log.
                        MyLog.WriteLog.WriteLogMessage("发票记录的上传_UploadInvoiceRecord:" + HideKey(content.ToString()));
                        string response = string.Empty;
                        response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/ReceiveEInvoice/PostWebAPI.aspx", dataUpload);
                        MyLog.WriteLog.WriteLogMessage("发票记录上传结果:" + response);
                        // An empty reply skips every update, so this code leaves the record as it
                        // was and it still matches the filter on the next call.
                        if (response != string.Empty)
                        {
                            // The reply is a JSON array, and only its first element is read. An
                            // empty array makes the index throw into the catch, which ends the
                            // whole run with code "500".
                            List<ReceiveInvoiceResult> receiveInvoiceResults = JsonModel.Deserialize<List<ReceiveInvoiceResult>>(response);
                            ReceiveInvoiceResult result1 = receiveInvoiceResults[0];
                            //更新上传成功的发票记录
                            if (result1.PostError == string.Empty && result1.IvErrorMsgCount == "0")
                            {
                                electronicInvoiceLogic.UpdateRecordUpload(1, WId, string.Empty);
                            }
                            //更新上传失败的发票纪录
                            else if (result1.PostError != string.Empty)
                            {
                                // A PostError changes no record. Its error info replaces result,
                                // so the final msg carries the info from the last record that
                                // failed this way, while the code stays "200".
                                MyLog.WriteLog.WriteLogMessage("基本信息资料有误,需要核实！！！！");
                                result = result1.IvErrorMsgInfo;
                            }
                            else if (result1.PostError == string.Empty && int.Parse(result1.IvErrorMsgCount) > 0)
                            {
                                // The post was accepted but some items carry errors, so the record
                                // is first marked 1 like a success. Each listed error whose text
                                // lacks "發票重複" is then written back with 2 and its message, so
                                // that rejection alone leaves the record at 1. A count that is not
                                // a number makes int.Parse throw into the catch.
                                electronicInvoiceLogic.UpdateRecordUpload(1, WId, string.Empty);
                                // IvErrorMsgInfo holds a second JSON array, nested as text inside
                                // the reply.
                                List<ErrorMsgInfo> receiveInvoiceResult = JsonModel.Deserialize<List<ErrorMsgInfo>>(result1.IvErrorMsgInfo);
                                foreach (var msgInfo in receiveInvoiceResult)
                                {
                                    if (!msgInfo.ErrMsg.Contains("發票重複"))
                                    {
                                        // Errors are matched back to records by invoice number
                                        // within this batch. First throws when nothing matches,
                                        // which turns the whole call into a "500" reply.
                                        var wid = LstRecord.Where(t => t.TaxNumber == msgInfo.InvoiceNumber).First().Id;
                                        electronicInvoiceLogic.UpdateRecordUpload(2, wid, msgInfo.ErrMsg);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                // Code "200" means the loop finished, not that the service accepted every record.
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "200", msg = result });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "UploadInvoiceRecord_发票记录上传", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                // Any exception ends the loop at once. Records already handled keep their updates,
                // and later ones are not posted in this call.
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }
        }
        /// <summary>
        /// 请求票号验证
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object InvoiceRangeCheck(string year, int month, string machineNo, int volume)
        {
            // Asks the service to check the number ranges for one year, month and machine. The
            // reply is either a bare three-character code or a JSON array of results.
            try
            {
                #region 1.1 设置请求参数
                NameValueCollection dataUpload = new NameValueCollection(); //传输资料 
                dataUpload.Add("Sidentifier", Sidentifier);
                dataUpload.Add("ApiKey", InvoiceKey);
                dataUpload.Add("YYYY", year);
                // The month goes out as two digits: 3 becomes "03", and 12 stays "12".
                dataUpload.Add("MM", month.ToString().PadLeft(2, '0'));
                dataUpload.Add("MachineNo", machineNo);
                #endregion 

                //1.2 将json请求报文，记录到日志
                string content = JsonModel.NameVlueToJson(dataUpload);
                MyLog.WriteLog.WriteLogMessage("票号验证请求_InvoiceRangeCheck:" + HideKey(content.ToString()));
                string response = string.Empty;
                //2.调用接口                
                response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/GetInfo/GetRangeCheckAPI.aspx", dataUpload);
                MyLog.WriteLog.WriteLogMessage("取号结果:" + response);
                if (response != string.Empty)
                {
                    // A three-character reply is taken as a status code and returned unchanged as
                    // the code. A longer reply is parsed as JSON, and a parse failure throws into
                    // the catch.
                    if (response.Length == 3)
                    {
                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = response, msg = "验证失败" });

                    }
                    else
                    {
                        //3.对接口返回的结果解析保存数据
                        List<InvoiceRangeCheckResult> receiveInvoiceResults = JsonModel.Deserialize<List<InvoiceRangeCheckResult>>(response);
                        // code here is the number 200, not the string "200" used by the other
                        // replies, so the JSON type of code differs between paths.
                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = 200, msg = "succeed",result= receiveInvoiceResults });
                    }
                }
                // An empty reply gives "500".
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "InvoiceCheck_检查票号", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }
        }
        /// <summary>
        /// 发送心跳数据
        ///  确认指定POS机是否已经在财政部进行了注册
        /// </summary>
        /// <param name="machineNo"></param>
        /// <returns></returns>
        [HttpGet]
        public object InvoiceHeart(string machineNo)
        {
            // Sends a heartbeat for one machine with PostType "1".
            try
            {
                #region 1.1 设置请求参数
                NameValueCollection dataUpload = new NameValueCollection(); 
                dataUpload.Add("Sidentifier", Sidentifier);
                dataUpload.Add("ApiKey", InvoiceKey);
                dataUpload.Add("MachineNo", machineNo);
                dataUpload.Add("PostType", "1");

                #endregion 

                //1.2 将json请求报文，记录到日志
                string content = JsonModel.NameVlueToJson(dataUpload);                
                MyLog.WriteLog.WriteLogMessage("心跳检测_InvoiceHeart:" + HideKey(content));
                string response = string.Empty;
                //2.调用接口                
                response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/ReceiveEInvoice/PostHeartJumpAPI.aspx", dataUpload);
                MyLog.WriteLog.WriteLogMessage("心跳结果:" + response);
                // The outcome depends only on whether the reply is empty. Any non-empty reply,
                // whatever it holds, returns code "500", and only an empty reply returns "200".
                if (response != string.Empty)
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
                }
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "200", msg = "succeed" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "InvoiceHeart_心跳", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }
        }
        /// <summary>
        /// 每日发票额度检查
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object GetInvoiceDayCheck(string year,string machineNo)
        {
            try
            {
                #region 1.1 设置请求参数
                // The year argument is sent unchanged as the InvoiceDate field.
                NameValueCollection dataUpload = new NameValueCollection();
                dataUpload.Add("Sidentifier", Sidentifier);
                dataUpload.Add("ApiKey", InvoiceKey);
                dataUpload.Add("InvoiceDate", year);
                dataUpload.Add("MachineNo", machineNo);
                dataUpload.Add("ReturnCancel", "1");//发票开立张数-开标张数+作废张数
                #endregion 

                //1.2 将json请求报文，记录到日志
                string content = JsonModel.NameVlueToJson(dataUpload);
                MyLog.WriteLog.WriteLogMessage("每日发票上传检测_ GetInvoiceDayCheck:" + HideKey(content.ToString()));
                string response = string.Empty;
                //2.调用接口                
                response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/GetInfo/GetIvCheckInfoAPI.aspx", dataUpload);
                MyLog.WriteLog.WriteLogMessage("返回结果:" + response);
                if (response != string.Empty)
                {
                    // "405" gets its own message. Any other three-character reply is returned as
                    // its own code with "faile". A longer reply is parsed as a JSON array and
                    // returned with the number 200 as code.
                    if (response.Length == 3 && response == "405")
                    {
                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "405", msg = "無发票上传记录" });
                    }
                    else if (response.Length == 3 && response != "405")
                    {
                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = response, msg = "faile" });
                    }
                    else
                    {
                        //3.对接口返回的结果解析
                        List<InvoiceCheckResult> receiveInvoiceResults = JsonModel.Deserialize<List<InvoiceCheckResult>>(response);
                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = 200, msg = "succeed", result = receiveInvoiceResults });
                    }                   
                }
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "GetInvoiceDayCheck_每日发票上传检测", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new { code = "500", msg = "faile" });
            }

           
        }
        /// <summary>
        /// 上传折让的发票操作
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public void  UploadAceRecord()
        {
            try
            {
                // Unlike UploadInvoiceRecord, this action sends all selected records together in
                // one request and returns nothing. Callers learn the outcome only from the log and
                // the record updates.
                int TotalNum = 0;
                // Uses the same filter and arguments as UploadInvoiceRecord, so both actions
                // choose from the same pending rows.
                string filter = string.Format(" 1=1 and IsUpload=1 and State in(2,4)");
                List<ElectronicInvoice> LstRecord = electronicInvoiceLogic.GetRecordList(1, 5, ref TotalNum, filter);
                if (LstRecord.Count > 0)
                {
                    #region 1.1 设置上传主资料参数json

                    List<InvoiceAceMain> JInvoiceAceMains = new List<InvoiceAceMain>();
                    List<InvoiceAceItem> JInvoiceAceItems = new List<InvoiceAceItem>();
                    string WId = string.Empty;

                    foreach (var item in LstRecord)
                    {
                        InvoiceAceMain JInvoiceMain = new InvoiceAceMain();
                        // The allowance number reuses the invoice's TaxNumber. The item below sets
                        // both AceNumber and InvoiceNumber to it, and later error lookups match on
                        // that value.
                        JInvoiceMain.AceNumber = item.TaxNumber;//发票号码
                        // Uses the same mapping as the invoice upload: State 2 becomes "1", and
                        // State 4 becomes "2".
                        if (item.State == 2)
                        {
                            JInvoiceMain.AceState = "1";
                        }
                        else
                        {
                            //作废发票
                            JInvoiceMain.AceState = "2";
                        }
                        JInvoiceMain.AceDate = item.CreateTime.ToShortDateString().Replace('-', '/');//发票日期格式：2022/01/01
                        JInvoiceMain.SIdentifier = Sidentifier;//销方识别号
                        JInvoiceMain.Bidentifier = string.Empty;//买方识别号
                        JInvoiceMain.Bname = "";//买方名称
                        JInvoiceMain.AceType = "2";//折讓單類別
                        JInvoiceAceMains.Add(JInvoiceMain);

                        #region 1.2 设置上传折让明细资料参数json
                        InvoiceAceItem JInvoicItem = new InvoiceAceItem();

                        JInvoicItem.AceNumber = item.TaxNumber;
                        JInvoicItem.InvoiceNumber = item.TaxNumber;//发票号码
                        JInvoicItem.Sidentifier = Sidentifier;//销方识别号
                        JInvoicItem.ProductID = string.Empty;//货品编号(料号 / 产品编号 / 货品ID)
                        JInvoicItem.ProductName = item.PlateNo;//货品名称(料名)
                        // Unit price and tax amount are sent as 0, while Amount carries the whole
                        // total.
                        JInvoicItem.UnitPrice = 0;//單價
                        JInvoicItem.Quantity = 1;
                        JInvoicItem.Unit = "PCS";
                        JInvoicItem.Amount = Convert.ToInt32(item.Amount);
                        JInvoicItem.TaxAmt = 0;
                        JInvoicItem.TaxType = "1";
                        JInvoiceAceItems.Add(JInvoicItem);

                        // Ids are joined with a trailing comma, for example "a,b,". The Substring
                        // calls below drop the last character to give "a,b". The Count check above
                        // guarantees at least one Id, so the string is never empty there.
                        WId += item.Id+",";

                        #endregion
                    }


                    #endregion



                    #region 1.3 设置请求参数
                    NameValueCollection dataUpload = new NameValueCollection(); //传输资料 
                    dataUpload.Add("Sidentifier", Sidentifier);
                    dataUpload.Add("ApiKey", InvoiceKey);
                    dataUpload.Add("JsonMain", JsonModel.Serialize(JInvoiceAceMains));
                    dataUpload.Add("JsonItem", JsonModel.Serialize(JInvoiceAceItems));

                    string content = JsonModel.NameVlueToJson(dataUpload);
                    MyLog.WriteLog.WriteLogMessage("折上发票记录的上传_ UploadAceRecord:" + HideKey(content.ToString()));
                    string response = string.Empty;
                    response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/ReceiveEInvoice/PostAceWebAPI.aspx", dataUpload);
                    MyLog.WriteLog.WriteLogMessage("折上发票记录上传结果:" + response);
                    if (response != string.Empty)
                    {
                        // This reply is read as a single object, not as an array as in
                        // UploadInvoiceRecord.
                        InvoiceAceResult result1 = JsonModel.Deserialize<InvoiceAceResult>(response);
                        //更新上传成功的发票记录
                        if (result1.PostError == string.Empty && result1.AceErrorMsgCount == "0")
                        {
                            // On full success, the whole comma-joined Id list goes to
                            // UpdateRecordUpload in one call with 1.
                            electronicInvoiceLogic.UpdateRecordUpload(1, WId.Substring(0, WId.Length - 1), string.Empty);
                        }
                        //更新上传失败的发票纪录
                        else if (result1.PostError != string.Empty)
                        {
                            // A PostError leaves every record in the batch untouched, so all of
                            // them are sent again on the next call.
                            MyLog.WriteLog.WriteLogMessage("基本信息资料有误,需要核实！！！！");
                        }
                        else if (result1.PostError == string.Empty && int.Parse(result1.AceErrorMsgCount) > 0)
                        {
                            // With item errors, the whole batch is first marked 1. Every listed
                            // error, with no text exclusion this time, is then written back with 2
                            // for the record whose TaxNumber matches. First throws if none
                            // matches, and the catch only logs it.
                            electronicInvoiceLogic.UpdateRecordUpload(1, WId.Substring(0, WId.Length - 1), string.Empty);
                            List<ErrorMsgInfo> receiveInvoiceResult = JsonModel.Deserialize<List<ErrorMsgInfo>>(result1.AceErrorMsgInfo);
                            foreach (var msgInfo in receiveInvoiceResult)
                            {
                                var wid = LstRecord.Where(t => t.TaxNumber == msgInfo.InvoiceNumber).First().Id;
                                electronicInvoiceLogic.UpdateRecordUpload(2, wid, msgInfo.ErrMsg);
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, because a void action has no reply to carry
                // them.
                LogHelper.Write(Level.ERROR, "UploadInvoiceRecord_发票记录上传", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }
        }
        /// <summary>
        /// 发票机号取号
        /// </summary>
        /// <returns></returns>
        public string InvoiceNoOperate(string year, int month, string machineNo, int volume)
        {
            // Starts as the failure text. It changes only when a reply row carries an error code
            // or when at least one new range is saved.
            string invoiceResult = "取号失败";
            string returnInfo = string.Empty;
            try
            {
                NameValueCollection dataUpload = new NameValueCollection(); 
                dataUpload.Add("Sidentifier", Sidentifier);
                dataUpload.Add("ApiKey", InvoiceKey);
                dataUpload.Add("YYYY", year);
                dataUpload.Add("MM", month.ToString().PadLeft(2, '0'));
                dataUpload.Add("MachineNo", machineNo);
                dataUpload.Add("Volume", volume.ToString());
                // Only this request sends Volume and ReturnType "1". The confirmation later sends
                // the same year, month and machine.
                dataUpload.Add("ReturnType", "1");

                //1.2 将json请求报文，记录到日志
                string content = JsonModel.NameVlueToJson(dataUpload);
                MyLog.WriteLog.WriteLogMessage("POS機發送訊息取號_InvoiceNoOperate:" + HideKey(content.ToString()));
                string response = string.Empty;
                //2.调用接口                
                response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/GetEInvoiceNo/ReturnIvNoAPI.aspx", dataUpload);
                MyLog.WriteLog.WriteLogMessage("取号结果:" + response);
                if (response != string.Empty)
                {
                    // Each row of the reply is one range result, and rows are handled in order.
                    List<InvoiceNoResult> receiveInvoiceResults = JsonModel.Deserialize<List<InvoiceNoResult>>(response);
                    if (receiveInvoiceResults.Count > 0)
                    {
                        //3.对接口返回的结果解析保存数据
                        List<InvoiceNo> LstInvioce = new List<InvoiceNo>();
                        foreach (var item in receiveInvoiceResults)
                        {
                            // A "100" row becomes an InvoiceNo with PresentNo "0" and Statue 1.
                            // Its start and end numbers are converted from text to int, and text
                            // that is not a number throws into the catch.
                            if (item.ReturnInfo == "100")
                            {
                                InvoiceNo invoiceNo = new InvoiceNo();
                                invoiceNo.MachineNo = item.MachineNo;
                                invoiceNo.InvoiceYear = item.YYYY;
                                invoiceNo.InvoiceMonth = item.MM;
                                invoiceNo.IvWord = item.IvWord;
                                invoiceNo.IvSNo = Convert.ToInt32(item.IvSNo);
                                invoiceNo.IvENo = Convert.ToInt32(item.IvENo);
                                invoiceNo.CreateTime = DateTime.Now;
                                invoiceNo.PresentNo = "0";
                                invoiceNo.Statue = 1;
                                // A null from VerifyInvoiceNo is taken to mean the range is not
                                // yet stored for this machine, year and month. A range already
                                // present is skipped, so fetching the same range again saves
                                // nothing and the result stays the failure text.
                                if (invoiceNoLogic.VerifyInvoiceNo(invoiceNo.MachineNo, invoiceNo.InvoiceYear, invoiceNo.InvoiceMonth, invoiceNo.IvSNo.Value, invoiceNo.IvENo.Value) == null)
                                {
                                    LstInvioce.Add(invoiceNo);
                                }
                            }
                            else
                            {
                                // The first row with any code other than "100" sets a message and
                                // stops the loop, so later rows are never read. "100" rows before
                                // it stay in the list. A code not listed below gives the generic
                                // failure text.
                                returnInfo = item.ReturnInfo;
                                if (returnInfo == "101")
                                {
                                    invoiceResult = "只取得最大連號卷數";
                                    break;
                                }
                                if (returnInfo == "201")
                                {
                                    invoiceResult = "參數錯誤";
                                    break;
                                }
                                if (returnInfo == "202")
                                {
                                    invoiceResult = "參數錯誤";
                                    break;
                                }
                                if (returnInfo == "203")
                                {
                                    invoiceResult = "參數驗証錯誤";
                                    break;
                                }
                                if (returnInfo == "204")
                                {
                                    invoiceResult = "PostID重複";
                                    break;
                                }
                                if (returnInfo == "205")
                                {
                                    invoiceResult = "廠商尚未合作";
                                    break;
                                }
                                if (returnInfo == "206")
                                {
                                    invoiceResult = "廠商已停止合作";
                                    break;
                                }
                                if (returnInfo == "207")
                                {
                                    invoiceResult = "ApiKey錯誤";
                                    break;
                                }
                                if (returnInfo == "401")
                                {
                                    invoiceResult = "系統取號失敗";
                                    break;
                                }
                                if (returnInfo == "402")
                                {
                                    invoiceResult = "POS機號未登入系統";
                                    break;
                                }
                                if (returnInfo == "403")
                                {
                                    invoiceResult = "POS機號已停用";
                                    break;
                                }
                                if (returnInfo == "404")
                                {
                                    invoiceResult = "尚未有該期發票區間";
                                    break;
                                }
                                if (returnInfo == "405")
                                {
                                    invoiceResult = "該POS無發票卷數";
                                    break;
                                }
                                invoiceResult = "失败";
                                break;
                            }
                        }
                        // The count returned by Insert only goes into the log.
                        if (LstInvioce.Count > 0)
                        {
                            //保存数据
                            MyLog.WriteLog.WriteLogMessage(invoiceNoLogic.Insert(LstInvioce) > 0 ? "取號保存數據成功" : "取號保存數據失敗");
                        }
                        // Only the first saved range is confirmed, with its start and end padded
                        // to eight digits: 1234 becomes "00001234". Setting the success text here
                        // replaces any error message that a stopping row set.
                        if (LstInvioce.Count > 0)
                        {
                            //4.回传确认取号信息
                            IvNoReceiveOK(year, month, machineNo, LstInvioce[0].IvWord, LstInvioce[0].IvSNo.ToString().PadLeft(8, '0'), LstInvioce[0].IvENo.ToString().PadLeft(8, '0'));                            
                            returnInfo = "200";//200表示取号成功
                            invoiceResult = "取号成功";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "InvoiceNoOperate_取号失败", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                // Any exception, whether from the post, parsing, number conversion or insert,
                // returns the failure text.
                invoiceResult = "取号失败";
            }
            return invoiceResult;
        }
        /// <summary>
        /// 回传确认取号信息
        /// </summary>
        /// <returns></returns>
        public string  IvNoReceiveOK(string year, int month, string machineNo,string ivWord,string ivSNo, string ivENo)
        {
            // Confirms a received range to the service. It returns the raw reply, or "500" when
            // the logging or post throws.
            string response = string.Empty;
            #region 1.1 设置请求参数
            NameValueCollection dataUpload = new NameValueCollection(); //传输资料 
            dataUpload.Add("Sidentifier", Sidentifier);
            dataUpload.Add("ApiKey", InvoiceKey);
            dataUpload.Add("YYYY", year);
            // Pads the month to two digits, the same way as the fetch request.
            dataUpload.Add("MM", month.ToString().PadLeft(2, '0'));
            dataUpload.Add("MachineNo", machineNo);
            dataUpload.Add("IvWord", ivWord);
            dataUpload.Add("IvSNo", ivSNo);
            dataUpload.Add("IvENo", ivENo);

            #endregion
            try
            {
                //1.2 将json请求报文，记录到日志
                string content = JsonModel.NameVlueToJson(dataUpload);
                MyLog.WriteLog.WriteLogMessage("确认取号信息_IvNoReceiveOK:" + HideKey(content.ToString()));
                //2.调用取号接口                
                response = RequestPost.HttpPostMultipartFormData(ServerIP + @"/GetEInvoiceNo/IvNoReceiveOKAPI.aspx", dataUpload);
                MyLog.WriteLog.WriteLogMessage("返回结果:" + response);
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.ERROR, "IvNoReceiveOK_确认取号信息", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                response = "500";
            }
            return response;
        }
        /// <summary>
        /// 日志内容中隐藏ApiKey
        /// </summary>
        private string HideKey(string text)
        {
            // String.Replace throws when the text to replace is empty, so an empty or missing key
            // returns the text as it is, unmasked. A null text comes back as null.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(InvoiceKey))
            {
                return text;
            }
            // Every occurrence of the key is replaced. With key "abc", {"ApiKey":"abc"} is logged
            // as {"ApiKey":"******"}.
            return text.Replace(InvoiceKey, "******");
        }
    }
}
