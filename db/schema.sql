-- Renvavex database: the tables the jobs use and the rows the program needs to start.
-- Table and column names follow the entities' [SugarTable]/[SugarColumn] (Renvavex.Entity).

CREATE TABLE IF NOT EXISTS `sys_user` (
    `Id` VARCHAR(64) NOT NULL,
    `Account` TEXT NULL,
    `RealName` TEXT NULL,
    `DepartmentId` TEXT NULL,
    `CurrentDiscountPoints` BIGINT NULL,
    `CurrentDiscountDurations` BIGINT NULL,
    `DiscountPreTopUpMode` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `sys_userlogon` (
    `Id` VARCHAR(64) NOT NULL,
    `UserId` TEXT NULL,
    `Password` TEXT NULL,
    `SecretKey` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_channel` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `ChannelName` TEXT NULL,
    `InOutType` INT NULL,
    `Area` TEXT NULL DEFAULT '',
    `Camera` INT NULL,
    `Led` INT NULL,
    `Control` INT NULL,
    `Computer` INT NULL,
    `Kiosk` INT NULL,
    `BallotBoxes` INT NULL,
    `OpenType` INT NULL,
    `OpenRules` INT NULL,
    `DeviceId` TEXT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `WayCharge` INT NULL,
    `SharedRules` INT NULL,
    `RecordSave` INT NULL,
    `Other` TEXT NULL,
    `FixCarRules` INT NULL,
    `OpenHours` TEXT NULL DEFAULT '00:00:00 - 00:00:00',
    `LoopService` INT NULL,
    `LPRCameraProxy` INT NULL,
    `LoopMode` INT NULL,
    `ProcessByAPS` INT NULL,
    `AutoSwitchLaneConfig` INT NULL,
    `SR810ID` INT NULL,
    `SR810Mode` INT NULL,
    `LoopSource` INT NULL,
    `SR710ID` INT NULL,
    `RemoteControlProtocol` INT NULL,
    `ETagMode` INT NULL,
    `ETagID` INT NULL,
    `HeightSensorMode` INT NULL,
    `BlockAllAlphabet` INT NULL,
    `BlockAllDigit` INT NULL,
    `AcceptRecognizeLengthMin` INT NULL,
    `AcceptRecognizeLengthMax` INT NULL,
    `MultiLaneZeroSlotMode` INT NULL,
    `SystemAutoControlProtocol` INT NULL,
    `PlateColorDetectionMode` INT NULL,
    `PlateChineseCharDetectionMode` INT NULL,
    `DefaultPlateVehicleType` INT NULL,
    `YellowPlateMode` INT NULL,
    `YellowPlateVehicleType` INT NULL,
    `RedPlateMode` INT NULL,
    `RedPlateVehicleType` INT NULL,
    `QueryChargingFeeMode` INT NULL,
    `CaptionMode` INT NULL,
    `CaptionDeviceID` INT NULL,
    `ParkingSlotCountMode` INT NULL,
    `ManualAddCountMode` INT NULL,
    `BarrierControlCountMode` INT NULL,
    `FuzzyRecMode` INT NULL,
    `FuzzyRecThreshold` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_voicecontent` (
    `Vid` INT NOT NULL AUTO_INCREMENT,
    `Type` INT NULL,
    `VoiceType` INT NULL,
    `Content` TEXT NULL,
    `Combination` TEXT NULL,
    `IsPlate` INT NULL,
    `Status` INT NULL,
    PRIMARY KEY (`Vid`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_cmslogrecord` (
    `cmsLogRecordID` BIGINT NOT NULL AUTO_INCREMENT,
    `parkingRecordID` TEXT NULL,
    `chargingRecordID` TEXT NULL,
    `businessType` INT NULL,
    `identifier` TEXT NULL,
    `identifierType` INT NULL,
    `logAt` DATETIME NULL,
    `solutionType` INT NULL,
    `cmsLogType` INT NULL,
    `cmsLogLevel` INT NULL,
    `cmsEventType` INT NULL,
    `cmsEventMsg` TEXT NULL,
    `logData` TEXT NULL,
    `laneID` INT NULL,
    `laneType` INT NULL,
    `deviceType` INT NULL,
    `deviceSerial` TEXT NULL,
    `deviceName` TEXT NULL,
    `confirmed` SMALLINT NULL,
    `payType` INT NULL,
    `alarm` INT NULL,
    PRIMARY KEY (`cmsLogRecordID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_allocation` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `XmlStr` TEXT NULL,
    `JsonStr` TEXT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

-- The operator account for the login: admin / admin (Password = md5(pwd).DESEncrypt(SecretKey).MD5Encrypt()).
INSERT INTO `sys_user` (`Id`, `Account`, `RealName`, `DepartmentId`, `CurrentDiscountPoints`, `CurrentDiscountDurations`, `DiscountPreTopUpMode`)
VALUES ('9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c', 'admin', '管理員', '', 0, 0, 0);

INSERT INTO `sys_userlogon` (`Id`, `UserId`, `Password`, `SecretKey`)
VALUES ('1c2b3a4f5e6d7c8b9a0f1e2d3c4b5a69', '9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c', 'df8d0c23d64dc1f6de8707a67b0d32ea', '4a7d1ed414474e40');

-- The settings row: AllocationInfo as XML (written to Renvavex.WebUI/Configs/SystemConfig.xml at the start, as UtilCommon.WriteConfig does) and as JSON.
-- The outside hosts point at the stand-ins in stubs/Hosts on 127.0.0.1.
INSERT INTO `p_allocation` (`Id`, `XmlStr`, `JsonStr`, `State`, `Remark`) VALUES (1, '<?xml version="1.0" encoding="utf-8"?>
<AllocationInfo xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
  <Id>1</Id>
  <AffirmType>0</AffirmType>
  <Similarity>80</Similarity>
  <StayOutTime>15</StayOutTime>
  <CentralTime>15</CentralTime>
  <APSPaidZeroBufferTime>15</APSPaidZeroBufferTime>
  <MinTime>0</MinTime>
  <MaxTime>0</MaxTime>
  <AccurateUnit>1</AccurateUnit>
  <ApiServer>http://127.0.0.1:8080</ApiServer>
  <FloorLockUrl>http://127.0.0.1:18003</FloorLockUrl>
  <ManageAddress>http://127.0.0.1:8080</ManageAddress>
  <NetworkAddress>127.0.0.1</NetworkAddress>
  <ServerIP>127.0.0.1</ServerIP>
  <OverdueDay>0</OverdueDay>
  <DiscountRules>0</DiscountRules>
  <DiscountPermissionManagement>0</DiscountPermissionManagement>
  <DiscountMixedLimitMode>0</DiscountMixedLimitMode>
  <DiscountMixedMaxValue>0</DiscountMixedMaxValue>
  <VouchersMoney>0</VouchersMoney>
  <VouchersUnifyNo>12345678</VouchersUnifyNo>
  <NoPlateOpenType>0</NoPlateOpenType>
  <NoPlateSpaceRules>0</NoPlateSpaceRules>
  <OutPayRules>0</OutPayRules>
  <SharedRules>0</SharedRules>
  <SharedOpenRules>0</SharedOpenRules>
  <SharedConfirmTime>5</SharedConfirmTime>
  <DutyRules>0</DutyRules>
  <BookingRules>0</BookingRules>
  <OutFreeRules>0</OutFreeRules>
  <BlackRules>0</BlackRules>
  <OutFreeRulesPass>0</OutFreeRulesPass>
  <CloudParkId>1001</CloudParkId>
  <CloudInterface>http://127.0.0.1:18001</CloudInterface>
  <CloudManage>http://127.0.0.1:18001</CloudManage>
  <HighWays>0</HighWays>
  <MobileFixRules>0</MobileFixRules>
  <FixCarEdit>0</FixCarEdit>
  <InductivePay>0</InductivePay>
  <PlateCorrection>0</PlateCorrection>
  <TwoOpen>0</TwoOpen>
  <FieldRules>0</FieldRules>
  <HolidayRules>0</HolidayRules>
  <HolidayBegin></HolidayBegin>
  <HolidayEnd></HolidayEnd>
  <HolidayInRules>0</HolidayInRules>
  <FixCarOpenRules>0</FixCarOpenRules>
  <CloudQrCode></CloudQrCode>
  <NumChargeRules>0</NumChargeRules>
  <CloudPayQrCode></CloudPayQrCode>
  <FixCarQrCode></FixCarQrCode>
  <SharedParkingUrl></SharedParkingUrl>
  <DatabackupRules>0</DatabackupRules>
  <DataKeepTime>90</DataKeepTime>
  <HighwaysUrl>http://127.0.0.1:18004</HighwaysUrl>
  <HighwaysApp>0</HighwaysApp>
  <HighwaysKey>highwaykey</HighwaysKey>
  <HighwaysId>HW01</HighwaysId>
  <InvoiceKey>invoicekey</InvoiceKey>
  <Sidentifier>12345678</Sidentifier>
  <InvoiceUrl>http://127.0.0.1:18005</InvoiceUrl>
  <CMJAccessToken>cmjtoken</CMJAccessToken>
  <CMJAreaCode>A01</CMJAreaCode>
  <CMJParkingCode>P01</CMJParkingCode>
  <CMJUrl>http://127.0.0.1:18006</CMJUrl>
  <GardatiaAPPEnable>0</GardatiaAPPEnable>
  <GardatiaCloudAPIUrl>http://127.0.0.1:18007</GardatiaCloudAPIUrl>
  <GardatiaSiteID>G01</GardatiaSiteID>
  <GardatiaAPPOrder>0</GardatiaAPPOrder>
  <ElvaRaSiteID>E01</ElvaRaSiteID>
  <ElvaRaAPPEnable>0</ElvaRaAPPEnable>
  <ElvaRaLocalUsername></ElvaRaLocalUsername>
  <ElvaRaLocalPassword></ElvaRaLocalPassword>
  <ElvaRaAPPOrder>0</ElvaRaAPPOrder>
  <ElvaRaAPPEnvMode>0</ElvaRaAPPEnvMode>
  <ElvaRaCloudUsername></ElvaRaCloudUsername>
  <ElvaRaCloudPassword></ElvaRaCloudPassword>
  <PklotAppEnable>0</PklotAppEnable>
  <PklotAppSiteID>K01</PklotAppSiteID>
  <PklotAppCloudUsername></PklotAppCloudUsername>
  <PklotAppCloudPassword></PklotAppCloudPassword>
  <PklotAppOrder>0</PklotAppOrder>
  <PklotAppEnvMode>0</PklotAppEnvMode>
  <MultiAppMode>0</MultiAppMode>
  <OcppServiceEnable>0</OcppServiceEnable>
  <OcppApiServerUrl>http://127.0.0.1:18008</OcppApiServerUrl>
  <OcppApiKey></OcppApiKey>
  <ChargeStationID>1</ChargeStationID>
  <OcppUsername></OcppUsername>
  <OcppPassword></OcppPassword>
</AllocationInfo>',
'{"Id":"1","AffirmType":"0","Similarity":"80","StayOutTime":"15","CentralTime":"15","APSPaidZeroBufferTime":"15","MinTime":"0","MaxTime":"0","AccurateUnit":"1","ApiServer":"http://127.0.0.1:8080","FloorLockUrl":"http://127.0.0.1:18003","ManageAddress":"http://127.0.0.1:8080","NetworkAddress":"127.0.0.1","ServerIP":"127.0.0.1","OverdueDay":"0","DiscountRules":"0","DiscountPermissionManagement":"0","DiscountMixedLimitMode":"0","DiscountMixedMaxValue":"0","VouchersMoney":"0","VouchersUnifyNo":"12345678","NoPlateOpenType":"0","NoPlateSpaceRules":"0","OutPayRules":"0","SharedRules":"0","SharedOpenRules":"0","SharedConfirmTime":"5","DutyRules":"0","BookingRules":"0","OutFreeRules":"0","BlackRules":"0","OutFreeRulesPass":"0","CloudParkId":"1001","CloudInterface":"http://127.0.0.1:18001","CloudManage":"http://127.0.0.1:18001","HighWays":"0","MobileFixRules":"0","FixCarEdit":"0","InductivePay":"0","PlateCorrection":"0","TwoOpen":"0","FieldRules":"0","HolidayRules":"0","HolidayBegin":"","HolidayEnd":"","HolidayInRules":"0","FixCarOpenRules":"0","CloudQrCode":"","NumChargeRules":"0","CloudPayQrCode":"","FixCarQrCode":"","SharedParkingUrl":"","DatabackupRules":"0","DataKeepTime":"90","HighwaysUrl":"http://127.0.0.1:18004","HighwaysApp":"0","HighwaysKey":"highwaykey","HighwaysId":"HW01","InvoiceKey":"invoicekey","Sidentifier":"12345678","InvoiceUrl":"http://127.0.0.1:18005","CMJAccessToken":"cmjtoken","CMJAreaCode":"A01","CMJParkingCode":"P01","CMJUrl":"http://127.0.0.1:18006","GardatiaAPPEnable":"0","GardatiaCloudAPIUrl":"http://127.0.0.1:18007","GardatiaSiteID":"G01","GardatiaAPPOrder":"0","ElvaRaSiteID":"E01","ElvaRaAPPEnable":"0","ElvaRaLocalUsername":"","ElvaRaLocalPassword":"","ElvaRaAPPOrder":"0","ElvaRaAPPEnvMode":"0","ElvaRaCloudUsername":"","ElvaRaCloudPassword":"","PklotAppEnable":"0","PklotAppSiteID":"K01","PklotAppCloudUsername":"","PklotAppCloudPassword":"","PklotAppOrder":"0","PklotAppEnvMode":"0","MultiAppMode":"0","OcppServiceEnable":"0","OcppApiServerUrl":"http://127.0.0.1:18008","OcppApiKey":"","ChargeStationID":"1","OcppUsername":"","OcppPassword":""}', 1, '');

-- Charge plans (with the area and business-type names the plan list shows)
CREATE TABLE IF NOT EXISTS `m_parkingcharge` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `MID` TEXT NULL,
    `AreaType` INT NULL,
    `BusinessId` INT NULL,
    `Area` TEXT NULL,
    `CarType` INT NULL,
    `DayNightDifferent` INT NULL,
    `DayStart` TEXT NULL,
    `NightStart` TEXT NULL,
    `DayType` INT NULL,
    `DayPrice` DOUBLE NULL,
    `DayUnit` INT NULL,
    `HDayPrice` DOUBLE NULL,
    `HDayUnit` INT NULL,
    `NDayPrice` DOUBLE NULL,
    `DayFreeTime` INT NULL,
    `DayMaxCost` DOUBLE NULL,
    `NightType` INT NULL,
    `NightPrice` DOUBLE NULL,
    `NightUnit` INT NULL,
    `HNightPrice` DOUBLE NULL,
    `HNightUnit` INT NULL,
    `NNightPrice` DOUBLE NULL,
    `NightFreeTime` INT NULL,
    `NightMaxCost` DOUBLE NULL,
    `TimeRound` INT NULL,
    `ChangeRound` INT NULL,
    `DivisonType` INT NULL,
    `Unit` DOUBLE NULL,
    `MaxTime` DOUBLE NULL,
    `MaxMoney` DOUBLE NULL,
    `WrongPeak` INT NULL,
    `WeekInfo` TEXT NULL,
    `WFreeDate` TEXT NULL,
    `Wtime` TEXT NULL,
    `IsCharge` INT NULL,
    `BeginTime` DATETIME NULL,
    `EndTime` DATETIME NULL,
    `CreateDate` DATETIME NULL,
    `CreateId` TEXT NULL,
    `UpdateDate` DATETIME NULL,
    `UpdateId` TEXT NULL,
    `State` INT NULL,
    `RateName` TEXT NULL,
    `RateGrade` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `m_ParkingUsuallyHoliday` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `MID` TEXT NULL,
    `AreaType` INT NULL,
    `BusinessId` INT NULL,
    `Area` TEXT NULL,
    `CarType` INT NULL,
    `ISUsuallyHoliday` INT NULL,
    `UsuallyWeekInfo` TEXT NULL,
    `HolidayWeekInfo` TEXT NULL,
    `UsuallyDate` TEXT NULL,
    `HolidayDate` TEXT NULL,
    `BillingStandard` INT NULL,
    `UsuallyDivisonType` INT NULL,
    `UsuallyFreeTime` INT NULL,
    `UsuallyMaxMoney` DOUBLE NULL,
    `HolidayDivisonType` INT NULL,
    `HolidayFreeTime` INT NULL,
    `HolidayMaxMoney` DOUBLE NULL,
    `UHReckonSplitRule` INT NULL,
    `UsuallyHeadSplitRule` INT NULL,
    `HolidHeadSplitRule` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `m_ParkingUsuallyHolidayRule` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `MID` TEXT NULL,
    `UsuallyHoliday` INT NULL,
    `BTimeInterval` TEXT NULL,
    `ETimeInterval` TEXT NULL,
    `Transsky` INT NULL,
    `DayType` INT NULL,
    `DayPrice` DOUBLE NULL,
    `DayUnit` INT NULL,
    `HDayPrice` DOUBLE NULL,
    `HDayUnit` INT NULL,
    `NDayPrice` DOUBLE NULL,
    `DayFreeTime` INT NULL,
    `DayMaxCost` DOUBLE NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_area` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `AreaName` TEXT NULL,
    `TotailNum` INT NULL,
    `FixedNum` INT NULL,
    `TemporaryNum` INT NULL,
    `FRemainingNum` INT NULL,
    `TRemainingNum` INT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `CalculationRules` INT NULL,
    `PresentRules` INT NULL,
    `ParentAreaID` INT NULL,
    `AreaCode` TEXT NULL,
    `VehicleType` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_businesstype` (
    `BId` INT NOT NULL AUTO_INCREMENT,
    `BusinessName` TEXT NULL,
    `Describe` TEXT NULL,
    `OperateType` INT NULL,
    `State` INT NULL,
    PRIMARY KEY (`BId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `m_parkingchargeplan` (
    `PID` INT NOT NULL AUTO_INCREMENT,
    `MID` TEXT NULL,
    `AreaType` INT NULL,
    `BusinessId` INT NULL,
    `CarType` INT NULL,
    `Area` TEXT NULL,
    `BeginTime` INT NULL,
    `EndTime` INT NULL,
    `ChargePrice` DOUBLE NULL,
    `CreateDate` DATETIME NULL,
    `CreateId` TEXT NULL,
    `UpdateDate` DATETIME NULL,
    `UpdateId` TEXT NULL,
    PRIMARY KEY (`PID`)
) DEFAULT CHARSET=utf8mb4;

-- Report (indoor, recognition, shared quota, app, discount points, sign bill, EVSE charging, abnormal records)
CREATE TABLE IF NOT EXISTS `y_optimalfree` (
    `Fid` INT NOT NULL AUTO_INCREMENT,
    `Type` INT NULL,
    `Name` TEXT NULL,
    `AmountTime` DOUBLE NULL,
    `State` INT NULL,
    `OperateType` INT NULL,
    `Remark` TEXT NULL,
    `StartVal` INT NULL,
    `EndVal` INT NULL,
    `AvailableUser` TEXT NULL,
    `DiscountLimitType` INT NULL,
    `DiscountMaxValue` DOUBLE NULL,
    `RelatedDiscountLimitID` TEXT NULL,
    `AutoSwitchDiscountType` INT NULL,
    `AvailableDay` TEXT NULL,
    PRIMARY KEY (`Fid`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_chargerecord` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `Rid` TEXT NULL,
    `OrderNum` TEXT NULL,
    `EquipmentNo` TEXT NULL,
    `LogId` BIGINT NULL,
    `MembersId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `PayAmount` DOUBLE NULL,
    `OType` INT NULL,
    `FreeId` TEXT NULL,
    `PayType` INT NULL,
    `PayTime` DATETIME NULL,
    `ChargeState` INT NULL,
    `CreateTime` DATETIME NULL,
    `CreateName` TEXT NULL,
    `ChargeRemark` TEXT NULL,
    `ORemark` TEXT NULL,
    `TimeNum` INT NULL,
    `Num` INT NULL,
    `Btime` DATETIME NULL,
    `Etime` DATETIME NULL,
    `OrgId` TEXT NULL,
    `ConfirmState` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_discountpointstopuprecord` (
    `TopUpID` VARCHAR(64) NOT NULL,
    `UpdateAt` DATETIME NULL,
    `Action` INT NULL,
    `Operator` TEXT NULL,
    `Recipient` TEXT NULL,
    `RecipientID` TEXT NULL,
    `TopUpDurations` BIGINT NULL,
    `TopUpPoints` BIGINT NULL,
    `OriginalDurations` BIGINT NULL,
    `OriginalPoints` BIGINT NULL,
    `CurrentDurations` BIGINT NULL,
    `CurrentPoints` BIGINT NULL,
    PRIMARY KEY (`TopUpID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_ebnormalrecord` (
    `Id` VARCHAR(64) NOT NULL,
    `EquipmentNo` TEXT NULL,
    `InOutNum` INT NULL,
    `LogId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `FreeType` TEXT NULL,
    `OperateTime` DATETIME NULL,
    `OperateName` TEXT NULL,
    `Remark` TEXT NULL,
    `Attachment` TEXT NULL,
    `LogType` INT NULL,
    `Upload` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_indoorrecord` (
    `IId` INT NOT NULL AUTO_INCREMENT,
    `InNum` INT NULL,
    `InPlate` TEXT NULL,
    `InTime` DATETIME NULL,
    `InCarImg` TEXT NULL,
    `InPlateImg` TEXT NULL,
    `InOpen` INT NULL,
    `OutNum` INT NULL,
    `OutPlate` TEXT NULL,
    `OutTime` DATETIME NULL,
    `OutCarImg` TEXT NULL,
    `OutPlateImg` TEXT NULL,
    `OutOpen` INT NULL,
    `InOutStatue` INT NULL,
    `DealWith` INT NULL,
    `LogId` TEXT NULL,
    `Area` INT NULL,
    `Actual` DOUBLE NULL,
    `MembersId` TEXT NULL,
    `BusinessType` INT NULL,
    `Remark` TEXT NULL,
    `CreateTime` DATETIME NULL,
    PRIMARY KEY (`IId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_careffectivelog` (
    `Id` VARCHAR(64) NOT NULL,
    `IId` TEXT NULL,
    `RenewalPlate` TEXT NULL,
    `Btime` DATETIME NULL,
    `Etime` DATETIME NULL,
    `Bltime` DATETIME NULL,
    `Eltime` DATETIME NULL,
    `RenewalType` INT NULL,
    `RenewalPrice` DOUBLE NULL,
    `DayNum` INT NULL,
    `Accounts` DOUBLE NULL,
    `PaidNo` DOUBLE NULL,
    `Describe` TEXT NULL,
    `CreateTime` DATETIME NULL,
    `CreateId` TEXT NULL,
    `UpdateTime` DATETIME NULL,
    `UpdateId` TEXT NULL,
    `UpdateRemark` TEXT NULL,
    `AuditName` TEXT NULL,
    `AuditTime` DATETIME NULL,
    `AuditRemark` TEXT NULL,
    `OperationState` INT NULL,
    `AuditState` INT NULL,
    `FinaceName` TEXT NULL,
    `FinaceTime` DATETIME NULL,
    `FinaceRemark` TEXT NULL,
    `OperateType` INT NULL,
    `BType` INT NULL,
    `OrderNum` TEXT NULL,
    `SourceType` INT NULL,
    `Upload` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_apprecord` (
    `Id` BIGINT NOT NULL AUTO_INCREMENT,
    `AppType` INT NULL,
    `AppEventType` INT NULL,
    `AppEventDirection` INT NULL,
    `PlateNo` TEXT NULL,
    `EventTime` DATETIME NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_inoutrecord` (
    `PId` INT NOT NULL AUTO_INCREMENT,
    `Id` TEXT NULL,
    `IId` TEXT NULL,
    `InTime` DATETIME NULL,
    `InPlate` TEXT NULL,
    `InNum` INT NULL,
    `InPorrectionPlate` TEXT NULL,
    `ConfirmState` INT NULL,
    `CorrectionID` TEXT NULL,
    `CorrectionTime` DATETIME NULL,
    `InLogoNo` TEXT NULL,
    `InPlateImg` TEXT NULL,
    `InCarImg` TEXT NULL,
    `CarType` INT NULL,
    `Area` TEXT NULL,
    `InOpen` INT NULL,
    `IsCharge` INT NULL,
    `ChargingTime` DATETIME NULL,
    `OrgId` TEXT NULL,
    `IsNew` INT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `ORemark` TEXT NULL,
    `LogType` INT NULL,
    `ISUpload` INT NULL,
    `CreateTime` DATETIME NULL,
    `CreateId` TEXT NULL,
    `TrafficUpload` INT NULL,
    `ParkingSpace` TEXT NULL,
    `ParkingOutSpace` TEXT NULL,
    `FreeLogo` INT NULL,
    `SharedLogo` INT NULL,
    `OId` TEXT NULL,
    `OutTime` DATETIME NULL,
    `OutPlate` TEXT NULL,
    `OutNum` INT NULL,
    `OutPorrectionPlate` TEXT NULL,
    `OutLogoNo` TEXT NULL,
    `OutPlateImg` TEXT NULL,
    `OutCarImg` TEXT NULL,
    `InOutSimilar` DOUBLE NULL,
    `MembersId` TEXT NULL,
    `OutOpen` INT NULL,
    `BusinessType` INT NULL,
    `OperateId` TEXT NULL,
    `OperateTime` DATETIME NULL,
    `Payment` DOUBLE NULL,
    `Actual` DOUBLE NULL,
    `CashCost` DOUBLE NULL,
    `FreeCost` DOUBLE NULL,
    `MobileCost` DOUBLE NULL,
    `ElectronicCost` DOUBLE NULL,
    `TemporaryCost` DOUBLE NULL,
    `OtherCost` DOUBLE NULL,
    `ElectronicHours` INT NULL,
    `PayTimes` DATETIME NULL,
    `CardlessId` TEXT NULL,
    `DisableSitePay` INT NULL,
    `ElvaRaStatus` INT NULL,
    `PklotAppStatus` INT NULL,
    `GardatiaStatus` INT NULL,
    `InChannelName` TEXT NULL,
    PRIMARY KEY (`PId`)
) AUTO_INCREMENT=10000 DEFAULT CHARSET=utf8mb4; -- record ids (Id = PId) of 5 digits at least: pay order numbers take Id.Substring(1, 4)

CREATE TABLE IF NOT EXISTS `r_licencerecoginelog` (
    `Id` VARCHAR(64) NOT NULL,
    `RecognizeTime` DATETIME NULL,
    `PlateNo` TEXT NULL,
    `PlateType` INT NULL,
    `CarBrand` TEXT NULL,
    `CarColor` INT NULL,
    `InOutType` INT NULL,
    `Channel` INT NULL,
    `Credibility` DOUBLE NULL,
    `PlateImg` TEXT NULL,
    `CarImg` TEXT NULL,
    `RecognizeType` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_orglog` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `OrgId` TEXT NULL,
    `Dtime` DATETIME NULL,
    `RecordId` TEXT NULL,
    `DistributionNum` INT NULL,
    `RemainingNum` INT NULL,
    `SharedRules` INT NULL,
    `PlateInfo` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_signbillrecord` (
    `Id` TEXT NULL,
    `OrderNo` TEXT NULL,
    `RecordId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `State` INT NULL,
    `CompanyName` TEXT NULL,
    `VisitingName` TEXT NULL,
    `Phone` TEXT NULL,
    `Reason` TEXT NULL,
    `VisitingTime` DATETIME NULL,
    `AuditName` TEXT NULL,
    `AuditTime` DATETIME NULL,
    `CreateTime` DATETIME NULL,
    `Remark` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_paytype` (
    `Pid` INT NOT NULL AUTO_INCREMENT,
    `PayName` TEXT NULL,
    `Code` TEXT NULL,
    `PayState` INT NULL,
    `Describe` TEXT NULL,
    PRIMARY KEY (`Pid`)
) DEFAULT CHARSET=utf8mb4;

-- The pay types the code books (r_chargerecord.PayType = Pid) or looks up, Code = Pid: by Code the cloud's, CMJ's (3),
-- Taipei Pay's (4) and the highway platform's (12 WeChat, 13 Alipay, 99 other; HighwayController reads the names
-- 路政微信 / 路政支付宝 back) pay notices (CloudInterfaceController.MobilePayOperate), by Pid the pay channel sent to the cloud
-- (barcode payments 28/29), the IC cards of the settings page (13, 20) and the app types of the app-record report (14-16).
-- Names as Renvavex.Generic.Map.PayType, the cloud's coupons (42 金額卷, 47 時數卷) and points (48 積分兌換) as their callbacks.
INSERT IGNORE INTO `y_paytype` (`Pid`, `PayName`, `Code`, `PayState`, `Describe`) VALUES
(1, '現金', '1', 1, ''), (2, '本地網頁折扣', '2', 1, ''), (3, '車麻吉', '3', 1, ''), (4, '台北 Pay', '4', 1, ''),
(5, '金額折扣券', '5', 1, ''), (6, '時間折扣券', '6', 1, ''), (7, '行動支付', '7', 1, ''), (8, '積分支付', '8', 1, ''),
(9, '信用卡', '9', 1, ''), (10, 'ETC', '10', 1, ''), (11, '月結', '11', 1, ''), (12, '路政微信', '12', 1, ''),
(13, '路政支付宝', '13', 1, ''), (14, 'Gardatia', '14', 1, ''), (15, '和雲 Pay', '15', 1, ''), (16, '停車大聲公', '16', 1, ''),
(17, '一卡通', '17', 1, ''), (18, '信用卡紅利折抵', '18', 1, ''), (19, '信用卡免費時數', '19', 1, ''), (20, '愛金卡', '20', 1, ''),
(21, '有錢卡', '21', 1, ''), (22, '全聯時數折扣', '22', 1, ''), (23, '台灣 Pay', '23', 1, ''), (24, '全支付', '24', 1, ''),
(25, '悠遊付', '25', 1, ''), (26, '街口支付', '26', 1, ''), (27, '全盈支付', '27', 1, ''), (28, '支付寶', '28', 1, ''),
(29, '微信支付', '29', 1, ''), (30, 'Pi 拍錢包', '30', 1, ''), (31, '橘子支付', '31', 1, ''), (32, 'iCashPay', '32', 1, ''),
(33, '花蓮好Q', '33', 1, ''), (34, '雷e購', '34', 1, ''), (35, '眾陽折扣券', '35', 1, ''), (36, '電子發票折抵', '36', 1, ''),
(42, '金額卷', '42', 1, ''), (47, '時數卷', '47', 1, ''), (48, '積分兌換', '48', 1, ''), (99, '路政平台', '99', 1, '');

CREATE TABLE IF NOT EXISTS `sys_organize` (
    `Id` VARCHAR(64) NOT NULL,
    `FullName` TEXT NULL,
    `EnCode` TEXT NULL,
    `ParentId` TEXT NULL,
    `Type` INT NULL,
    `SpaceNum` INT NULL,
    `SortCode` INT NULL,
    `IsEnabled` TEXT NULL,
    `Address` TEXT NULL,
    `TelePhone` TEXT NULL,
    `Email` TEXT NULL,
    `Fax` TEXT NULL,
    `ManagerId` TEXT NULL,
    `Remark` TEXT NULL,
    `SharedRules` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_evsechargingrecord` (
    `ChargingRecordID` INT NOT NULL AUTO_INCREMENT,
    `UniqueChargeBoxID` TEXT NULL,
    `LocalChargeBoxID` INT NULL,
    `SlotID` INT NULL,
    `ChargeStationID` TEXT NULL,
    `ChargeBoxBrand` TEXT NULL,
    `ChargeBoxCapability` DOUBLE NULL,
    `ConnectorType` INT NULL,
    `EVCCID` TEXT NULL,
    `MembershipID` TEXT NULL,
    `MembershipType` INT NULL,
    `MembershipRecordID` TEXT NULL,
    `Identifier` TEXT NULL,
    `IdentifierType` INT NULL,
    `IdentifierCheckInAt` TEXT NULL,
    `IdentifierCheckOutAt` TEXT NULL,
    `Identifier2` TEXT NULL,
    `IdentifierType2` INT NULL,
    `IdentifierCheckInAt2` TEXT NULL,
    `IdentifierCheckOutAt2` TEXT NULL,
    `ChargingStartAt` TEXT NULL,
    `ChargingEndAt` TEXT NULL,
    `ChargedKWH` DOUBLE NULL,
    `ChargingStartPercent` DOUBLE NULL,
    `ChargingEndPercent` DOUBLE NULL,
    `ChargingStartKWH` DOUBLE NULL,
    `ChargingEndKWH` DOUBLE NULL,
    `RateType` INT NULL,
    `RateUnitPrice` DOUBLE NULL,
    `RateUnits` DOUBLE NULL,
    `RateUnitPriceIdle` DOUBLE NULL,
    `RateUnitsIdle` DOUBLE NULL,
    `RequestAmount` DOUBLE NULL,
    `Paid` TINYINT(1) NULL,
    `Base64ImgCheckIn` TEXT NULL,
    `Base64ImgCheckOut` TEXT NULL,
    `Base64ImgCrop` TEXT NULL,
    `ParkingRecordID` TEXT NULL,
    `PayType` INT NULL,
    `PayTypeStr` TEXT NULL,
    PRIMARY KEY (`ChargingRecordID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_carinfo` (
    `Id` VARCHAR(64) NOT NULL,
    `PlateNo` TEXT NULL,
    `Name` TEXT NULL,
    `CardNum` TEXT NULL,
    `Address` TEXT NULL,
    `Phone` TEXT NULL,
    `Brand` TEXT NULL,
    `Color` INT NULL,
    `PlateType` INT NULL,
    `PlaceNum` TEXT NULL,
    `CarType` INT NULL,
    `BusinessType` INT NULL,
    `Compatibility` INT NULL,
    `RecyclingState` INT NULL,
    `ISShow` INT NULL,
    `BeginTime` DATETIME NULL,
    `EndTime` DATETIME NULL,
    `Remark` TEXT NULL,
    `BlackWhite` INT NULL,
    `VipNo` TEXT NULL,
    `VipMoney` DOUBLE NULL,
    `CreateId` TEXT NULL,
    `CreateTime` DATETIME NULL,
    `Channel` TEXT NULL,
    `ChannelType` INT NULL,
    `HourPeriod` TEXT NULL,
    `OrgId` TEXT NULL,
    `UpdateId` TEXT NULL,
    `UpdateTime` DATETIME NULL,
    `BLastTime` DATETIME NULL,
    `ELastTime` DATETIME NULL,
    `Area` TEXT NULL,
    `AverageType` INT NULL,
    `Upload` INT NULL,
    `UHFCode` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

-- PBusiness small pages (rent types, business types, coupons, discounts, invoices), Highways, self-query display devices
CREATE TABLE IF NOT EXISTS `r_DownloadRecord` (
    `Id` VARCHAR(64) NOT NULL,
    `RecordType` INT NULL,
    `PlatformId` TEXT NULL,
    `PlateId` TEXT NULL,
    `ProductId` TEXT NULL,
    `ProductInfo` TEXT NULL,
    `PlatformState` INT NULL,
    `State` INT NULL,
    `DealInfo` TEXT NULL,
    `TimeFrom` DATETIME NULL,
    `TimeTo` DATETIME NULL,
    `CreateTime` DATETIME NULL,
    `UpateTime` DATETIME NULL,
    `Remark` TEXT NULL,
    `CarType` INT NULL,
    `BeginTime` DATETIME AS (`TimeFrom`) VIRTUAL,
    `EndTime` DATETIME AS (`TimeTo`) VIRTUAL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_electronicinvoice` (
    `Id` VARCHAR(64) NOT NULL,
    `PlatformId` INT NULL,
    `TaxNumber` TEXT NULL,
    `OrderNum` TEXT NULL,
    `RecordId` TEXT NULL,
    `OrderId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `OpenTime` DATETIME NULL,
    `CreateTime` DATETIME NULL,
    `Amount` DOUBLE NULL,
    `State` INT NULL,
    `InvalidTime` DATETIME NULL,
    `InvalidName` TEXT NULL,
    `Remark` TEXT NULL,
    `RecordType` INT NULL,
    `Message` TEXT NULL,
    `InvoiceType` INT NULL,
    `MachineNo` TEXT NULL,
    `VerificationCode` TEXT NULL,
    `IsUpload` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_invoiceNo` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `MachineNo` TEXT NULL,
    `InvoiceYear` TEXT NULL,
    `InvoiceMonth` TEXT NULL,
    `IvWord` TEXT NULL,
    `IvSNo` INT NULL,
    `IvENo` INT NULL,
    `CreateTime` DATETIME NULL,
    `PresentNo` TEXT NULL,
    `Statue` INT NULL,
    `MachineNoStr` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_deviceinfo` (
    `IId` INT NOT NULL AUTO_INCREMENT,
    `Name` TEXT NULL,
    `DeviceType` INT NULL,
    `EquipmentType` INT NULL,
    `IP` TEXT NULL,
    `Port` INT NULL,
    `UserName` TEXT NULL,
    `PassWord` TEXT NULL,
    `SerialNumber` TEXT NULL,
    `InOutType` INT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `Code` TEXT NULL,
    `Mac` TEXT NULL,
    `LedNum` TEXT NULL,
    `ParameterInfo` TEXT NULL,
    `LANStreamURL` TEXT NULL,
    `WANStreamURL` TEXT NULL,
    PRIMARY KEY (`IId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_averagerentaltype` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `TypeName` TEXT NULL,
    `UnitPrice` DOUBLE NULL,
    `State` INT NULL,
    `UpdateId` TEXT NULL,
    `UpdateTime` DATETIME NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_couponconfig` (
    `CouponConfigID` INT NOT NULL AUTO_INCREMENT,
    `CouponConfigName` TEXT NULL,
    `PayType` INT NULL,
    `DiscountType` INT NULL,
    `StoreName` TEXT NULL,
    `SelfSubmitTimesLimit` INT NULL,
    `RelatedTotalSubmitTimesLimit` INT NULL,
    `RelatedCouponConfigIDs` TEXT NULL,
    `Activated` INT NULL,
    PRIMARY KEY (`CouponConfigID`)
) DEFAULT CHARSET=utf8mb4;

-- LocalInterface parking core: records, charges, duties, areas, devices, fixed cars, charge plans.
CREATE TABLE IF NOT EXISTS `r_chargecustomrecord` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `Rid` TEXT NULL,
    `LogId` BIGINT NULL,
    `RecordId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `Actual` DOUBLE NULL,
    `PayAmount` DOUBLE NULL,
    `FreeCost` DOUBLE NULL,
    `PreferentialCost` DOUBLE NULL,
    `ElectronicCost` DOUBLE NULL,
    `OtherCost` DOUBLE NULL,
    `OType` INT NULL,
    `PayType` INT NULL,
    `DiscountFree` INT NULL,
    `PayTime` DATETIME NULL,
    `LastTime` DATETIME NULL,
    `ChargeState` INT NULL,
    `CreateTime` DATETIME NULL,
    `CreateName` TEXT NULL,
    `ChargeRemark` TEXT NULL,
    `ORemark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_chargeduty` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `DutyName` TEXT NULL,
    `Btime` DATETIME NULL,
    `Etime` DATETIME NULL,
    `Payment` DOUBLE NULL,
    `Actual` DOUBLE NULL,
    `CNum` INT NULL,
    `FreeMoney` DOUBLE NULL,
    `FreeNum` INT NULL,
    `PreferentialMoney` DOUBLE NULL,
    `PreferentialNum` INT NULL,
    `Describe` TEXT NULL,
    `Remark` TEXT NULL,
    `CreateTime` DATETIME NULL,
    `DutyTime` DATETIME NULL,
    `AuditName` TEXT NULL,
    `AuditTime` DATETIME NULL,
    `AuditRemark` TEXT NULL,
    `DState` INT NULL,
    `FinanceName` TEXT NULL,
    `FinanceTime` DATETIME NULL,
    `FinanceRemark` TEXT NULL,
    `LogType` INT NULL,
    `Upload` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_hourtraffic` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `Date` DATETIME NULL,
    `Hour` TEXT NULL,
    `Traffic` INT NULL,
    `Temporary` INT NULL,
    `Fixed` INT NULL,
    `CreateTime` DATETIME NULL,
    `DataType` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_invoiceallocationrecord` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `InvoiceAllocationID` TEXT NULL,
    `SN` TEXT NULL,
    `PosID` INT NULL,
    `YM` TEXT NULL,
    `InvoiceHD` TEXT NULL,
    `SNo` TEXT NULL,
    `ENo` TEXT NULL,
    `Qty` INT NULL,
    `Flag` TEXT NULL,
    `FMT` TEXT NULL,
    `NOW` TEXT NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_heartbeat` (
    `Id` VARCHAR(64) NOT NULL,
    `Location` INT NULL,
    `Type` INT NULL,
    `Name` TEXT NULL,
    `UploadTime` DATETIME NULL,
    `IP` TEXT NULL,
    `State` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_ledcontent` (
    `Lid` INT NOT NULL AUTO_INCREMENT,
    `Type` INT NULL,
    `OneType` INT NULL,
    `OneContent` TEXT NULL,
    `TwoType` INT NULL,
    `TwoContent` TEXT NULL,
    `ThreeType` INT NULL,
    `ThreeContent` TEXT NULL,
    `FourType` INT NULL,
    `FourContent` TEXT NULL,
    `Trajectory` INT NULL,
    `FontColor` INT NULL,
    `Status` INT NULL,
    PRIMARY KEY (`Lid`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_outpayrecord` (
    `Id` VARCHAR(64) NOT NULL,
    `RecordId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `Channel` INT NULL,
    `Payment` DOUBLE NULL,
    `Accounts` DOUBLE NULL,
    `CreateTime` DATETIME NULL,
    `OperateType` INT NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_recordsummary` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `Date` DATETIME NULL,
    `BeginTime` DATETIME NULL,
    `EndTime` DATETIME NULL,
    `OperateType` INT NULL,
    `DataType` INT NULL,
    `DataTypeName` TEXT NULL,
    `Amount` DOUBLE NULL,
    `Count` INT NULL,
    `OperateName` TEXT NULL,
    `CreateTime` DATETIME NULL,
    `Upload` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_waterlevelrecord` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `DeviceId` TEXT NULL,
    `DeviceName` TEXT NULL,
    `CashType` INT NULL,
    `Num` INT NULL,
    `CreateTime` DATETIME NULL,
    `UpdateTime` DATETIME NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_uploadrecord` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `RecordId` TEXT NULL,
    `RecordType` INT NULL,
    `State` INT NULL,
    `CreateTime` DATETIME NULL,
    `UpdateTime` DATETIME NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

-- the backup of the charge records (entity ChargeRecordbackup) has the columns of r_chargerecord
CREATE TABLE IF NOT EXISTS `r_chargerecordbackup` LIKE `r_chargerecord`;

CREATE TABLE IF NOT EXISTS `r_inoutrecordbackup` (
    `PId` INT NOT NULL AUTO_INCREMENT,
    `Id` TEXT NULL,
    `IId` TEXT NULL,
    `InTime` DATETIME NULL,
    `InPlate` TEXT NULL,
    `InNum` INT NULL,
    `InPorrectionPlate` TEXT NULL,
    `ConfirmState` INT NULL,
    `CorrectionID` TEXT NULL,
    `CorrectionTime` DATETIME NULL,
    `InLogoNo` TEXT NULL,
    `InPlateImg` TEXT NULL,
    `InCarImg` TEXT NULL,
    `CarType` INT NULL,
    `Area` TEXT NULL,
    `InOpen` INT NULL,
    `IsCharge` INT NULL,
    `ChargingTime` DATETIME NULL,
    `OrgId` TEXT NULL,
    `IsNew` INT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `ORemark` TEXT NULL,
    `LogType` INT NULL,
    `ISUpload` INT NULL,
    `CreateTime` DATETIME NULL,
    `CreateId` TEXT NULL,
    `TrafficUpload` INT NULL,
    `ParkingSpace` TEXT NULL,
    `ParkingOutSpace` TEXT NULL,
    `FreeLogo` INT NULL,
    `SharedLogo` INT NULL,
    `OId` TEXT NULL,
    `OutTime` DATETIME NULL,
    `OutPlate` TEXT NULL,
    `OutNum` INT NULL,
    `OutPorrectionPlate` TEXT NULL,
    `OutLogoNo` TEXT NULL,
    `OutPlateImg` TEXT NULL,
    `OutCarImg` TEXT NULL,
    `InOutSimilar` DOUBLE NULL,
    `MembersId` TEXT NULL,
    `OutOpen` INT NULL,
    `BusinessType` INT NULL,
    `OperateId` TEXT NULL,
    `OperateTime` DATETIME NULL,
    `Payment` DOUBLE NULL,
    `Actual` DOUBLE NULL,
    `CashCost` DOUBLE NULL,
    `FreeCost` DOUBLE NULL,
    `MobileCost` DOUBLE NULL,
    `ElectronicCost` DOUBLE NULL,
    `TemporaryCost` DOUBLE NULL,
    `OtherCost` DOUBLE NULL,
    `ElectronicHours` INT NULL,
    `CardlessId` TEXT NULL,
    `PayTimes` DATETIME NULL,
    PRIMARY KEY (`PId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_fixcarlog` (
    `Id` VARCHAR(64) NOT NULL,
    `RecordType` INT NULL,
    `PlateNo` TEXT NULL,
    `RecordId` TEXT NULL,
    `Content` TEXT NULL,
    `UpdateId` TEXT NULL,
    `UpdateTime` DATETIME NULL,
    `OType` INT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

-- PConfig area and the caption service
CREATE TABLE IF NOT EXISTS `p_appcloudserverconfig` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `AppType` INT NULL,
    `CloudUsername` TEXT NULL,
    `CloudPassword` TEXT NULL,
    `SiteID` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_devicetype` (
    `DId` INT NOT NULL AUTO_INCREMENT,
    `Name` TEXT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `Code` TEXT NULL,
    `ParentId` INT NULL,
    PRIMARY KEY (`DId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_equipmenttype` (
    `EId` INT NOT NULL AUTO_INCREMENT,
    `Name` TEXT NULL,
    `State` INT NULL,
    `Remark` TEXT NULL,
    `Company` TEXT NULL,
    `DeviceType` INT NULL,
    PRIMARY KEY (`EId`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `p_notifyconfig` (
    `NotifyConfigID` INT NOT NULL AUTO_INCREMENT,
    `NotifyConfigName` TEXT NULL,
    `NotifyType` INT NULL,
    `Sender` TEXT NULL,
    `Password` TEXT NULL,
    `Receiver` TEXT NULL,
    `Activated` INT NULL,
    PRIMARY KEY (`NotifyConfigID`)
) DEFAULT CHARSET=utf8mb4;

-- Device types the device pages offer.
INSERT IGNORE INTO `p_devicetype` (`DId`, `Name`, `State`, `Remark`, `Code`, `ParentId`) VALUES
(2, '車牌辨識相機', 1, '', 'LPR', 0), (5, '柵欄機', 1, '', 'Barrier', 0), (7, '自動繳費機', 1, '', 'APS', 0),
(9, 'RTSP 攝影機', 1, '', 'CCTV', 0), (14, 'SR810', 1, '', 'SR810', 0), (15, '車位鎖', 1, '', 'Flap', 0),
(16, 'SR710', 1, '', 'SR710', 0), (23, '字幕機', 1, '', 'Caption', 0);

-- LocalInterface payments and invoices: mobile pay orders, platform members; Taipei Pay (HighwaysUrl/Id/Key) at
-- its stand-in 127.0.0.1:18013 with a numeric park id (the controller reads HighwaysId as an int)
CREATE TABLE IF NOT EXISTS `m_mobilepayorder` (
    `Id` BIGINT NOT NULL AUTO_INCREMENT,
    `ParkId` BIGINT NULL,
    `McrchantsId` TEXT NULL,
    `AppId` TEXT NULL,
    `SubAppID` TEXT NULL,
    `SubMcrchantsId` TEXT NULL,
    `BusinessType` INT NULL,
    `RecordId` TEXT NULL,
    `MerchantsNum` TEXT NULL,
    `GoodsDescribe` TEXT NULL,
    `OpenID` TEXT NULL,
    `PayMoney` DECIMAL(18,2) NULL,
    `PayOrderNum` TEXT NULL,
    `PlatformNum` TEXT NULL,
    `PayChannel` INT NULL,
    `PayType` INT NULL,
    `PayStatue` INT NULL,
    `OrderStatue` INT NULL,
    `PayValidTime` DATETIME NULL,
    `PushBTime` DATETIME NULL,
    `PushETime` DATETIME NULL,
    `PushStatue` INT NULL,
    `PushOneUrl` TEXT NULL,
    `PushTwoUrl` TEXT NULL,
    `CreateTime` DATETIME NULL,
    `PayTime` DATETIME NULL,
    `CallBackTime` DATETIME NULL,
    `Remark` TEXT NULL,
    `PayAddress` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `y_platformmember` (
    `Id` VARCHAR(64) NOT NULL,
    `PlatformId` INT NULL,
    `MemberId` TEXT NULL,
    `PlateNo` TEXT NULL,
    `PhoneNo` TEXT NULL,
    `MailBox` TEXT NULL,
    `State` INT NULL,
    `UpdateTime` DATETIME NULL,
    `CreateTime` DATETIME NULL,
    `Remark` TEXT NULL,
    PRIMARY KEY (`Id`)
) DEFAULT CHARSET=utf8mb4;

UPDATE `p_allocation` SET
    XmlStr = REPLACE(REPLACE(XmlStr, '<HighwaysUrl>http://127.0.0.1:18004<', '<HighwaysUrl>http://127.0.0.1:18013<'), '<HighwaysId>HW01<', '<HighwaysId>1001<'),
    JsonStr = REPLACE(REPLACE(JsonStr, '"HighwaysUrl":"http://127.0.0.1:18004"', '"HighwaysUrl":"http://127.0.0.1:18013"'), '"HighwaysId":"HW01"', '"HighwaysId":"1001"');

-- The ElvaRa (hms) and Pklot app clouds' addresses (their stand-ins)
UPDATE `p_allocation` SET
    `XmlStr` = REPLACE(`XmlStr`, '  <MultiAppMode>', '  <HMSCloudAPIHost>http://127.0.0.1:18017</HMSCloudAPIHost>\n  <PklotAppCloudAPIHost>http://127.0.0.1:18018</PklotAppCloudAPIHost>\n  <MultiAppMode>'),
    `JsonStr` = REPLACE(`JsonStr`, '"MultiAppMode":', '"HMSCloudAPIHost":"http://127.0.0.1:18017","PklotAppCloudAPIHost":"http://127.0.0.1:18018","MultiAppMode":')
WHERE `Id` = 1 AND `XmlStr` NOT LIKE '%HMSCloudAPIHost%';

-- Cloud interface (coupon discounts pushed by the cloud)
CREATE TABLE IF NOT EXISTS `r_coupondiscountrecord` (
    `CouponID` INT NOT NULL AUTO_INCREMENT,
    `Identifier` TEXT NULL,
    `ParkingRecordID` TEXT NULL,
    `PrintUUID` TEXT NULL,
    `DiscountType` INT NULL,
    `StoreName` TEXT NULL,
    `PayType` INT NULL,
    `DiscountedAt` DATETIME NULL,
    `DiscountedBy` TEXT NULL,
    `DiscountCount` INT NULL,
    `DiscountValue` DOUBLE NULL,
    `EquivalentDiscountFee` DOUBLE NULL,
    `BusinessType` INT NULL,
    PRIMARY KEY (`CouponID`)
) DEFAULT CHARSET=utf8mb4;

-- The settings row: AllocationInfo as XML (written to Renvavex.WebUI/Configs/SystemConfig.xml at the start, as UtilCommon.WriteConfig does) and as JSON.
-- The outside hosts point at the stand-ins in stubs/Hosts on 127.0.0.1.

-- Kiosk (APS) printer status, parking-space camera records
CREATE TABLE IF NOT EXISTS `r_apsstatusrecord` (
    `PosID` INT NOT NULL,
    `PrinterEnable1` INT NULL,
    `PrinterEnable2` INT NULL,
    `PrinterRemain1` INT NULL,
    `PrinterRemain2` INT NULL,
    `CurrentPrinterID` INT NULL,
    `CurrentInvoiceType` INT NULL,
    `ExpectedInvoiceType` INT NULL,
    PRIMARY KEY (`PosID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `r_pgsrecord` (
    `GlobalSlotID` INT NOT NULL AUTO_INCREMENT,
    `DeviceID` INT NULL,
    `SerialNo` TEXT NULL,
    `AreaID` INT NULL,
    `LocalSlotID` TEXT NULL,
    `AreaCode` TEXT NULL,
    `Identifier` TEXT NULL,
    `LEDStatus` TEXT NULL,
    PRIMARY KEY (`GlobalSlotID`)
) DEFAULT CHARSET=utf8mb4;
