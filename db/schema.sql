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

-- The operator account for the login: admin / admin (Password = md5(pwd).DESEncrypt(SecretKey).MD5Encrypt()).
INSERT INTO `sys_user` (`Id`, `Account`, `RealName`, `DepartmentId`, `CurrentDiscountPoints`, `CurrentDiscountDurations`, `DiscountPreTopUpMode`)
VALUES ('9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c', 'admin', '管理員', '', 0, 0, 0);
INSERT INTO `sys_userlogon` (`Id`, `UserId`, `Password`, `SecretKey`)
VALUES ('1c2b3a4f5e6d7c8b9a0f1e2d3c4b5a69', '9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c', 'df8d0c23d64dc1f6de8707a67b0d32ea', '4a7d1ed414474e40');
