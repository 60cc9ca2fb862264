using Renvavex.Generic.Enum;
using System.Collections.Generic;

namespace Renvavex.Generic.Model
{
    public class AddInvoiceAllocationRecordRequest
    {
        //雲已處理欄位 ===================
        //Id
        //InvoiceHD => 免填，ID編碼： hr/hc + [AA+sitename(第一字母大寫), 顯示已用，BB未用, CC已扣 => InvoiceHD.Remain] = hr/hc + 發票卷號 => InvoiceRollID
        //SNo => InvoiceHD.InvoiceFrom
        //ENo => InvoiceHD.InvoiceEnd
        //Qty => InvoiceHD.InvoiceCount
        //Status => InvoiceHD.Status
        //Dep => InvoiceAllocate.Dep(只有一車道時，用車道編碼; 多車道時，用發票日期yymm)
        //PosID => InvoiceHD.PosID
        //YM => YYMM(客人入場時間) yy=110 => 110年 && MM = 01,02,03 => 10101,10102 10103 => 抓取 01,02年正確

        //目前狀態
        public int      Id           { get; set; }
        public string   SN           { get; set; }
        public string   PosID        { get; set; }
        public string   YM           { get; set; }
        public string   InvoiceHD    { get; set; }
        public string   SNo          { get; set; }
        public string   ENo          { get; set; }
        /// <summary>
        /// Qty is an int, while SNo and ENo are strings, so whoever fills them must keep Qty
        /// matching the range. For an inclusive range of 1 to 50, Qty is 50.
        /// </summary>
        public int      Qty          { get; set; }
        public string   Flag         { get; set; }
        public string   FMT          { get; set; }
        public string   NOW          { get; set; }
        public string   Remark       { get; set; }
    }

    public class AddInvoiceAllocationRecordResponse
    {
        //雲回覆資料，已在雲端操作完成
        public int     code    { get; set; }
        public string  msg     { get; set; }
    }

    public class InvoiceAllocationStatus
    {
        public int Id { get; set; }
        public string PosID { get; set; } //如果印表機一開始沒狀態，這邊無從得知這台印表機的設定，目前暫時用到時再用印表機配額為主。
        
        //= 填入的最後2筆發票資料來判斷，不超過 或 超過(4)，或(3)
        public int remainInvoiceNum { get; set; }//剩餘發票數 = (invoiceEnd[2]-invoiceStart[2]+1) - (invoiceNow[2]-invoiceStart[2]+1)

        public string invoiceStart { get; set; }
        public string invoiceEnd { get; set; }
        public string invoiceNow { get; set; }
    }

    public class GetCurrentInvoiceAllocationStatusResponse
    {
        public int     code    { get; set; }
        public string  msg     { get; set; }
        /// <summary>
        /// The list has no initializer and stays null until it is assigned.
        /// </summary>
        public List<InvoiceAllocationStatus> invoiceAllocationStatus { get; set; }
    }
}
