// Stand-in for the mail server: accepts SMTP on 127.0.0.1:2525 and keeps every message it
// receives in memory, listed at GET /mail/messages?to=address.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MimeKit;

namespace TorroRex.Stubs.Hosts
{
    public record MailMessage(string From, string[] To, string Subject, string Body, string[] Attachments, DateTime Received);

    public class MailSink : BackgroundService
    {
        public ConcurrentQueue<MailMessage> Messages { get; } = new();

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(IPAddress.Loopback, 2525);
            listener.Start();
            while (!stoppingToken.IsCancellationRequested)
            {
                var client = await listener.AcceptTcpClientAsync(stoppingToken);
                _ = Task.Run(() => Serve(client, stoppingToken));
            }
        }

        private async Task Serve(TcpClient client, CancellationToken token)
        {
            using var _ = client;
            using var stream = client.GetStream();
            using var reader = new StreamReader(stream, Encoding.UTF8);
            using var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
            await writer.WriteLineAsync("220 stand-in mail sink");
            string line;
            while ((line = await reader.ReadLineAsync(token)) != null)
            {
                var command = line.Split(' ')[0].ToUpperInvariant();
                if (command == "DATA")
                {
                    await writer.WriteLineAsync("354 end with <CRLF>.<CRLF>");
                    var data = new StringBuilder();
                    while ((line = await reader.ReadLineAsync(token)) != null && line != ".")
                        data.Append(line.StartsWith("..") ? line[1..] : line).Append("\r\n");
                    Store(data.ToString());
                    await writer.WriteLineAsync("250 queued");
                }
                else if (command == "QUIT")
                {
                    await writer.WriteLineAsync("221 bye");
                    return;
                }
                else
                {
                    await writer.WriteLineAsync(command is "EHLO" or "HELO" or "MAIL" or "RCPT" or "RSET" or "NOOP" ? "250 OK" : "502 not implemented");
                }
            }
        }

        private void Store(string data)
        {
            var message = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(data)));
            Messages.Enqueue(new MailMessage(
                message.From.ToString(),
                message.To.Mailboxes.Select(m => m.Address).ToArray(),
                message.Subject,
                message.TextBody ?? message.HtmlBody,
                message.Attachments.Select(a => a.ContentDisposition?.FileName ?? a.ContentType.Name).ToArray(),
                DateTime.UtcNow));
        }
    }
}
