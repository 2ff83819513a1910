using System.Net.Mail;
using System.Threading.Tasks;
using TorroRex.Common.Configuration;

namespace TorroRex.Common.Helpers
{
    public static class MailHelper
    {
        /// <summary>Sends a plain-text mail through the SMTP server the settings name.</summary>
        public static async Task SendAsync(EmailSettings settings, string to, string subject, string body)
        {
            using var client = new SmtpClient(settings.SmtpHost, settings.SmtpPort);
            await client.SendMailAsync(new MailMessage(settings.From, to, subject, body));
        }
    }
}
