using Dapper;
using Renvavex.Logic;
using SqlSugar;
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// The start, the login and the layers every job uses
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void PagesNeedALoggedInOperator()
        {
            using (var web = new WebSession(login: false))
            {
                var answer = web.Client.GetAsync("PConfig/VoiceContent/Index").Result;
                Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
                Assert.EndsWith("/Login/Index", answer.Headers.Location.ToString());
            }
        }

        [Fact]
        public void LoginChecksThePasswordAndLandsOnTheHomePage()
        {
            using (var web = new WebSession(login: false))
            {
                var refused = web.Login("admin", "wrong");
                Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
                Assert.Contains("帳號或密碼錯誤", refused.Content.ReadAsStringAsync().Result);
                Assert.Equal(HttpStatusCode.OK, web.Login("nobody", "admin").StatusCode);

                var accepted = web.Login("admin", "admin");
                Assert.Equal(HttpStatusCode.Redirect, accepted.StatusCode);
                Assert.Contains("VoiceContent", web.Get("Home/Index"));
            }
        }

        [Fact]
        public void ConditionsBecomeParameterizedSql()
        {
            var param = new DynamicParameters();
            var where = BaseLogic<object>.ConditionsToWhere(new List<IConditionalModel>
            {
                new ConditionalModel { FieldName = "PlateNo", ConditionalType = ConditionalType.Like, FieldValue = "AB" },
                new ConditionalModel { FieldName = "Area", ConditionalType = ConditionalType.Equal, FieldValue = "1" },
                new ConditionalModel { FieldName = "Type", ConditionalType = ConditionalType.NotIn, FieldValue = "2,3" }
            }, param);

            Assert.Equal("`PlateNo` LIKE @p0 AND `Area` = @p1 AND `Type` NOT IN @p2", where);
            Assert.Equal("%AB%", param.Get<string>("p0"));
            Assert.Equal("1", param.Get<string>("p1"));
            Assert.Equal(new[] { "2", "3" }, param.Get<string[]>("p2"));
            Assert.Equal("", BaseLogic<object>.ConditionsToWhere(null, param));
        }
    }
}
