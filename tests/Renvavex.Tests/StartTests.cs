/*
 * Checks that an anonymous client is sent to the login page, and that login refuses wrong
 * credentials but accepts admin/admin. Each test starts an unlogged WebSession whose client keeps
 * cookies and does not follow redirects, so status codes and Location headers can be checked
 * directly.
 */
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
                // An unknown user name with a valid password is refused the same way: the page is
                // shown again with 200.
                Assert.Equal(HttpStatusCode.OK, web.Login("nobody", "admin").StatusCode);

                var accepted = web.Login("admin", "admin");
                // Success answers with a redirect, and the session cookie then lets the home page
                // load.
                Assert.Equal(HttpStatusCode.Redirect, accepted.StatusCode);
                Assert.Contains("VoiceContent", web.Get("Home/Index"));
            }
        }
    }
}
