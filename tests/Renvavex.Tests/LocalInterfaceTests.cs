/*
 * Writes two CMS debug logs marked with one Guid, then asks the running site's CMSLog route for a
 * ten-minute window around now and expects only the Info log back.
 */
using Renvavex.CMS;
using Renvavex.Generic.Enum.CMS;
using System;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// LocalInterface (Web API) jobs, through the started program
    /// </summary>
    public class LocalInterfaceTests
    {
        [Fact]
        public void CMSLogReturnsTheLogsOfTheRangeButNotDevelopmentOnes()
        {
            var mark = Guid.NewGuid().ToString("N");
            CMSLogger.CreateCMSDebugLog("kept " + mark, CMSLogLevel.Info);
            // This log has the same window and mark as the kept one, so only its Development level
            // can keep it out of the answer.
            CMSLogger.CreateCMSDebugLog("hidden " + mark, CMSLogLevel.Development);
            using (var web = new WebSession(login: false))
            {
                var from = DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss");
                var to = DateTime.Now.AddMinutes(5).ToString("yyyy-MM-dd HH:mm:ss");
                var answer = web.PostJson("api/CMSLog/GetCMSLog", "{\"logRangeStartAt\":\"" + from + "\",\"logRangeEndAt\":\"" + to + "\"}");
                Assert.Contains("\"code\":200", answer);
                Assert.Contains("kept " + mark, answer);
                Assert.DoesNotContain("hidden " + mark, answer);
            }
        }
    }
}
