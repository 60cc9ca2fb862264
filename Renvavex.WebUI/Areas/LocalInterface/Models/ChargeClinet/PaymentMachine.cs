namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// Every field here is a string, so numbers, amounts and dates travel as text and an unset
    /// field is null rather than 0. Dates and times are split into two fields: a date is eight
    /// digits, year then month then day, and a time of 08:05:09 becomes CheckinTime "080509";
    /// ModifyDate and ModifyTime follow the same pair of formats. The plate appears twice
    /// (PlateNum, PlateNO) and so does the plate image URL (PlateNumPath, PlateNOFilePath); nothing
    /// here ties each pair together, so each must be filled separately. Per its comment, Type also
    /// selects the exit lane: absent or "0" means the default lane, 1 to 99 a specific one, and
    /// EPayStatusCode carries the same lane rule. TotalFee, DiscountFee and ChargeFee state no
    /// unit, unlike SelfHelpCalculateChargeInfo, which states fen. PriError is "OK" when no
    /// exception occurred.
    /// </summary>
    public class PaymentMachine
    {
        /// <summary>
        /// 优免下租户执行时传空
        /// </summary>
        public string STimebaseID { get; set; }

        /// <summary>
        /// 进场车辆出入记录人工收费 传入2 
        /// 进场车辆出入记录人工优免收费 传入 3
        /// 进场车辆出入记录租户收费传入3
        /// 进场车辆出入记录租户+自定义挂靠组2收费传入5
        /// 进场车辆出入记录租户+自定义挂靠组2优免收费传入10
        /// 进场车辆车牌收费传入3
        /// 出场车辆车牌自动收费，0或者不传为默认出场车道。大于0指定出场车道 1-99
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 计时到 单位（分钟）
        /// </summary>
        public string NumberPrice { get; set; }

        /// <summary>
        /// 入场年月日 格式：yyyyMMdd
        /// </summary>
        public string CheckinDate { get; set; }
        /// <summary>
        /// 入场时分秒 格式：HHmmss
        /// </summary>
        public string CheckinTime { get; set; }

        /// <summary>
        /// 修改年月日 格式：yyyyMMdd
        /// </summary>
        public string ModifyDate { get; set; }

        /// <summary>
        /// 入口ID
        /// </summary>
        public string EntranceID { get; set; }
        /// <summary>
        /// 出口ID
        /// </summary>
        public string ExitID { get; set; }

        /// <summary>
        /// 修改时分秒 格式：HHmmss
        /// </summary>
        public string ModifyTime { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNum { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNO { get;set; }

        /// <summary>
        /// 卡编号
        /// </summary>
        public string TagID { get; set; }
        /// <summary>
        /// 爱心码
        /// </summary>
        public string LoveCode { get; set; }
        /// <summary>
        /// 通讯运营商
        /// </summary>
        public string MobileCarrier { get; set; }

        /// <summary>
        /// 车牌识别图URL
        /// </summary>
        public string PlateNumPath { get; set; }

        /// <summary>
        /// 车牌识别图URL
        /// </summary>
        public string PlateNOFilePath { get; set; }

        /// <summary>
        /// 小车1 大车2-9，星际飞碟默认传入"0",这2项灵动拍照识别变量没有使用，主要是与星际飞碟协同时，传送的车辆类型信息。
        /// </summary>
        public string VehicleType { get; set; }

        /// <summary>
        /// 统一编号
        /// </summary>
        public string UniformNumbers { get; set; }
        /// <summary>
        /// 通道机ID POS终端ID由LTMS统一分配
        /// </summary>
        public string PosID { get; set; }

        /// <summary>
        /// 用户类别 0临时 1月租 2贵宾 3内部 4年租
        /// </summary>
        public string CustomerCategory { get; set; }
        /// <summary>
        /// 收费模式  0 在线模式 1离线模式 0代表联机，1代表脱机
        /// </summary>
        public string VerificationMode { get; set; }
        /// <summary>
        /// 塔号
        /// </summary>
        public string TowerNum { get; set; }
        /// <summary>
        /// 脱机端口号
        /// </summary>
        public string PortNum { get; set; }

        /// <summary>
        /// 支付返回流水号
        /// </summary>
        public string TradeNum { get; set; }

        /// <summary>
        /// 发票流水号
        /// </summary>
        public string InvoiceNum { get; set; }
        /// <summary>
        /// 小票编号
        /// </summary>
        public string ReceiptCode { get; set; }

        /// <summary>
        /// 支付宝支付:>1000以下 不是支付宝付款；
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 现金小票编号整数
        /// </summary>
        public string ReceiptCodeNum { get; set; }

        /// <summary>
        /// 车辆类型ID
        /// 1-免费
        /// 固定车：专用车类别 初设定为'999'
        /// 2-长租卡临时卡：默认 \30000\30001\30002\30005\30006\30007
        /// 3-VIP客户：默认 \40000\40001\40002
        /// 4-储值卡客户：默认 \50000\50001\50002\50003\50004\50005\50006\50007\50008
        /// 5-旅游大巴：默认 \60000
        ///              &第二套收费规则
        ///     车牌长租/临时：ID为 7（长租）ID为8（临时）（开通临时付费的时候）
        ///      车牌VIP客户：ID为 9（銀牌会员）10（金牌会员）11（铂金会员）12（钻石会员）
        ///      储值客户：ID为13（终身免费）14（年年免费）15（年付）
        ///      17车牌其他
        ///      20免费车
        ///      科技园二期内部车：ID为30
        ///      科技园酒店外来车：ID为31 
        /// </summary>
        public string ClassID { get; set; }

        /// <summary>
        /// 
        /// 如：哈哈 ( 1B110000:单次点日租) 
        ///  （3ECAC000 计费免费） 
        ///  (1B730001 轻型1 时段 按 次月最高29收20元) 
        ///  (1B730002 轻型2 时段 每小时收1元，最高量每日19元)
        ///  （1B730000 按小时收费小时 0-24小时）
        ///  （1B730001 轻型1小时）
        ///  （1B730002 8-20 限时2元/小时limit19）
        ///  默认 （1B730000）
        ///  </summary>
        public string FeeID { get; set; }
        /// <summary>
        /// 优免ID  第一套优免ID      （0001B010 首次优免2小时）
        ///  第二套优免ID新建的时候要标记对应组(1B8B0006 渐减优免8时到24点)  （0006 优免足划）（1B9B0000 限时收费时段0点）
        ///  默认本租户下的优免ID的区域租户ID默认为 "11B8C949" 
        /// </summary>
        public string DiscountID { get; set; }
        /// <summary>
        /// 停车时长（单位：分钟）
        /// </summary>
        public string ParkMinute { get; set; }

        /// <summary>
        /// 计费时长（单位：分钟）
        /// </summary>
        public string ChargeMinute { get; set; }

        /// <summary>
        /// 支付卡BankName>0 银行卡/但银联闪付crdCompletion>0未授权（币种编码）
        /// </summary>
        public string BankID { get; set; }

        /// <summary>
        /// 银行卡消费优免小时
        /// </summary>
        public string BankDiscountHour { get; set; }
        /// <summary>
        /// 银联闪付授权小时
        /// </summary>
        public string BankCreditHour { get; set; }

        /// <summary>
        /// 第三方返回流水号，整数
        /// </summary>
        public string EPaymentRecID { get; set; }

        /// <summary>
        /// 第三方订单流水号，不带字母格式：序列+年+月+日+时+分+秒 比如：201502091152571
        /// </summary>
        public string EPayOrderNum {get;set;}

        /// <summary>
        /// 第三方持卡号
        /// </summary>
        public string EPayCardNum { get;set;}

        /// <summary>
        /// 车辆进出规。"0"表示合法，"1"表非法 非法后不能过道
        /// </summary>
        public string EPayRespStatus {get;set ;}

        /// <summary>
        /// 设置出场车道。0或者默认为自动匹配，1-99设置出场车道
        /// </summary>
        public string EPayStatusCode {get;set;}

        /// <summary>
        /// 签字图片有效日期，存储为年月日（string：yyyy-MM-dd HH:mm:ss.0:）
        /// </summary>
        public string EPayurlToken {get;set;}

        /// <summary>
        /// 车辆产生的总费用
        /// </summary>
        public string TotalFee { get; set; }

        /// <summary>
        /// 车场退款金额
        /// </summary>
        public string UnrefundFee { get; set; }

        /// <summary>
        /// 优免金额
        /// </summary>
        public string DiscountFee { get; set; }
        /// <summary>
        /// 还需支付的金额
        /// </summary>
        public string ChargeFee { get; set; }

        /// <summary>
        /// 入场纸钞储量单位（个） 20-80,10-60,101-67
        /// </summary>
        public string InBill1 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个） 10
        /// </summary>
        public string InBill2 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个） 5
        /// </summary>
        public string InBill3 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个） 1
        /// </summary>
        public string InBill4 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个） 
        /// </summary>
        public string InBill5 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个） 1块
        /// </summary>
        public string InCoin1 { get; set; }
        /// <summary>
        ///入场纸钞储量单位（个） 5角
        /// </summary>
        public string InCoin2 { get; set; }
        /// <summary>
        /// 入场纸钞 1角
        /// </summary>
        public string InCoin3 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个）
        /// </summary>
        public string InCoin4 { get; set; }
        /// <summary>
        /// 入场纸钞储量单位（个）
        /// </summary>
        public string InCoin5 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）20-80,10-60,101-67
        /// </summary>
        public string OutBill1 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）10
        /// </summary>
        public string OutBill2 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）5
        /// </summary>
        public string OutBill3 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）1
        /// </summary>
        public string OutBill4 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutBill5 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutCoin1 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutCoin2 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutCoin3 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutCoin4 { get; set; }
        /// <summary>
        /// 退款纸钞使用量（个）
        /// </summary>
        public string OutCoin5 { get; set; }
        /// <summary>
        /// Num1 to Num5 carry no documented meaning. Despite the name they are strings, so an unset
        /// slot is null and any value must be parsed before arithmetic.
        /// </summary>
        public string Num1 { get; set; }
        public string Num2 { get; set; }
        public string Num3 { get; set; }
        public string Num4 { get; set; }
        public string Num5 { get; set; }
        /// <summary>
        /// Str1 to Str5 are free text slots with no documented meaning; nothing here limits their
        /// length or content.
        /// </summary>
        public string Str1 { get; set; }
        public string Str2 { get; set; }
        public string Str3 { get; set; }
        public string Str4 { get; set; }
        public string Str5 { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public string Total1 { get; set; }
        /// <summary>
        /// Total2 to Total10 have no summary of their own; only Total1 is marked as a sum. All are
        /// strings, so adding them means parsing each one and deciding how to treat null or empty.
        /// </summary>
        public string Total2 { get; set; }
        public string Total3 { get;set; }
        public string Total4 { get; set; }
        public string Total5 { get; set; }
        public string Total6 { get; set; }
        public string Total7 { get; set; }
        public string Total8 { get; set; }
        public string Total9 { get; set; }
        public string Total10 { get; set; }
        /// <summary>
        /// 二维码内容
        /// </summary>
        public string QRCodeContent { get; set; }
        /// <summary>
        /// 随机数
        /// </summary>
        public string RandomCode { get; set; }
        /// <summary>
        /// 欠费金额
        /// </summary>
        public string Arrears { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 程序类无异常时，传入OK
        /// </summary>
        public string PriError { get; set; }
        /// <summary>
        /// 上传电局状
        /// </summary>
        public string EinvUpSt { get; set; }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string StoreID { get; set; }
        /// <summary>
        /// 驿站 + 帐套
        /// </summary>
        public string StationNumber { get; set; }
        /// <summary>
        /// 主键//移出场的TBID
        /// </summary>
        public string KeyValue { get; set; }
    }
}
