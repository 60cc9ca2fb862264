/*
 * Seeds the report tables directly with SQL, calls the report endpoints through a WebSession and
 * checks their JSON, Excel and PDF answers. The helpers Pay, Car, Charge and Summary each insert
 * one row per call, and Post and File prefix every URL with "Report/". Ids come from the shared
 * Random or from Guid fragments, so rows from earlier runs do not collide. Several export and list
 * calls pass no dates; they follow the matching query in the same session, and their assertions
 * expect that query's rows.
 */
using System;
using System.Text;
using Xunit;
using static Renvavex.Tests.TestDb;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// Report area: accounting (invoice) report, daily aggregate, summary tables, revenue reports. Each test uses its own days.
    /// </summary>
    public class ReportSummaryTests
    {
        /// <summary>
        /// Ids are drawn from [100000000, int.MaxValue), so they have nine or ten digits; appending
        /// "1" or "2" gives a distinct related id for a second or third car.
        /// </summary>
        static readonly Random Ids = new Random();

        static string Name()
        {
            // Returns "S" plus the first seven hex digits of a new Guid in upper case, eight
            // characters in all. It is used for operator names, plates and order numbers.
            return "S" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
        }

        static string Post(WebSession web, string url, params string[] pairs)
        {
            // The pairs alternate field name and value, for example "Btime", "2041-02-11".
            return web.Post("Report/" + url, Fields(pairs));
        }

        /// <summary>
        /// Asserts that a JSON object of the answer holds all the "name":"value" pairs (in any order)
        /// </summary>
        static void HasRow(string json, params string[] pairs)
        {
            // The pattern matches only innermost objects with no braces inside, so each match is
            // one flat row of the answer.
            foreach (System.Text.RegularExpressions.Match row in System.Text.RegularExpressions.Regex.Matches(json, "\\{[^{}]*\\}"))
            {
                bool all = true;
                // The pairs must come in name/value order with an even count; with an odd count
                // the last pairs[i + 1] is out of range. Only quoted values match, so "Accounts",
                // "100" finds "Accounts":"100" but not an unquoted 100.0.
                for (int i = 0; i < pairs.Length && all; i += 2)
                {
                    all = row.Value.Contains("\"" + pairs[i] + "\":\"" + pairs[i + 1] + "\"");
                }
                // With no pairs, all stays true, so the first object found passes.
                if (all)
                {
                    return;
                }
            }
            // This is reached when no object holds every pair, including when the answer has no
            // object at all.
            Assert.Fail("no row with " + string.Join(",", pairs) + " in " + json);
        }

        /// <summary>
        /// GETs a file; asserts its type and returns its bytes as Latin-1 text (.xls keeps ASCII strings readable)
        /// </summary>
        static string File(WebSession web, string url, string type)
        {
            // Latin-1 maps each byte to one character, so any file decodes without error and its
            // ASCII markers can be searched.
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(web.GetFile("Report/" + url, type));
            // Only PDFs get the header and trailer check; other types are just returned as text.
            if (type == "application/pdf")
            {
                Assert.StartsWith("%PDF", text);
                Assert.Contains("%%EOF", text);
            }
            return text;
        }

        /// <summary>
        /// A payment (r_chargerecord) of an in/out record, with an e-invoice when taxNumber is given
        /// </summary>
        static void Pay(string logId, string time, double amount, int payType, string op, int otype = 1, string freeId = null, int state = 1, string taxNumber = null)
        {
            // The order number fills Rid, OrderNum and the invoice Id, and the PlateNo column gets
            // the logId.
            var order = Name();
            Sql("INSERT INTO r_chargerecord (Id, Rid, OrderNum, LogId, PlateNo, PayAmount, OType, FreeId, PayType, PayTime, ChargeState, CreateName) VALUES (@id, @order, @order, @logId, @logId, @amount, @otype, @freeId, @payType, @time, @state, @op)",
                new { id = Ids.Next(100000000, int.MaxValue), order, logId, amount, otype, freeId, payType, time, state, op });
            // The invoice repeats the payment amount and points back to the in/out record through
            // RecordId.
            if (taxNumber != null)
            {
                Sql("INSERT INTO r_electronicinvoice (Id, TaxNumber, OrderNum, RecordId, Amount, State, RecordType) VALUES (@order, @taxNumber, @order, @logId, @amount, 1, 1)", new { order, taxNumber, logId, amount });
            }
        }

        static void Car(string id, string inTime, string outTime, int businessType = 1, string payTimes = null)
        {
            // InPlate is set to the record id, and State is always 2. A null outTime leaves the
            // car without an exit.
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, OutTime, BusinessType, State, PayTimes) VALUES (@id, @inTime, @id, @outTime, @businessType, 2, @payTimes)", new { id, inTime, outTime, businessType, payTimes });
        }

        [Fact]
        public void InvoiceReportSumsInvoicesReceiptsAndDiscountsPerDayAndExportsThem()
        {
            // b is a followed by "1", a second record id that shares a's random part.
            string a = Ids.Next(100000000, int.MaxValue).ToString(), b = a + "1";
            Pay(a, "2041-02-11 09:00:00", 60, 1, "inv", taxNumber: "AB00001234");
            Pay(a, "2041-02-11 09:01:00", 30, 2, "inv");
            Pay(b, "2041-02-11 10:00:00", 40, 1, "inv", taxNumber: "AB00001235");
            Pay(b, "2041-02-11 11:00:00", 20, 1, "inv");
            // This payment has ChargeState 0, and the expected sums below leave out its 999.
            Pay(b, "2041-02-11 12:00:00", 999, 1, "inv", state: 0);
            Pay(b, "2041-02-12 10:00:00", 50, 3, "inv", taxNumber: "AB00001300");
            using (var web = new WebSession())
            {
                var days = Post(web, "InvoiceRecord/Index", "Btime", "2041-02-11 00:00:00", "Etime", "2041-02-12 00:00:00", "UserName", "", "payType", "0", "posName", "", "area", "");
                // For 2041-02-11 the two invoices give 60 + 40 = 100 (AB00001234 to AB00001235,
                // count 2). The untaxed payType 1 payment gives 20, and the payType 2 payment
                // gives 30 of discount. The request total is 100 + 20 + 30 = 150 and the paid
                // total 100 + 20 = 120. The tax 5.0 is 100 / 20.
                Assert.Contains("{\"date\":\"2041-02-11\",\"invoiceStart\":\"AB00001234\",\"invoiceEnd\":\"AB00001235\",\"invoiceAmount\":100.0,\"nonInvoiceAmount\":20.0,\"totalDiscountAmount\":30.0,"
                    + "\"totalRequestAmount\":150.0,\"totalPaidAmount\":120.0,\"invoiceCount\":2,\"nonInvoiceCount\":1,\"discountCount\":1,\"totalTaxAmount\":5.0}", days);
                // The 2041-02-12 invoice of 50 has a tax of 2.5, which is also 50 / 20.
                Assert.Contains("\"invoiceAmount\":50.0", days);
                Assert.Contains("\"totalTaxAmount\":2.5", days);
                // The export receives the totals as parameters. Over both days the request is 150
                // + 50 = 200, invoices 100 + 50 = 150, paid 120 + 50 = 170, invoice count 3 and
                // tax 5 + 2.5 = 7.5.
                var totals = "Btime=2041-02-11&Etime=2041-02-12&nonInvoiceEnableStr=1&discountEnableStr=1&totalRequestAmountStr=200&totalInvoiceAmountStr=150&totalNonInvoiceAmountStr=20"
                    + "&totalPaidAmountStr=170&totalDiscountAmountStr=30&totalInvoiceCountStr=3&totalNonInvoiceCountStr=1&totalDiscountCountStr=1&totalTaxAmountStr=7.5";
                var xls = File(web, "InvoiceRecord/ExportFile?" + totals, "application/vnd.ms-excel");
                Assert.Contains("AB00001300", xls);
                Assert.Contains("7.5", xls);
                File(web, "InvoiceRecord/ExportPDF?" + totals, "application/pdf");
                // With both dates empty, the answer is expected to report a count of 31.
                Assert.Contains("\"count\":31", Post(web, "InvoiceRecord/Index", "Btime", "", "Etime", "", "UserName", "", "payType", "0", "posName", "", "area", ""));
                // Dates without a time part make this endpoint answer "state":"error", although
                // Aggregate/Index accepts plain dates.
                Assert.Contains("\"state\":\"error\"", Post(web, "InvoiceRecord/Index", "Btime", "2041-02-11", "Etime", "2041-02-12", "UserName", "", "payType", "0", "posName", "", "area", ""));
            }
        }

        [Fact]
        public void AggregateGroupsCashDiscountAndEPaymentWithSubtotalsCarFlowAndDrillDown()
        {
            // free is six digits and pay four to six, so each test run adds its own discount kind
            // and payment type.
            string car = Ids.Next(100000000, int.MaxValue).ToString(), op1 = Name(), op2 = Name(), op3 = Name(), free = Ids.Next(100000, 999999).ToString(), pay = Ids.Next(1000, 999999).ToString();
            Sql("INSERT INTO y_optimalfree (Fid, Type, Name, State) VALUES (@free, 1, @name, 1)", new { free, name = "折抵" + free });
            Sql("INSERT INTO y_paytype (Pid, PayName) VALUES (@pay, @name)", new { pay, name = "Pay" + pay });
            // One car has entered and left and the second has only entered, which gives the
            // expected entry count 2 and exit count 1.
            Car(car, "2041-02-20 08:00:00", "2041-02-20 10:00:00");
            Car(car + "1", "2041-02-20 09:00:00", null);
            // op1's two payType 1 payments make 60 + 40 = 100 in two payments. Adding op2's 20 and
            // op3's 10 gives the subtotal row of 130 over four payments.
            Pay(car, "2041-02-20 09:00:00", 60, 1, op1);
            Pay(car, "2041-02-20 09:10:00", 40, 1, op1);
            Pay(car, "2041-02-20 09:20:00", 20, 1, op2);
            Pay(car, "2041-02-20 09:30:00", 10, 1, op3);
            // A payType 2 payment with a FreeId falls in the TypeId 3 group under that discount's
            // name, with Accounts 30 and PaySum 0.
            Pay(car, "2041-02-20 09:40:00", 30, 2, op1, freeId: free);
            // OType 2 with the new payment type falls in the TypeId 2 group, with the operator
            // shown as "-".
            Pay(car, "2041-02-20 09:50:00", 50, int.Parse(pay), op2, otype: 2);
            // The state 0 payment is left out of the totals. The grand total is Accounts 130 + 30
            // + 50 = 210, PaySum 130 + 50 = 180 and count 4 + 1 + 1 = 6.
            Pay(car, "2041-02-20 09:55:00", 999, 1, op2, state: 0);
            using (var web = new WebSession())
            {
                var list = Post(web, "Aggregate/Index", "Btime", "2041-02-20", "Etime", "2041-02-21", "UserName", "", "payType", "0");
                HasRow(list, "TypeId", "1", "OperateName", op1, "TypeName", "現金", "Accounts", "100", "PaySum", "100", "PayCount", "2");
                HasRow(list, "TypeName", "合計", "Accounts", "130", "PaySum", "130", "PayCount", "4");
                HasRow(list, "TypeId", "3", "Type", free, "TypeName", "折抵" + free, "OperateName", op1, "Accounts", "30", "PaySum", "0", "PayCount", "1");
                HasRow(list, "TypeId", "2", "Type", pay, "TypeName", "Pay" + pay, "OperateName", "-", "Accounts", "50", "PaySum", "50", "PayCount", "1");
                HasRow(list, "TypeName", "總合計", "Accounts", "210", "PaySum", "180", "PayCount", "6");
                HasRow(list, "OperateName", "入場數", "PayCount", "2");
                HasRow(list, "OperateName", "出場數", "PayCount", "1");
                // This Export call passes no dates and follows the Index query, yet it must list
                // op3.
                Assert.Contains(op3, web.Get("Report/Aggregate/Export"));
                Assert.Contains(op3, File(web, "Aggregate/ExportFile?Btime=2041-02-20&Etime=2041-02-21", "application/vnd.ms-excel"));
                File(web, "Aggregate/SummaryPdftFile?Btime=2041-02-20&Etime=2041-02-21", "application/pdf");
                // The drill-down on TypeId 1 for op1 returns op1's two payments, 60 and 40.
                Assert.Contains("\"count\":2", Post(web, "Aggregate/RecordList", "page", "1", "limit", "10", "typeId", "1", "type", op1, "operateName", op1));
                var discounts = Post(web, "Aggregate/RecordList", "page", "1", "limit", "10", "typeId", "3", "type", free, "operateName", op1);
                Assert.Contains("\"FreeName\":\"折抵" + free + "\"", discounts);
                // This ExportList call follows the discount drill-down, so it is expected to hold
                // the 30 payment.
                Assert.Contains("\"PayAmount\":\"30\"", web.Get("Report/Aggregate/ExportList"));
                Assert.Contains("{\"id\":\"" + pay + "\",\"text\":\"Pay" + pay + "\"", Post(web, "Aggregate/GetPayTypeList"));
            }
        }

        [Fact]
        public void AggregateWithoutDatesCoversToday()
        {
            var op = Name();
            // The logId "1" is arbitrary. The payment is stamped now, so empty dates must cover
            // the current day, and UserName narrows the result to this operator.
            Pay("1", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 15, 1, op);
            using (var web = new WebSession())
            {
                HasRow(Post(web, "Aggregate/Index", "Btime", "", "Etime", "", "UserName", op, "payType", "0"), "OperateName", op, "Accounts", "15");
            }
        }

        static void Summary(int operateType, string date, int dataType, string name, double amount, int count)
        {
            // Rows are written with OperateName '系統' and Upload 1. The tests below use OperateType
            // 3 for traffic, 2 for payment and 6 for discount summaries.
            Sql("INSERT INTO r_recordsummary (`Date`, OperateType, DataType, DataTypeName, Amount, `Count`, OperateName, Upload) VALUES (@date, @operateType, @dataType, @name, @amount, @count, '系統', 1)",
                new { date, operateType, dataType, name, amount, count });
        }

        [Fact]
        public void WeeklyTrafficSummaryRunsMondayToSundayWithMonthlyCarsAndPerTypeTotals()
        {
            // In 2041, March 4 is a Monday and March 10 a Sunday, so a week query on Wednesday
            // March 6 takes the first three rows. The March 11 row, with its 100s, falls in the
            // next week.
            Summary(3, "2041-03-04", 9990, "入場車流量", 3, 2);
            Summary(3, "2041-03-04", 9991, "車場車流量", 2, 1);
            Summary(3, "2041-03-10", 9990, "入場車流量", 4, 4);
            Summary(3, "2041-03-11", 9990, "入場車流量", 100, 100);
            using (var web = new WebSession())
            {
                Assert.Contains("{\"id\":\"2\",\"text\":\"周 報\"", Post(web, "SummaryRecord/GetSummaryType"));
                // SearchType 2 matches the id of the "周 報" entry above.
                var week = Post(web, "SummaryRecord/TrafficSummary", "Btime", "2041-03-06", "Etime", "", "SearchType", "2");
                Assert.Contains("\"count\":4", week);
                // The week's total is Amount 3 + 2 + 4 = 9 and Count 2 + 1 + 4 = 7.
                Assert.Contains("{\"Date\":\"總合計\",\"Amount\":9.0,\"Count\":7,\"Num\":2,\"DataTypeName\":\"\"}", week);
                // This call passes no parameters after TrafficSummary, and it is expected to give
                // per-type totals for that week, for example Amount 3 + 4 = 7 and Count 2 + 4 = 6.
                var types = Post(web, "SummaryRecord/SummaryTraffic");
                Assert.Contains("{\"Date\":null,\"Amount\":7.0,\"Count\":6,\"Num\":1,\"DataTypeName\":\"入場車流量\"}", types);
                Assert.Contains("\"Amount\":2.0,\"Count\":1,\"Num\":1,\"DataTypeName\":\"車場車流量\"", web.Get("Report/SummaryRecord/TrafficExport"));
                // The assertion only checks that the str label appears in the file.
                Assert.Contains("week-10", File(web, "SummaryRecord/TrafficExportFile?str=week-10", "application/vnd.ms-excel"));
                // SearchType 0 gives no data.
                Assert.Contains("\"data\":null", Post(web, "SummaryRecord/TrafficSummary", "Btime", "2041-03-06", "Etime", "", "SearchType", "0"));
            }
        }

        [Fact]
        public void YearlyPaySummaryGroupsByMonthWithSharesAndExports()
        {
            Summary(2, "2047-01-15", 1, "現金", 100, 2);
            Summary(2, "2047-03-02", 1, "現金", 50, 1);
            Summary(2, "2047-03-09", 3, "車麻吉", 50, 1);
            using (var web = new WebSession())
            {
                // SearchType 5 with a bare year groups the rows by month and type. The 2047-03 row
                // of DataType 1 holds only its March 50.
                var year = Post(web, "SummaryRecord/PaySummary", "Btime", "2047", "Etime", "", "SearchType", "5");
                Assert.Contains("{\"Date\":\"2047-03\",\"Amount\":50.0,\"Count\":1,\"Num\":null,\"DataTypeName\":\"現金\"}", year);
                // The year total is 100 + 50 + 50 = 200 over 2 + 1 + 1 = 4 payments.
                Assert.Contains("{\"Date\":\"總合計\",\"Amount\":200.0,\"Count\":4,", year);
                var shares = Post(web, "SummaryRecord/Summary");
                // The shares are per type over the year. DataType 1 has 100 + 50 = 150 of 200,
                // which is 75.00%, and DataType 3 has 50 of 200, which is 25.00%.
                Assert.Contains("{\"Date\":\"75.00%\",\"Amount\":150.0,\"Count\":3,\"Num\":null,\"DataTypeName\":\"現金\"}", shares);
                Assert.Contains("{\"Date\":\"25.00%\",", shares);
                Assert.Contains("\"DataTypeName\":\"總合計\"", web.Get("Report/SummaryRecord/SummaryExport"));
                Assert.Contains("2047", File(web, "SummaryRecord/PayExportFile?str=2047", "application/vnd.ms-excel"));
            }
        }

        [Fact]
        public void MonthlyDiscountSummaryCoversTheMonthAndExports()
        {
            Summary(6, "2041-05-01", 901, "店家折抵", 30, 1);
            Summary(6, "2041-05-31", 901, "店家折抵", 20, 1);
            Summary(6, "2041-05-20", 902, "時數折抵", 10, 2);
            Summary(6, "2041-06-01", 901, "店家折抵", 500, 9);
            using (var web = new WebSession())
            {
                // SearchType 3 with May 1 covers May 1 to 31, so the June 1 row of 500 is left
                // out. The total is 30 + 20 + 10 = 60 over 1 + 1 + 2 = 4.
                var month = Post(web, "SummaryRecord/FreeSummary", "Btime", "2041-05-01", "Etime", "", "SearchType", "3");
                Assert.Contains("{\"Date\":\"總合計\",\"Amount\":60.0,\"Count\":4,", month);
                // Type 901 sums to 30 + 20 = 50 over 2 rows.
                Assert.Contains("{\"Date\":null,\"Amount\":50.0,\"Count\":2,\"Num\":null,\"DataTypeName\":\"店家折抵\"}", Post(web, "SummaryRecord/SummaryFree"));
                Assert.Contains("\"Amount\":10.0,\"Count\":2", web.Get("Report/SummaryRecord/FreeExport"));
                Assert.Contains("2041-05", File(web, "SummaryRecord/FreeExportFile?str=2041-05", "application/vnd.ms-excel"));
            }
        }

        /// <summary>
        /// A charge detail (r_chargecustomrecord) of an in/out record
        /// </summary>
        static void Charge(string logId, string plate, string payTime, double actual, double paid, int payType, double free = 0, double preferential = 0, string recordId = "", string lastTime = null)
        {
            // ElectronicCost is always 0, ChargeState 1 and CreateName 'cus'. RecordId defaults to
            // empty and, when set, matches the Rid of an r_chargerecord row.
            Sql("INSERT INTO r_chargecustomrecord (LogId, RecordId, PlateNo, Actual, PayAmount, FreeCost, PreferentialCost, ElectronicCost, PayType, PayTime, LastTime, ChargeState, CreateName) VALUES (@logId, @recordId, @plate, @actual, @paid, @free, @preferential, 0, @payType, @payTime, @lastTime, 1, 'cus')",
                new { logId, recordId, plate, actual, paid, free, preferential, payType, payTime, lastTime });
        }

        [Fact]
        public void DailyRevenueDetailShowsStaysAndDiscountNamesAndPrintsPdf()
        {
            string a = Ids.Next(100000000, int.MaxValue).ToString(), b = a + "1", plate = Name(), free = Ids.Next(100000, 999999).ToString();
            Sql("INSERT INTO y_optimalfree (Fid, Type, Name, State) VALUES (@free, 1, @name, 1)", new { free, name = "折抵" + free });
            // INSERT IGNORE keeps any existing Pid 1 row instead of failing on the duplicate key.
            Sql("INSERT IGNORE INTO y_paytype (Pid, PayName) VALUES (1, '現金')");
            Car(a, "2041-07-01 08:00:00", "2041-07-01 10:00:00", payTimes: "2041-07-01 09:58:00");
            Car(b, "2041-07-01 09:00:00", "2041-07-01 12:30:00", payTimes: "2041-07-01 12:28:00");
            Pay(b, "2041-07-01 12:20:00", 30, 2, "cus", freeId: free);
            // The Rid is set to "R" + b so that charge b's recordId links to this discounted
            // payment, which is how the detail gets the discount name.
            Sql("UPDATE r_chargerecord SET Rid = @rid WHERE LogId = @b", new { rid = "R" + b, b });
            // Car a's stay, 09:00 to 09:58, matches the expected "0:58:0".
            Charge(a, plate, "2041-07-01 09:58:00", 60, 60, (int)Generic.Enum.PayType.WechatPay, lastTime: "2041-07-01 09:00:00");
            Charge(b, plate, "2041-07-01 12:28:00", 70, 40, 1, preferential: 30, recordId: "R" + b);
            using (var web = new WebSession())
            {
                var day = Post(web, "Custom/ChargeDay", "page", "1", "limit", "10", "PayType", "0", "Btime", "2041-07-01", "Etime", "2041-07-02", "plateNo", plate, "userName", "");
                // The total 4:26:0 is a's 0:58 plus b's 3:28, from 09:00 to 12:28.
                Assert.Contains("\"msg\":\"4:26:0\"", day);
                Assert.Contains("\"StayTime\":\"0:58:0\"", day);
                Assert.Contains("\"FreeName\":\"折抵" + free + "\"", day);
                Assert.Contains("\"count\":2", day);
                File(web, "Custom/ChargeDayPDF?Btime=2041-07-01&Etime=2041-07-02", "application/pdf");
            }
        }

        [Fact]
        public void DiscountAndWaivedRecordsAreListedApartAndPrinted()
        {
            string a = Ids.Next(100000000, int.MaxValue).ToString(), b = a + "1", plate = Name();
            Car(a, "2041-07-02 08:00:00", "2041-07-02 10:00:00", payTimes: "2041-07-02 09:30:00");
            Car(b, "2041-07-02 07:00:00", "2041-07-02 18:00:00", 2, "2041-07-02 17:00:00");
            // Car a's stay, 08:00 to 09:30, gives the expected "1:30:0". Its preferential 30
            // appears as "FreeCost":"30" in the discount list.
            Charge(a, plate, "2041-07-02 09:30:00", 70, 40, 1, preferential: 30);
            // Car b has BusinessType 2 and is fully waived (free 50, paid 0). It appears only in
            // the waived list, with 07:00 to 17:00 giving "10:0:0".
            Charge(b, plate, "2041-07-02 17:00:00", 50, 0, 1, free: 50);
            using (var web = new WebSession())
            {
                var discounts = Post(web, "Custom/Preferential", "page", "1", "limit", "10", "Btime", "2041-07-02", "Etime", "2041-07-03", "plateNo", plate, "userName", "");
                Assert.Contains("\"count\":1", discounts);
                Assert.Contains("\"msg\":\"1:30:0\"", discounts);
                Assert.Contains("\"FreeCost\":\"30\"", discounts);
                File(web, "Custom/PreferentialPDF?Btime=2041-07-02&Etime=2041-07-03", "application/pdf");
                var waived = Post(web, "Custom/FreeIndex", "page", "1", "limit", "10", "Btime", "2041-07-02", "Etime", "2041-07-03", "plateNo", plate, "userName", "");
                Assert.Contains("\"count\":1", waived);
                Assert.Contains("\"msg\":\"10:0:0\"", waived);
                File(web, "Custom/FreePDF?Btime=2041-07-02&Etime=2041-07-03", "application/pdf");
            }
        }

        [Fact]
        public void RevenueSummaryCountsEachCarOnceAcrossPayTypesAndPrintsPdf()
        {
            string a = Ids.Next(100000000, int.MaxValue).ToString(), b = a + "1", c = a + "2";
            Car(a, "2041-07-03 08:00:00", "2041-07-03 10:00:00");
            Car(b, "2041-07-03 09:00:00", "2041-07-03 11:00:00");
            Car(c, "2041-07-03 10:00:00", "2041-07-03 13:00:00");
            Charge(a, "P" + a, "2041-07-03 09:30:00", 60, 60, 1);
            Charge(b, "P" + b, "2041-07-03 10:30:00", 50, 50, 3);
            // Car c pays 50 of 80, with 30 preferential.
            Charge(c, "P" + c, "2041-07-03 12:00:00", 80, 50, 1, preferential: 30);
            using (var web = new WebSession())
            {
                var day = Post(web, "Custom/ChargeSummary", "Btime", "2041-07-03", "Etime", "", "SearchType", "1", "PayType", "0");
                // payType 1 covers a and c, giving Actual 60 + 80 = 140, CashCost 60 + 50 = 110
                // and SumTime 1:30 + 2:00 = 03:30.
                Assert.Contains("\"PayName\":\"現金支付\",\"Actual\":140.0,\"CashCost\":110.0,\"FreeCost\":0.0,\"PreferentialCost\":30.0,\"ChargeNum\":2,\"SumTime\":\"03:30:00\",\"Num\":2}", day);
                Assert.Contains("\"PayName\":\"微信支付\",\"Actual\":50.0,", day);
                // Adding b's 50 and its 1:30 stay gives Actual 190, CashCost 160, count 3 and
                // SumTime 05:00.
                Assert.Contains("{\"Date\":\"总合计\",\"PayName\":\"\",\"Actual\":190.0,\"CashCost\":160.0,\"FreeCost\":0.0,\"PreferentialCost\":30.0,\"ChargeNum\":3,\"SumTime\":\"05:00:00\",\"Num\":3}", day);
                // The PDF takes no parameters and follows ChargeSummary in the same session.
                File(web, "Custom/ChargeSumPDF", "application/pdf");
            }
        }
    }
}
