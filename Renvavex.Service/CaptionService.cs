/*
 * Builds caption text for lanes in SR810 mode, encodes it as hex command frames and posts each
 * frame over HTTP to an SR810 device. StartCaptionService runs a background loop that first calls
 * InitCaptionService and then, every 10 seconds, picks a standby caption set for each lane from
 * its entry or exit type and its area's remaining slots and hands it to UpdateCaptionWithThread.
 * Each caption set comes from a Ledcontent record whose four type and content pairs are rendered
 * by GetCaptionContent. UpdateCaption turns the set into CaptionToCommandV1 frames and sends them
 * through SendCaptionToSR810, 2 seconds apart. Static per-lane flags let one-off captions
 * interrupt the periodic standby ones.
 */
using Renvavex.CMS;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using GenericModel = Renvavex.Generic.Model;
using CaptionStatus = Renvavex.Generic.Enum.Channel.CaptionStatus;

namespace Renvavex.Service
{
    public class CaptionService
    {
        /// <summary>
        /// The Logic objects belong to each CaptionService instance, while the three dictionaries
        /// below are static and shared by every instance and thread.
        /// </summary>
        private ChannelLogic _channelLogic = new ChannelLogic();
        private ParkingAreaLogic _areaLogic = new ParkingAreaLogic();
        private LedcontentLogic _ledcontentLogic = new LedcontentLogic();
        private DeviceInfoLogic _deviceInfoLogic = new DeviceInfoLogic();
        /// <summary>
        /// Assigned by StartCaptionService to the polling thread; StopCaptionService relies on it
        /// being set, so it must only follow StartCaptionService.
        /// </summary>
        public Thread T;
        /// <summary>
        /// Per-lane gate keyed by lane ID: true lets standby captions be sent, false holds them
        /// back while a one-off caption is going out. InitCaptionService seeds it to true,
        /// UpdateCaptionWithThread clears and restores it, and UpdateCaption rechecks it before
        /// each standby frame.
        /// </summary>
        static Dictionary<int, bool> allowUpdateStandbyCaption = new Dictionary<int, bool>();
        /// <summary>
        /// Per-lane record of whether UpdateCaption last finished a standby (true) or one-off
        /// (false) caption; InitCaptionService resets it to false.
        /// </summary>
        static Dictionary<int, bool> isCurrentStandbyCaption = new Dictionary<int, bool>();
        static Dictionary<int, object> captionLocks = new Dictionary<int, object>();

        public void LockStandbyCaption()
        {

        }
        #region GetData
        public bool CheckAreaEmptySlot(int laneID)
        {
            return true;
        }

        /// <summary>
        /// True only for LCS_Welcome, TCS_FiscalEntryThank and TCS_FiscalExitThank; any other
        /// status, LCS_Standby included, gives false.
        /// </summary>
        public bool IsFixedCaptions(CaptionStatus captionStatus)
        {
            switch (captionStatus)
            {
                case CaptionStatus.LCS_Welcome:
                case CaptionStatus.TCS_FiscalEntryThank:
                case CaptionStatus.TCS_FiscalExitThank:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns an empty list when no Ledcontent exists for the status, after logging a warning,
        /// and otherwise exactly four strings rendered from slots One to Four in that order; the
        /// polling loop tests Count == 0 to skip a lane. Each slot type is read through .Value, so
        /// a slot with no type throws InvalidOperationException to the caller.
        /// </summary>
        public List<string> GetUserDefinedCaptionByCaptionStatus(CaptionStatus captionStatus, string plateNumber)
        {
            string funcName = "GetUserDefinedCaptionByCaptionStatus";
            List<string> captions = new List<string>();

            Ledcontent info = _ledcontentLogic.Get(captionStatus);

            if (info == null)
            {
                CMSLogger.CreateCMSDebugLog(string.Format("{0} => 沒有找到對應的 CaptionStatus = {1} / {2}", funcName, captionStatus, captionStatus.ToString()), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
            }
            else
            {
                // Entry and exit times are passed empty, so an EntryTime slot renders as an empty
                // string here; the plate number fills PlateNumberField slots.
                captions.Add(GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.OneType.Value, info.OneContent, plateNumber, "", ""));
                captions.Add(GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.TwoType.Value, info.TwoContent, plateNumber, "", ""));
                captions.Add(GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.ThreeType.Value, info.ThreeContent, plateNumber, "", ""));
                captions.Add(GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.FourType.Value, info.FourContent, plateNumber, "", ""));
            }

            return captions;
        }

        /// <summary>
        /// Chooses the Ledcontent record from openFlag and businessType and renders its four slots
        /// through GetCaptionContent: open with Member uses LCS_OpenDoor_Membership, open with
        /// Normal uses LCS_OpenDoor, and closed logs a warning and handles only Member, again with
        /// LCS_OpenDoor_Membership. Every other combination returns an empty list.
        /// </summary>
        public List<string> SelectUserDefinedCaptionBySituation(string plateNumber, bool openFlag, BusinessType businessType)
        {
            //這邊負責回傳字幕內容而已，不處理時間差的部分

            List<string> captions = new List<string>();

            if (openFlag)
            {
                if (businessType == BusinessType.Member)
                {
                    var info = _ledcontentLogic.Get(CaptionStatus.LCS_OpenDoor_Membership);

                    var oneC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.OneType.Value, info.OneContent, plateNumber, "", "");
                    captions.Add(oneC);

                    var twoC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.TwoType.Value, info.TwoContent, plateNumber, "", "");
                    captions.Add(twoC);

                    var threeC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.ThreeType.Value, info.ThreeContent, plateNumber, "", "");
                    captions.Add(threeC);

                    var fourC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.FourType.Value, info.FourContent, plateNumber, "", "");
                    captions.Add(fourC);
                }
                else if (businessType == BusinessType.Normal)
                {
                    var info = _ledcontentLogic.Get(CaptionStatus.LCS_OpenDoor);

                    var oneC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.OneType.Value, info.OneContent, plateNumber, "", "");
                    captions.Add(oneC);

                    var twoC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.TwoType.Value, info.TwoContent, plateNumber, "", "");
                    captions.Add(twoC);

                    var threeC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.ThreeType.Value, info.ThreeContent, plateNumber, "", "");
                    captions.Add(threeC);

                    var fourC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.FourType.Value, info.FourContent, plateNumber, "", "");
                    captions.Add(fourC);
                }
            }
            else
            {

                CMSLogger.CreateCMSDebugLog("門沒開", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);

                if (businessType == BusinessType.Member)
                {
                    var info = _ledcontentLogic.Get(CaptionStatus.LCS_OpenDoor_Membership);

                    var oneC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.OneType.Value, info.OneContent, plateNumber, "", "");
                    captions.Add(oneC);

                    var twoC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.TwoType.Value, info.TwoContent, plateNumber, "", "");
                    captions.Add(twoC);

                    var threeC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.ThreeType.Value, info.ThreeContent, plateNumber, "", "");
                    captions.Add(threeC);

                    var fourC = GetCaptionContent((Renvavex.Generic.Enum.Channel.CaptionType)info.FourType.Value, info.FourContent, plateNumber, "", "");
                    captions.Add(fourC);
                }
            }
            return captions;
        }

        #endregion

        #region UI

        /// <summary>
        /// Runs UpdateCaption on a new thread so the caller is not held for the 2 s pauses between
        /// frames. A one-off caption clears the lane's allow flag for the whole send, which makes
        /// UpdateCaption skip the rest of any standby sequence running for that lane on another
        /// thread, and restores it afterwards; a standby caption is sent only while the flag is
        /// true.
        /// </summary>
        public void UpdateCaptionWithThread(int laneID, List<string> captions, bool isStandbyCaption)
        {
            string funcName = "UpdateCaptionWithThread";
            Thread thread = new Thread(() =>
            {
                try
                {
                    if (!isStandbyCaption)
                    {
                        allowUpdateStandbyCaption[laneID] = false;
                    }
                    // The non-short-circuit & reads the flag whatever isStandbyCaption is; for a
                    // standby call on a lane InitCaptionService never seeded, the lookup throws
                    // KeyNotFoundException into the catch, which then seeds the lane to true.
                    if (allowUpdateStandbyCaption[laneID] & isStandbyCaption)
                    {
                        CMSLogger.CreateCMSDebugLog(string.Format("{0} [定期] 更新 字幕機 / 入口車道 [{1}] / 內容 [{2}]", funcName, laneID, captions[0]), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                        UpdateCaption(laneID, captions, isStandbyCaption);
                    }
                    else if (!isStandbyCaption)
                    {
                        CMSLogger.CreateCMSDebugLog(string.Format("{0} [單次] 更新 字幕機 / 入口車道 [{1}] / 內容 [{2}]", funcName, laneID, captions[0]), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                        UpdateCaption(laneID, captions, isStandbyCaption);
                    }
                    if (!isStandbyCaption)
                    {
                        allowUpdateStandbyCaption[laneID] = true;
                    }
                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog(funcName + " error = " + ex.ToString(), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                    // Restoring the flag on any failure keeps a failed one-off send from holding
                    // back that lane's standby captions on later passes.
                    allowUpdateStandbyCaption[laneID] = true;
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Looks up the lane's caption device, takes its device ID from the serial number, turns
        /// the captions into command frames and, for a lane in SR810 mode, posts each frame to the
        /// lane's SR810 device with a 2 s pause after each. The standby record is written at the
        /// end whatever the mode.
        /// </summary>
        public void UpdateCaption(int laneID, List<string> captions, bool isStandbyCaption)
        {
            // Every channel's config is reloaded on each call and this lane's entry is picked from
            // the resulting map.
            var laneConfig = ChannelLogic.LaneConfigListToMap(_channelLogic.GetListAll())[laneID];

            var systemDevceID = laneConfig.CaptionDeviceID;
            var systemDeviceInfo = _deviceInfoLogic.Get(systemDevceID);
            CMSLogger.CreateCMSDebugLog($"systemDeviceInfo {systemDevceID}", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
            // The device ID is the text between the first and second '-' of the serial, e.g.
            // "SR-12-A" gives "12"; a serial without '-' throws ArgumentOutOfRangeException. The
            // ID goes into each frame as hex text.
            var deviceID = systemDeviceInfo.SerialNumber.Split('-').ToList()[1];
            CMSLogger.CreateCMSDebugLog("字幕機編號 " + deviceID, CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
            List<string> commands = new List<string>();
            // The caption count sets the frame order, all with screen 1, time 1 and next screen 1:
            // one caption is sent four times, two alternate as 0,1,0,1, and three or four are sent
            // once each in order. Any other count, 0 or more than 4, builds no frames, so nothing
            // is sent but the standby record below is still written.
            switch (captions.Count)
            {
                case 1: //                  =>  5進/ 5進 / 5進 / 5進 
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    break;
                case 2: //case 2:     =>  5進1停/ 5限10停 / 5進1停 / 5限10停 
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[1], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[1], 1, 1, 1));
                    break;
                case 3: //                  =>  5進1停/ 5限10停 / 包月車    / 
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[1], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[2], 1, 1, 1));
                    break;
                case 4: //                  =>  5進1停/ 5限10停 / 實際停放時間 / 12時50分 
                    commands.Add(CaptionToCommandV1(deviceID, captions[0], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[1], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[2], 1, 1, 1));
                    commands.Add(CaptionToCommandV1(deviceID, captions[3], 1, 1, 1));
                    break;
            }

            if (laneConfig.CaptionMode == Renvavex.Generic.Enum.Channel.CaptionMode.SR810)
            {
                foreach (var command in commands)
                {
                    // A standby sequence rechecks the allow flag before every frame, so a one-off
                    // caption started partway through stops the remaining standby frames; one-off
                    // frames are sent regardless of the flag.
                    if (isStandbyCaption)
                    {
                        if (allowUpdateStandbyCaption[laneID])
                        {
                            SendCaptionToSR810(laneConfig.SR810ID, command);

                            // Four frames spend at least 8 s in these pauses, plus up to 5 s per
                            // HTTP request.
                            Thread.Sleep(2000);
                        }

                    }
                    else
                    {
                        SendCaptionToSR810(laneConfig.SR810ID, command);
                        Thread.Sleep(2000);
                    }

                }

            }
            // Written after sending even when standby frames were skipped because the flag was
            // cleared.
            if (isStandbyCaption)
            {
                isCurrentStandbyCaption[laneID] = true;
            }
            else
            {
                isCurrentStandbyCaption[laneID] = false;
            }
        }

        public bool SendCaptionToSR810(int sr810ID, string command)
        {
            string funcName = "SendCaptionToSR810";

            using (HttpClient client = new HttpClient())
            {
                // The request blocks through .Result; a timeout arrives wrapped in
                // AggregateException, so it reaches the general catch and returns false.
                client.Timeout = TimeSpan.FromSeconds(5);

                Generic.Model.SR810RS485Request rs485request = new Generic.Model.SR810RS485Request();
                // Spaces from HexStrToOX are removed, so "02 19 33" is sent as "021933".
                rs485request.SEND_HEX = command.Replace(" ", "");
                rs485request.TIMEOUT = "100";

                try
                {
                    var sr810Device = _deviceInfoLogic.Get(sr810ID);
                    HttpContent content = new StringContent(Renvavex.Utility.JsonXml.JsonModel.Serialize(rs485request), System.Text.Encoding.ASCII, "application/json");
                    var targetUrl = $"http://{sr810Device.IP}:{sr810Device.Port}/RS485-1";
                    var serverResponse = client.PostAsync(targetUrl, content).Result;  // 耗時很久
                    // Success is judged from the status code alone.
                    if (serverResponse.IsSuccessStatusCode)
                    {
                        var featureResponse = Renvavex.Utility.JsonXml.JsonModel.Deserialize<GenericModel.SR810RS485Response>(serverResponse.Content.ReadAsStringAsync().Result);
                        return true;
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog($"{funcName} failed with status code : {serverResponse.StatusCode}", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                        LogHelper.WriteLog($"{funcName} Request failed with status code: {serverResponse.StatusCode}");
                        return false;
                    }
                }
                catch (HttpRequestException ex)
                {
                    LogHelper.WriteLog("Request error: " + ex.Message);
                    CMSLogger.CreateCMSDebugLog(funcName + " => Request error: " + ex.Message, CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                    return true;
                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog($"{funcName}=> Exception : {ex.Message}", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                    return false;
                }
            }
        }

        /// <summary>
        /// 將中文字、大寫字母、數字或符號轉換為16進位（大寫）
        /// </summary>
        /// <param name="content">中文字、大寫字母、數字或符號</param>
        /// <param name="fenge"></param>
        /// <returns></returns>
        public static string ZhTToHex(string content, bool fenge)
        {
            // Big5-encodes the text and writes each byte as "01" plus its hex value without zero
            // padding, separated by commas when fenge is true, then lower-cases the whole; bytes
            // A4 40 give "01a40140", or "01a4,0140" with fenge. A byte below 0x10 gives a single
            // digit, e.g. 0x0A → "01a". CaptionToCommandV1 upper-cases the result again.
            byte[] bp = System.Text.Encoding.GetEncoding("Big5").GetBytes(content);
            string strResult = "";
            for (int i = 0; i < bp.Length; i++)
            {
                strResult += "01" + String.Format("{0:X}", bp[i]);

                if (fenge == true && i != bp.Length - 1)
                {
                    strResult += String.Format("{0}", ",");
                }

            }
            return strResult.ToLower();
        }

        /// <summary>
        /// 字符串轉0X字節型數據
        /// </summary>
        /// <param name="InString"></param>
        /// <returns></returns>
        public static string Str_To_0X(string InString)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core, so non-ASCII characters can give different bytes; 'A' gives "41" either way.
            return ByteToString(System.Text.Encoding.Default.GetBytes(InString));
        }

        /// <summary>
        /// 字節數組轉字符串，字符串格式為 XX XX XX XX
        /// </summary>
        /// <param name="InBytes"></param>
        /// <returns></returns>
        public static string ByteToString(byte[] InBytes)
        {
            string StringOut = "";
            foreach (byte InByte in InBytes)
            {
                // Each byte becomes two upper-case hex digits followed by a space, and Trim drops
                // the last space, e.g. {0x41, 0x0A} → "41 0A"; an empty array gives "".
                StringOut = StringOut + String.Format("{0:X2}" + " ", InByte);
            }
            return StringOut.Trim();
        }


        /// <summary>
        /// 2步處理
        /// 1.重組字串(轉換，數字0補位，字串數量不足8時補足到8)
        /// 2.轉換成指令格式(組成希西川1.0協議的字幕指令)
        /// 產生控制信號格式 STX + 字符長度 + 字幕番號 + 目前畫面字數 + 畫面保留時間 + 第 N 個字 + 下一畫面 + 保留 + 檢查碼 + ETX
        /// STX	 控制字數   字幕番號 目前畫面   畫面保 顯示字數  字        下一畫面 保留	檢查碼 ETX
        /// EX:02 19       33       06	       3F	 01	    01	 4B 00       02	     000000 07F 03
        /// </summary>
        /// <param name="displayContent">轉換前的字幕，中文 or 英文 </param>
        /// <param name="currentScreen">目前畫面字數</param>
        /// <param name="displayTime">畫面保留時間 1~30(單位為0.5秒) 預設 1</param>
        /// <param name="nextScreen">下一畫面</param>
        /// <returns></returns>
        public string CaptionToCommandV1(string deviceID, string displayContent, int currentScreen, int displayTime, int nextScreen)
        {
            string Command = string.Empty;

            // Each character becomes hex text: one in U+4E00–U+9FA5 becomes its Big5 bytes, each
            // prefixed with "01", e.g. bytes A4 40 → "01A40140", and any other becomes "00" plus
            // its bytes from Encoding.Default, e.g. 'A' → "0041".
            for (int i = 0; i < displayContent.Length; i++)
            {
                if (IsChinese(displayContent[i].ToString()))//中文
                {
                    Command += ZhTToHex(displayContent[i].ToString(), false).ToUpper().Replace(" ", "");
                }
                else//英文
                {
                    Command += "00" + Str_To_0X(displayContent[i].ToString()).Replace(" ", "");
                }
            }

            //數量不足8時補足到8
            int len = System.Text.Encoding.GetEncoding("Big5").GetByteCount(displayContent);
            // len counts Big5 bytes of the whole text, so a Chinese character counts 2 and a Latin
            // letter 1; text under 8 bytes gets one "0020" unit per missing byte, e.g. "AB" gets
            // six, and text of 8 bytes or more gets none.
            if (len < 8)
            {
                for (int i = 0; i < 8 - len; i++)
                {
                    Command += "0020";
                }
            }

            //EX:02 19 33 06 3F 01 01 4B 00 02 000000 07F 03
            string CommandString = $"3{deviceID}{currentScreen.ToString().PadLeft(2, '0')}08{displayTime.ToString().PadLeft(2, '0')}01{Command}{nextScreen.ToString().PadLeft(2, '0')}0000000000";
            // Check sums the body's byte pairs and returns at least three upper-case hex digits,
            // and Substring(1) drops the first, e.g. sum 0x27F → "27F" → "7F". A sum of 0x1000 or
            // more gives four digits, so three remain after the cut.
            string check = Check(HexStrToOX(CommandString)).ToString().Substring(1);
            CommandString = CommandString + check + "03";
            // The length byte counts everything after it: CommandString now holds body, checksum
            // and the "03" trailer, and half its hex-digit count is its byte count, e.g. 50 digits
            // → 25 bytes → "19". The finished frame is space-separated pairs, which
            // SendCaptionToSR810 strips again.
            Command = HexStrToOX("02" + Convert.ToString(CommandString.Length / 2, 16).ToUpper().PadLeft(2, '0') + CommandString);

            return Command;

        }



        /// <summary>
        ///  ABCDEF1234567890 格式化為 AB CD EF 12 34 56 78 90 的形式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string HexStrToOX(string content)
        {
            // Adds a space before every pair of upper-case hex digits that follows another such
            // pair, e.g. "ABCDEF" → "AB CD EF"; lower-case digits do not match the pattern, so
            // callers pass upper-case text.
            return Regex.Replace(content, @"(?<=[0-9A-F]{2})[0-9A-F]{2}", " $0");
        }

        private static bool IsChinese(string value)
        {
            // Matches exactly one character in U+4E00–U+9FA5; longer strings and characters
            // outside that range, full-width punctuation included, return false.
            Regex r = new Regex(@"^[\u4e00-\u9fa5]$");
            return r.IsMatch(value);
        }

        private static string Check(string str)
        {
            // Adds every space-separated part as a hex number and returns the total as upper-case
            // hex padded to at least three digits, e.g. "02 19 33" → 0x4E → "04E".
            int sum = 0;
            foreach (var strtoc in str.Split(' '))
            {
                sum += Convert.ToInt32(strtoc, 16);
            }
            return sum.ToString("X3");
        }
        #endregion


        #region Service
        public void GetCaption()
        {

        }

        public void ReloadCaption()
        {

        }

        /// <summary>
        /// For every SR810 lane returned by GetList, seeds the allow flag to true and the standby
        /// record to false, then sends the LCS_Standby caption synchronously through UpdateCaption,
        /// so the call takes at least 2 s per frame per lane. An error in one lane, such as a
        /// non-numeric Id or no stored LCS_Standby content making caption[0] throw, is logged and
        /// the next lane is tried.
        /// </summary>
        public void InitCaptionService()
        {
            string funcName = "InitCaptionService";
            foreach (Channel ch in _channelLogic.GetList())
            {
                if (ch.CaptionMode == Renvavex.Generic.Enum.Channel.CaptionMode.SR810)
                {
                    try
                    {
                        int laneID = int.Parse(ch.Id);

                        allowUpdateStandbyCaption[laneID] = true;
                        isCurrentStandbyCaption[laneID] = false;

                        if (allowUpdateStandbyCaption[laneID] & !isCurrentStandbyCaption[laneID])
                        {
                            var caption = GetUserDefinedCaptionByCaptionStatus(CaptionStatus.LCS_Standby, "");
                            CMSLogger.CreateCMSDebugLog("caption[0] = " + caption[0], CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                            UpdateCaption(laneID, caption, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        CMSLogger.CreateCMSDebugLog(funcName + " inner loop error = " + ex.ToString(), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                    }
                }
            }
        }

        public Dictionary<int, ParkingArea> GetCurrentParkingSlotsNumber()
        {
            // Areas are keyed by Id parsed as int; a later area with the same Id replaces the
            // earlier one, and a non-numeric Id throws FormatException.
            var areaInfos = _areaLogic.GetList();
            Dictionary<int, ParkingArea> slots = new Dictionary<int, ParkingArea>();
            foreach (ParkingArea ps in areaInfos)
            {
                slots[int.Parse(ps.Id)] = ps;
            }

            return slots;
        }

        /// <summary>
        /// Starts the polling loop on thread T and returns at once; the catch here covers only
        /// creating and starting the thread. The loop first runs InitCaptionService, then on every
        /// pass reads the areas' remaining slots and picks a standby caption for each SR810 lane.
        /// </summary>
        public void StartCaptionService()
        {
            string funcName = "StartCaptionService";

            try
            {

                T = new Thread(() =>
                {
                    // The channel list is read once when the thread starts, so later channel
                    // changes are not seen by the loop, while area counts are reread on each pass.
                    var channelSettings = _channelLogic.GetList();

                    InitCaptionService();

                    while (true)
                    {
                        var currentSlots = GetCurrentParkingSlotsNumber();
                        foreach (Channel ch in channelSettings)
                        {
                            if (ch.CaptionMode == Renvavex.Generic.Enum.Channel.CaptionMode.SR810)
                            {
                                int laneID = int.Parse(ch.Id);
                                int area = int.Parse(ch.Area);
                                var inOutType = (Renvavex.Generic.Enum.Channel.InOutType)ch.InOutType.Value;

                                // An entry lane whose area has no remaining slots gets
                                // LCS_Standby, other entry lanes get LCS_EntryStandby and exit
                                // lanes LCS_ExitStandby; lanes of any other type get nothing. Each
                                // lane's Area must match an area Id, or the lookup throws
                                // KeyNotFoundException.
                                if (currentSlots[area].TRemainingNum == 0 && inOutType == Renvavex.Generic.Enum.Channel.InOutType.Entry)
                                {
                                    var info = GetUserDefinedCaptionByCaptionStatus(CaptionStatus.LCS_Standby, "");
                                    if (info.Count == 0)
                                    {
                                        continue;
                                    }
                                    // Sending runs on its own thread, so this pass does not wait
                                    // for any lane's frames.
                                    UpdateCaptionWithThread(laneID, info, isStandbyCaption: true);
                                    CMSLogger.CreateCMSDebugLog($"{funcName} 更新 字幕機 / 入口車道 [{laneID}] / 內容 [{info[0]}]", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                                }
                                else if (inOutType == Renvavex.Generic.Enum.Channel.InOutType.Entry)
                                {
                                    var info = GetUserDefinedCaptionByCaptionStatus(CaptionStatus.LCS_EntryStandby, "");
                                    if (info.Count == 0)
                                    {
                                        continue;
                                    }
                                    // Indexing info[1] to info[3] relies on the four-entry list
                                    // returned once a record is found.
                                    CMSLogger.CreateCMSDebugLog($"{funcName} 更新 字幕機 / 入口車道 [{laneID}] / 內容 [{info[0]}] / [{info[1]}] / [{info[2]}] / [{info[3]}]", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                                    UpdateCaptionWithThread(laneID, info, isStandbyCaption: true);
                                }
                                else if (inOutType == Renvavex.Generic.Enum.Channel.InOutType.Exit)
                                {
                                    var info = GetUserDefinedCaptionByCaptionStatus(CaptionStatus.LCS_ExitStandby, "");
                                    if (info.Count == 0)
                                    {
                                        continue;
                                    }
                                    CMSLogger.CreateCMSDebugLog($"{funcName} 更新 字幕機 / 出口車道 [{laneID}] / 內容 [{info[0]}] / [{info[1]}] / [{info[2]}] / [{info[3]}]", CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
                                    UpdateCaptionWithThread(laneID, info, isStandbyCaption: true);
                                }
                            }
                        }
                        // The pause follows each pass, so passes start 10 s plus the pass's own
                        // duration apart.
                        Thread.Sleep(10000);
                    }
                });

                T.Start();
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog(funcName + " inner loop error = " + ex.ToString(), CMSLogLevel.LogWarning, CMSLogType.EventLog, Generic.Enum.SolutionType.APS, CMSGenericEventType.AppInfo);
            }

        }

        public void StopCaptionService()
        {
            T.Abort();
        }
        #endregion

        #region Private

        private static string GetMemberTime(string PlateNum, string InDateTime, string OutDateTime)
        {
            string displayContent = string.Empty;

            return displayContent;
        }


        /// <summary>
        /// Renders one slot: Words, LCSEN_GoodBye and Information1 return the stored text, Empty a
        /// fixed label, the date, time and weekday types read the local clock at call time, and
        /// PlateNumberField returns the plate. A type without a case returns an empty string.
        /// </summary>
        private static string GetCaptionContent(Renvavex.Generic.Enum.Channel.CaptionType captionType, string Information, string PlateNum, string InDateTime, string OutDateTime)
        {
            string displayContent = string.Empty;
#pragma warning disable S6562
            switch (captionType)
#pragma warning restore S6562
            {
                case Renvavex.Generic.Enum.Channel.CaptionType.Words: //1:
                    displayContent = Information;
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.Empty://2:
                    displayContent = "空位";
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.CurrentDate://3:
                    // Month and day are zero-padded, e.g. month 5, day 3 → "05月03日"; because the
                    // clock is read on every call, the polling loop refreshes these values on each
                    // pass.
                    displayContent = DateTime.Now.Month.ToString().PadLeft(2, '0') + "月" + DateTime.Now.Day.ToString().PadLeft(2, '0') + "日";
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.CurrentTime://4:
                    // 24-hour clock with padded hours and minutes, e.g. 9:05 → "09:05".
                    displayContent = DateTime.Now.Hour.ToString().PadLeft(2, '0') + ":" + DateTime.Now.Minute.ToString().PadLeft(2, '0');
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.CurrentDay://5:
                    // DayOfWeek.ToString() returns the English enum name, which GetWeekStr maps to
                    // the local weekday label.
                    displayContent = GetWeekStr(DateTime.Now.DayOfWeek.ToString());
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.PlateNumberField://6:
                    displayContent = PlateNum;
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.isEnoughCharged://7:
                    displayContent = GetMemberTime(PlateNum, InDateTime, OutDateTime);
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.EntryTime://8:
                    displayContent = InDateTime.Replace('/', '-');
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.LCSEN_GoodBye://9:
                    displayContent = Information;
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.TimeDuration://10:
                    // Both times are parsed with the current culture; hours are totals including
                    // whole days and minutes are unpadded, e.g. 1 day 2 h 5 min → "26時5分", and
                    // seconds are dropped.
                    TimeSpan stampdiff = Convert.ToDateTime(OutDateTime).Subtract(Convert.ToDateTime(InDateTime));
                    displayContent = ((stampdiff.Days * 24) + stampdiff.Hours).ToString() + "時" + stampdiff.Minutes.ToString() + "分";
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.MemberType://11:
                    displayContent = GetMemberType(PlateNum);
                    break;
                case Renvavex.Generic.Enum.Channel.CaptionType.Information1://12:
                    displayContent = Information;
                    break;
            }

            return displayContent;
        }

        private static string GetMemberType(string PlateNum)
        {
            var typeName = string.Empty;

            return typeName;
        }

        /// <summary>
        /// Expects the English DayOfWeek name; any other string, a localized name included, returns
        /// an empty string.
        /// </summary>
        private static string GetWeekStr(string Value)
        {
            var weekStr = string.Empty;
#pragma warning disable S6562
            switch (Value)
#pragma warning restore S6562
            {
                case "Monday":
                    weekStr = "星期一";
                    break;
                case "Tuesday":
                    weekStr = "星期二";
                    break;
                case "Wednesday":
                    weekStr = "星期三";
                    break;
                case "Thursday":
                    weekStr = "星期四";
                    break;
                case "Friday":
                    weekStr = "星期五";
                    break;
                case "Saturday":
                    weekStr = "星期六";
                    break;
                case "Sunday":
                    weekStr = "星期日";
                    break;
            }

            return weekStr;
        }
        #endregion
    }
}
