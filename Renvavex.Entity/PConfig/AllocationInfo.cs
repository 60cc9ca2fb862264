namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// 参数配置
    /// </summary>
    public class AllocationInfo
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 识别确认结果类型(0自动车牌不一致手动)(1手动2车牌不一致取后识别结果3车牌不一致相同取高),
        /// </summary>
        public string AffirmType { get; set; }
        /// <summary>
        /// 识别相似度0-100
        /// </summary>
        public string Similarity { get; set; }
        /// <summary>
        /// 出场停留时间(分钟,0为任意时间)
        /// </summary>
        public string StayOutTime { get; set; }
        /// <summary>
        /// 离场超时时间
        /// </summary>
        public string CentralTime { get; set; }
        /// <summary>
        /// 支付后出入场缓冲时间(分钟)
        /// </summary>
        public string APSPaidZeroBufferTime { get; set; }
        /// <summary>
        /// 最小缴费时间(分钟)
        /// </summary>
        public string MinTime { get; set; }
        /// <summary>
        /// 最大缴费时间(分钟)
        /// </summary>
        public string MaxTime { get; set; }
        /// <summary>
        /// 精准计费时间单位(秒)(应急登记功能相同)
        /// </summary>
        public string AccurateUnit { get; set; }
        /// <summary>
        /// 电子钱包接口地址域名
        /// </summary>
        public string ApiServer { get; set; }
        /// <summary>
        /// 地锁接口地址
        /// </summary>
        public string FloorLockUrl { get; set; }
        /// <summary>
        /// 管理机地址
        /// </summary>
        public string ManageAddress { get; set; }
        /// <summary>
        /// 网关地址
        /// </summary>
        public string NetworkAddress { get; set; }
        /// <summary>
        /// 服务器IP地址
        /// </summary>
        public string ServerIP { get; set; }
        /// <summary>
        /// 无牌车是临时车逾期天数(0为不转)
        /// </summary>
        public string OverdueDay { get; set; }
        /// <summary>
        /// 减免规则(0优惠券券抵时长1优惠券券抵金额2优惠券券抵时长+金额3优惠券券抵金额+时长)
        /// </summary>
        public string DiscountRules { get; set; }
        /// <summary>
        /// 减免权限管理
        /// </summary>
        public string DiscountPermissionManagement { get; set; }
        /// <summary>
        /// 优惠券最多抵扣金额或时长(0数值--自定义1每小时0.5元1半天10元2最多3小时3最多当天)20200422新增选项
        /// </summary>
        public string DiscountMixedLimitMode { get; set; }
        /// <summary>
        /// 优惠券最多抵扣金额或时长(0数值1每小时0.5元2半天10元3最多3小时4最多当天)
        /// </summary>
        public string DiscountMixedMaxValue { get; set; }
        /// <summary>
        /// 优惠券面额(优惠券金额0.5/0.6/0.7)(50/60/70)
        /// </summary>
        public string VouchersMoney { get; set; }
        /// <summary>
        /// 优惠券统一编号(7位为统一且7位)
        /// </summary>
        public string VouchersUnifyNo { get; set; }
        /// <summary>
        /// 无牌开闸类型
        /// </summary>
        public string NoPlateOpenType { get; set; }
        /// <summary>
        /// 无牌车位规则方式(0无牌区域1无牌已用2无牌设定3不设定)
        /// </summary>
        public string NoPlateSpaceRules { get; set; }
        /// <summary>
        /// 出场缴费规则(0订单逾期1入场未缴费出场不缴费2出场24小时内重新计费缴费315分钟内缴费有效)
        /// </summary>
        public string OutPayRules { get; set; }
        /// <summary>
        /// 通用车规则(0不限制1限制5混合行业通用车位不限制会员)
        /// </summary>
        public string SharedRules { get; set; }
        /// <summary>
        /// 通用车辆开闸规则(0遵循本停车场1遵循协议停车场)
        /// </summary>
        public string SharedOpenRules { get; set; }
        /// <summary>
        /// 通用车位对方停车场有效确认时间(分钟/车辆允许在协议停车场(免费)停车的有效时间)
        /// </summary>
        public string SharedConfirmTime { get; set; }
        /// <summary>
        /// 夜间断桩守护(短1中3长5)(时间对应)
        /// </summary>
        public string DutyRules { get; set; }
        /// <summary>
        /// 预约单开闸规则(0遵循1设置一律开闸)
        /// </summary>
        public string BookingRules { get; set; }
        /// <summary>
        /// 车辆出场是否记录会员优惠规则(0不开启1开启)
        /// </summary>
        public string OutFreeRules { get; set; }
        /// <summary>
        /// 黑名单管理规则(0禁止出入1禁止入场2禁止出场)
        /// </summary>
        public string BlackRules { get; set; }
        /// <summary>
        /// 出场记录通行次数(0使用次数计费1执行免费时间清除方案)(0默认)
        /// </summary>
        public string OutFreeRulesPass { get; set; }
        /// <summary>
        /// 运营商云ID
        /// </summary>
        public string CloudParkId { get; set; }
        /// <summary>
        /// 运营商云接口地址
        /// </summary>
        public string CloudInterface { get; set; }
        /// <summary>
        /// 运营商云管理地址
        /// </summary>
        public string CloudManage { get; set; }
        /// <summary>
        /// 高速联动URL
        /// </summary>
        public string HighWays { get; set; }
        /// <summary>
        /// 月租有效期规则
        /// </summary>
        public string MobileFixRules { get; set; }
        /// <summary>
        /// 月租车图片修改权限(0关1开)
        /// </summary>
        public string FixCarEdit { get; set; }
        /// <summary>
        /// 线圈支付识别(0短时间支付,立即抬杆1自动支付,需要硬件配合)
        /// </summary>
        public string InductivePay { get; set; }
        /// <summary>
        /// 车牌修正(0任意1一位)(为0车牌确认修正时可修正多位,为1时限制只能修改一位，如果很长时间不能修正.请修改为0)
        /// </summary>
        public string PlateCorrection { get; set; }
        /// <summary>
        ///第二开闸条件(0一律开闸1满足线圈2无车出拍)(出口)
        /// </summary>
        public string TwoOpen { get; set; }
        /// <summary>
        /// 计算规则(0支付-免费小于1-3小于1-6小于1-9)
        /// </summary>
        public string FieldRules { get; set; }
        /// <summary>
        /// 节假日规则配置(0关1开)
        /// </summary>
        public string HolidayRules { get; set; }
        /// <summary>
        /// 节假日开始时间(YY-MM-DD)
        /// </summary>
        public string HolidayBegin { get; set; }
        /// <summary>
        /// 节假日结束时间(YY-MM-DD)
        /// </summary>
        public string HolidayEnd { get; set; }
        /// <summary>
        /// 节假日入场时间(HH:MM:SS)
        /// </summary>
        public string HolidayInRules { get; set; }
        /// <summary>
        /// 月租有效开闸规则
        /// </summary>
        public string FixCarOpenRules { get; set; }
        /// <summary>
        /// 发送至运营商云微信支付宝二维码地址
        /// </summary>
        public string CloudQrCode { get; set; }
        /// <summary>
        /// 按次计费车辆是否需要支付
        /// </summary>
        public string NumChargeRules { get; set; }
        /// <summary>
        /// 发送至收费APD或云端APP的微信支付宝二维码地址（app收费需要设置）！！！
        /// </summary>
        public string CloudPayQrCode { get; set; }
        /// <summary>
        /// 月租车二维码地址
        /// </summary>
        public string FixCarQrCode { get; set; }
        /// <summary>
        /// 车位共享平台地址
        /// </summary>
        public string SharedParkingUrl { get; set; }
        /// <summary>
        /// 数据备份规则(0不启动)
        /// </summary>
        public string DatabackupRules { get; set; }
        /// <summary>
        /// 数据保留天数(0永久化保留数据)
        /// </summary>
        public string DataKeepTime { get; set; }
        /// <summary>
        /// 高速系统交互url
        /// </summary>
        public string HighwaysUrl { get; set; }
        /// <summary>
        /// 高速系统交互应用方标识
        /// </summary>
        public string HighwaysApp { get; set; }
        /// <summary>
        /// 高速系统交互应用方签名key
        /// </summary>
        public string HighwaysKey { get; set; }
        /// <summary>
        /// 高速系统交互应用方ID
        /// </summary>
        public string HighwaysId { get; set; }
        /// <summary>
        /// 发票秘钥
        /// </summary>
        public string InvoiceKey { get; set; }
        /// <summary>
        /// 电子发票标识码
        /// </summary>
        public string Sidentifier { get; set; }
        /// <summary>
        /// 发票上传地址
        /// </summary>
        public string InvoiceUrl { get; set; }
        /// <summary>
        /// 浦东新区行业-AccessToken
        /// </summary>
        public string CMJAccessToken { get; set; }
        /// <summary>
        /// 浦东新区行业-区域编码
        /// </summary>
        public string CMJAreaCode { get; set; }
        /// <summary>
        /// 浦东新区行业-停车场编码
        /// </summary>
        public string CMJParkingCode { get; set; }
        /// <summary>
        /// 浦东新区行业-分发地址
        /// </summary>
        public string CMJUrl { get; set; }
        /// <summary>
        /// 维沃免密支付启动(0未启动1已启动)
        /// </summary>
        public string GardatiaAPPEnable { get; set; }
        /// <summary>
        /// 维沃云端Api地址
        /// </summary>
        public string GardatiaCloudAPIUrl { get; set; }
        /// <summary>
        /// 维沃SiteId
        /// </summary>
        public string GardatiaSiteID { get; set; }
        /// <summary>
        /// 维沃免密支付排序
        /// </summary>
        public string GardatiaAPPOrder { get; set; }
        /// <summary>
        /// 英雷免密支付SiteId
        /// </summary>
        public string ElvaRaSiteID { get; set; }
        /// <summary>
        /// 英雷免密支付启动(0未启动1已启动)
        /// </summary>
        public string ElvaRaAPPEnable { get; set; }
        /// <summary>
        /// 英雷免密支付本地账户
        /// </summary>
        public string ElvaRaLocalUsername { get; set; }
        /// <summary>
        /// 英雷免密支付本地密码
        /// </summary>
        public string ElvaRaLocalPassword { get; set; }
        /// <summary>
        /// 英雷免密支付排序
        /// </summary>
        public string ElvaRaAPPOrder { get; set; }
        /// <summary>
        /// 英雷服务器类型(1Test0Release)
        /// </summary>
        public string ElvaRaAPPEnvMode { get; set; }
        /// <summary>
        /// 英雷云平台账户
        /// </summary>
        public string ElvaRaCloudUsername { get; set; }
        /// <summary>
        /// 英雷云平台密码
        /// </summary>
        public string ElvaRaCloudPassword { get; set; }
        /// <summary>
        /// Pklot免密支付启动
        /// </summary>
        public string PklotAppEnable { get; set; }
        /// <summary>
        /// PklotAppSiteID
        /// </summary>
        public string PklotAppSiteID { get; set; }
        /// <summary>
        /// Pklot云平台分配的用户名
        /// </summary>
        public string PklotAppCloudUsername { get; set; }
        /// <summary>
        /// Pklot云平台分配的密码
        /// </summary>
        public string PklotAppCloudPassword { get; set; }
        /// <summary>
        /// Pklot免密支付排序
        /// </summary>
        public string PklotAppOrder { get; set; }
        /// <summary>
        /// 提取环境类型Test,Live,Staging
        /// </summary>
        public string PklotAppEnvMode { get; set; }
        /// <summary>
        /// 英雷(hms)云端Api地址
        /// </summary>
        public string HMSCloudAPIHost { get; set; }
        /// <summary>
        /// Pklot云端Api地址
        /// </summary>
        public string PklotAppCloudAPIHost { get; set; }
        /// <summary>
        /// Multi-Integrated Mode(0Legacy1MergeMyPCPark2MergeGardatia3MergeMyPCPark+Gardatia)(应用模式中增加模式)Fullpassword,License,QRCode,RFIDetc.frommul
        /// </summary>
        public string MultiAppMode { get; set; }
        /// <summary>
        /// 车充充电桩平台开关
        /// </summary>
        public string OcppServiceEnable { get; set; }
        /// <summary>
        /// 车充充电桩平台动态请求地址
        /// </summary>
        public string OcppApiServerUrl { get; set; }
        /// <summary>
        /// 车充充电桩平台动态请求APIkey
        /// </summary>
        public string OcppApiKey { get; set; }
        /// <summary>
        /// 充电桩唯一标识
        /// </summary>
        public string ChargeStationID { get; set; }
        /// <summary>
        /// 车充充电桩平台动态请求用户名
        /// </summary>
        public string OcppUsername { get; set; }
        /// <summary>
        /// 车充充电桩平台动态请求密码
        /// </summary>
        public string OcppPassword { get; set; }
    }
}
