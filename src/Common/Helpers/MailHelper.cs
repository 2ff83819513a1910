using System.Net.Mail;
using System.Threading.Tasks;
using TorroRex.Common.Configuration;

namespace TorroRex.Common.Helpers
{
    public static class MailHelper
    {
        /// <summary>Sends a plain-text mail, with its attachments, through the SMTP server the settings name.</summary>
        public static async Task SendAsync(EmailSettings settings, string to, string subject, string body, params (string Name, byte[] Content)[] attachments)
        {
            using var client = new SmtpClient(settings.SmtpHost, settings.SmtpPort);
            using var message = new MailMessage(settings.From, to, subject, body);
            foreach (var (name, content) in attachments)
                message.Attachments.Add(new Attachment(new System.IO.MemoryStream(content), name));
            await client.SendMailAsync(message);
        }
    }
}
