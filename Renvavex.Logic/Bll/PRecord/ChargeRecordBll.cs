/*
 * Writes the charge rows for a settled parking record and then saves the record itself.
 * ChargeConfirmation handles attendant payments, with one row for the cash or mobile amount and
 * another for the discount. SelfHelpChargeConfirmation handles the pay machine and adds an
 * electronic invoice row when an invoice number is given. Both build their rows through NewCharge,
 * which copies the plate, times and member from the record. Both return the sum of the row counts
 * reported by the inserts and the record update.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 收费确认: 收费记录 (r_chargerecord) 与出入记录
    /// </summary>
    public class ChargeRecordBll
    {
        /// <summary>
        /// 收费员确认 (source 1 出口, 2 中央): 现金/移动支付一笔, 抵扣一笔, 并保存出入记录. 返回保存的行数
        /// </summary>
        public int ChargeConfirmation(InOutRecord record, double cashCost, double discountMoney, string freeId, int freeNum, int source, string clientName, int payType, string orderNo)
        {
            var logic = new ChargeRecordLogic();
            var rows = 0;
            // A zero amount writes no row; any non-zero amount, negative included, writes one.
            if (cashCost != 0)
            {
                var charge = NewCharge(record, cashCost, source, clientName, payType, orderNo);
                // Any source other than 1 is labelled as central charging.
                charge.ORemark = source == 1 ? "出口收費" : "中央收費";
                rows += logic.Insert(charge);
            }
            if (discountMoney != 0)
            {
                // The discount row uses PayType 2 and no order number, so NewCharge gives it its
                // own generated number. Its OType is the source.
                var charge = NewCharge(record, discountMoney, source, clientName, 2, "");
                charge.FreeId = freeId;
                charge.Num = freeNum;
                charge.ORemark = "抵扣";
                rows += logic.Insert(charge);
            }
            // The record update runs even when no charge row was written. With both amounts 0, the
            // result is only the update's row count.
            return rows + new InOutRecordLogic().Update(record);
        }

        /// <summary>
        /// 缴费机缴费: 收费记录 (OType 5) 带发票信息, 有发票号码时记一张机打发票 (OrderId 为该收费记录的 Rid), 并保存出入记录. 返回保存的行数
        /// </summary>
        public int SelfHelpChargeConfirmation(InOutRecord record, double cashCost, string clientName, string taxNo, string taxCode, string carrierNo, string clientNo, int payType, string orderNo, string remark)
        {
            // OType 5 marks a charge made at the pay machine.
            var charge = NewCharge(record, cashCost, 5, clientName, payType, orderNo);
            charge.ORemark = "繳費機收費";
            // Empty parts still leave their labels in the text. Trim only removes the outer
            // blanks, such as the leading space left by an empty remark.
            charge.ChargeRemark = $"{remark} 發票 {taxNo} 隨機碼 {taxCode} 載具 {carrierNo} 統編 {clientNo}".Trim();
            var rows = new ChargeRecordLogic().Insert(charge);
            // The invoice row is written only when the charge insert reported rows and the invoice
            // number is non-empty.
            if (rows > 0 && !string.IsNullOrEmpty(taxNo))
            {
                // OrderId links the invoice to the charge row through its Rid, and OrderNum copies
                // the charge's order number.
                new ElectronicInvoiceLogic().Insert(new ElectronicInvoice
                {
                    Id = Guid.NewGuid().ToString("N"),
                    TaxNumber = taxNo,
                    OrderNum = charge.OrderNum,
                    RecordId = record.Id,
                    OrderId = charge.Rid,
                    PlateNo = record.InPlate,
                    Amount = cashCost,
                    OpenTime = DateTime.Now,
                    CreateTime = DateTime.Now,
                    State = 1,
                    RecordType = 1,
                    InvoiceType = 1,
                    MachineNo = clientName,
                    VerificationCode = taxCode,
                    Remark = $"載具 {carrierNo} 統編 {clientNo}"
                });
            }
            // When the charge insert failed, the result is 0 and the record is not updated.
            return rows > 0 ? rows + new InOutRecordLogic().Update(record) : 0;
        }

        private static ChargeRecord NewCharge(InOutRecord record, double amount, int oType, string clientName, int payType, string orderNo)
        {
            // The same Rid also serves as the order number when no order number is passed in.
            var rid = Guid.NewGuid().ToString("N");
            // The plate prefers the corrected plate, and the pay time prefers record.PayTimes.
            // LogId comes from Convert.ToInt64 of the record Id, so an Id that is not numeric
            // throws here.
            return new ChargeRecord
            {
                Rid = rid,
                OrderNum = string.IsNullOrEmpty(orderNo) ? rid : orderNo,
                EquipmentNo = clientName,
                LogId = Convert.ToInt64(record.Id),
                MembersId = record.MembersId ?? "0",
                PlateNo = string.IsNullOrEmpty(record.InPorrectionPlate) ? record.InPlate : record.InPorrectionPlate,
                PayAmount = amount,
                OType = oType,
                PayType = payType,
                PayTime = record.PayTimes ?? DateTime.Now,
                ChargeState = 1,
                CreateTime = DateTime.Now,
                CreateName = record.OperateId,
                TimeNum = 0,
                Num = 1,
                Btime = record.InTime,
                Etime = record.OutTime,
                OrgId = record.OrgId,
                ConfirmState = 1
            };
        }
    }
}
