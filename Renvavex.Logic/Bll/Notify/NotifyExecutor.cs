/*
 * Sends one event message through every activated notification setting. NotifyAll loads all
 * settings, keeps those with Activated 1 and dispatches each by its type to the LINE or email
 * sender. Both senders take their receivers from the same comma/semicolon split of Receiver. A
 * failure in one setting is logged and does not stop the settings after it.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Generic.Enum;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace Renvavex.Bll.Notify
{
    /// <summary>
    /// 事件通知: 发给每个启用的通知设定 (p_notifyconfig). LINE: Receiver 为 LINE Notify 权杖 (逗号分隔), POST 到 Web.config
    /// appSettings "LineNotifyUrl"; Email: Sender/Password 登录 appSettings "SmtpHost":"SmtpPort", 发给 Receiver (逗号分隔)
    /// </summary>
    public static class NotifyExecutor
    {
        public static void NotifyAll(NotifyEventType eventType, string title, string content)
        {
            // The try sits inside the loop, so an exception from one setting only skips that
            // setting.
            foreach (var config in new NotifyConfigLogic().GetAllNotifyConfigs().Where(c => c.Activated == 1))
            {
                try
                {
                    // A setting whose NotifyType is neither Line nor Email is passed over without
                    // a log entry.
                    if (config.NotifyType == NotifyType.Line)
                    {
                        // LINE carries a single text, so the title and the content are joined with
                        // a newline.
                        SendLine(config, title + "\n" + content);
                    }
                    else if (config.NotifyType == NotifyType.Email)
                    {
                        SendEmail(config, title, content);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"通知 {config.NotifyConfigName} ({config.NotifyType}) 發送失敗: {ex.Message}");
                }
            }
        }

        private static IEnumerable<string> Receivers(NotifyConfig config)
        {
            // A null Receiver gives no receivers. Both ',' and ';' separate entries, empty entries
            // drop out and each entry is trimmed, so "a, b;;c" gives a, b and c.
            return (config.Receiver ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim());
        }

        private static void SendLine(NotifyConfig config, string message)
        {
            foreach (var token in Receivers(config))
            {
                // Each token is sent as its own request with a Bearer Authorization header. A
                // throw on one token ends the loop for the tokens after it, and NotifyAll logs it.
                // The call waits up to 10000 ms.
                var reply = RequestPost.CMJPostDataToUrl(new NameValueCollection { { "message", message } }, ConfigurationManager.AppSettings["LineNotifyUrl"],
                    new Dictionary<string, string> { { "Authorization", "Bearer " + token } }, 10000);
                LogHelper.WriteLog($"LINE 通知 {config.NotifyConfigName}: {reply}");
            }
        }

        private static void SendEmail(NotifyConfig config, string title, string content)
        {
            // When SmtpPort is absent the port defaults to 25. A non-numeric value throws, and
            // NotifyAll catches and logs it.
            using (var mail = new MailMessage { From = new MailAddress(config.Sender), Subject = title, Body = content })
            using (var smtp = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"], int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25")))
            {
                foreach (var receiver in Receivers(config))
                {
                    // All receivers go into one message, so a single Send delivers to all of them.
                    // An address that cannot be parsed throws here.
                    mail.To.Add(receiver);
                }
                // Sender is used both as the From address and as the SMTP login name.
                smtp.Credentials = new NetworkCredential(config.Sender, config.Password);
                smtp.Send(mail);
                LogHelper.WriteLog($"Email 通知 {config.NotifyConfigName} 已寄給 {config.Receiver}");
            }
        }
    }
}
