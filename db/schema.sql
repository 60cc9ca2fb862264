-- Renvavex database: the tables the jobs use and the rows the program needs to start.
-- Table and column names follow the entities' [SugarTable]/[SugarColumn] (004_RenvavexEntity).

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
    `Area` TEXT NULL,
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
    `OpenHours` TEXT NULL,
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

-- The settings row: AllocationInfo as XML (written to 002_WebUI2/Configs/SystemConfig.xml at the start, as UtilCommon.WriteConfig does) and as JSON.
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
  <ChargeStationID></ChargeStationID>
  <OcppUsername></OcppUsername>
  <OcppPassword></OcppPassword>
</AllocationInfo>',
'{"Id":"1","AffirmType":"0","Similarity":"80","StayOutTime":"15","CentralTime":"15","APSPaidZeroBufferTime":"15","MinTime":"0","MaxTime":"0","AccurateUnit":"1","ApiServer":"http://127.0.0.1:8080","FloorLockUrl":"http://127.0.0.1:18003","ManageAddress":"http://127.0.0.1:8080","NetworkAddress":"127.0.0.1","ServerIP":"127.0.0.1","OverdueDay":"0","DiscountRules":"0","DiscountPermissionManagement":"0","DiscountMixedLimitMode":"0","DiscountMixedMaxValue":"0","VouchersMoney":"0","VouchersUnifyNo":"12345678","NoPlateOpenType":"0","NoPlateSpaceRules":"0","OutPayRules":"0","SharedRules":"0","SharedOpenRules":"0","SharedConfirmTime":"5","DutyRules":"0","BookingRules":"0","OutFreeRules":"0","BlackRules":"0","OutFreeRulesPass":"0","CloudParkId":"1001","CloudInterface":"http://127.0.0.1:18001","CloudManage":"http://127.0.0.1:18001","HighWays":"0","MobileFixRules":"0","FixCarEdit":"0","InductivePay":"0","PlateCorrection":"0","TwoOpen":"0","FieldRules":"0","HolidayRules":"0","HolidayBegin":"","HolidayEnd":"","HolidayInRules":"0","FixCarOpenRules":"0","CloudQrCode":"","NumChargeRules":"0","CloudPayQrCode":"","FixCarQrCode":"","SharedParkingUrl":"","DatabackupRules":"0","DataKeepTime":"90","HighwaysUrl":"http://127.0.0.1:18004","HighwaysApp":"0","HighwaysKey":"highwaykey","HighwaysId":"HW01","InvoiceKey":"invoicekey","Sidentifier":"12345678","InvoiceUrl":"http://127.0.0.1:18005","CMJAccessToken":"cmjtoken","CMJAreaCode":"A01","CMJParkingCode":"P01","CMJUrl":"http://127.0.0.1:18006","GardatiaAPPEnable":"0","GardatiaCloudAPIUrl":"http://127.0.0.1:18007","GardatiaSiteID":"G01","GardatiaAPPOrder":"0","ElvaRaSiteID":"E01","ElvaRaAPPEnable":"0","ElvaRaLocalUsername":"","ElvaRaLocalPassword":"","ElvaRaAPPOrder":"0","ElvaRaAPPEnvMode":"0","ElvaRaCloudUsername":"","ElvaRaCloudPassword":"","PklotAppEnable":"0","PklotAppSiteID":"K01","PklotAppCloudUsername":"","PklotAppCloudPassword":"","PklotAppOrder":"0","PklotAppEnvMode":"0","MultiAppMode":"0","OcppServiceEnable":"0","OcppApiServerUrl":"http://127.0.0.1:18008","OcppApiKey":"","ChargeStationID":"","OcppUsername":"","OcppPassword":""}', 1, '');

-- PConfig area and the caption service (issue 4)
CREATE TABLE IF NOT EXISTS `p_appcloudserverconfig` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `AppType` INT NULL,
    `CloudUsername` TEXT NULL,
    `CloudPassword` TEXT NULL,
    `SiteID` TEXT NULL,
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

CREATE TABLE IF NOT EXISTS `y_paytype` (
    `Pid` INT NOT NULL AUTO_INCREMENT,
    `PayName` TEXT NULL,
    `Code` TEXT NULL,
    `PayState` INT NULL,
    `Describe` TEXT NULL,
    PRIMARY KEY (`Pid`)
) DEFAULT CHARSET=utf8mb4;

-- Device types and IC-card pay types the device and settings pages offer.
INSERT IGNORE INTO `p_devicetype` (`DId`, `Name`, `State`, `Remark`, `Code`, `ParentId`) VALUES
(2, '車牌辨識相機', 1, '', 'LPR', 0), (5, '柵欄機', 1, '', 'Barrier', 0), (7, '自動繳費機', 1, '', 'APS', 0),
(9, 'RTSP 攝影機', 1, '', 'CCTV', 0), (14, 'SR810', 1, '', 'SR810', 0), (15, '車位鎖', 1, '', 'Flap', 0),
(16, 'SR710', 1, '', 'SR710', 0), (23, '字幕機', 1, '', 'Caption', 0);
INSERT IGNORE INTO `y_paytype` (`Pid`, `PayName`, `Code`, `PayState`, `Describe`) VALUES
(13, '悠遊卡', 'EasyCard', 1, ''), (20, '一卡通', 'iCash', 1, '');
