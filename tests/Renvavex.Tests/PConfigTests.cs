using System.Collections.Generic;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// PConfig area jobs, through the started program
    /// </summary>
    public class PConfigTests
    {
        [Fact]
        public void VoiceContentIsAddedListedLoadedAndEdited()
        {
            using (var web = new WebSession())
            {
                var added = web.Post("PConfig/VoiceContent/Form", new Dictionary<string, string> { { "Vid", "" }, { "Type", "2" }, { "VoiceType", "1" }, { "Content", "39" }, { "IsPlate", "1" } }, "PConfig/VoiceContent/Form");
                Assert.Contains("\"state\":\"success\"", added);

                var list = web.Post("PConfig/VoiceContent/Index", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "50" }, { "keyWord", "39" } });
                Assert.Contains("\"Type\":\"入口臨停車通過\"", list);
                Assert.Contains("\"Content\":\"歡迎回家\"", list);
                Assert.Contains("\"IsPlate\":\"播報\"", list);
                var vid = System.Text.RegularExpressions.Regex.Match(list, "\"Vid\":\"(\\d+)\"").Groups[1].Value;

                var edited = web.Post("PConfig/VoiceContent/Form", new Dictionary<string, string> { { "Vid", vid }, { "Type", "3" }, { "VoiceType", "1" }, { "Content", "95" }, { "IsPlate", "0" } }, "PConfig/VoiceContent/Form");
                Assert.Contains("\"state\":\"success\"", edited);
                var loaded = web.Post("PConfig/VoiceContent/GetForm", new Dictionary<string, string> { { "primaryKey", vid } });
                Assert.Contains("\"Content\":\"95\"", loaded);
                Assert.Contains("\"Type\":3", loaded);
            }
        }
    }
}
