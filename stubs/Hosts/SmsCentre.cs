// Stand-in for the operator's SMS centre: speaks SMPP 3.4 on 127.0.0.1:2775 (bind, submit_sm,
// enquire_link, unbind) and keeps every message submitted to it, listed at
// GET /sms/messages?to=number.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TorroRex.Stubs.Hosts
{
    public record SmsMessage(string Id, string From, string To, string Text, DateTime Received);

    public class SmsCentre : BackgroundService
    {
        public ConcurrentQueue<SmsMessage> Messages { get; } = new();

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(IPAddress.Loopback, 2775);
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
            var stream = client.GetStream();
            try
            {
                while (true)
                {
                    var header = new byte[16];
                    await stream.ReadExactlyAsync(header, token);
                    var body = new byte[Number(header, 0) - 16];
                    await stream.ReadExactlyAsync(body, token);
                    uint command = Number(header, 4), sequence = Number(header, 12);
                    byte[] answer = command switch
                    {
                        0x01 or 0x02 or 0x09 => Encoding.ASCII.GetBytes("stand-in-smsc\0"),
                        0x04 => Encoding.ASCII.GetBytes(Submit(body) + "\0"),
                        0x06 or 0x15 => Array.Empty<byte>(),
                        _ => null
                    };
                    var response = Header(16 + (answer?.Length ?? 0), answer == null ? 0x80000000 : command | 0x80000000, answer == null ? 3u : 0u, sequence);
                    await stream.WriteAsync(answer == null ? response : response.Concat(answer).ToArray(), token);
                    if (command == 0x06)
                        return;
                }
            }
            catch (EndOfStreamException)
            {
            }
        }

        /// <summary>Keeps a submit_sm's message (short_message, or the message_payload TLV) and gives its id.</summary>
        private string Submit(byte[] body)
        {
            var at = 0;
            string CString()
            {
                var end = Array.IndexOf(body, (byte)0, at);
                var value = Encoding.ASCII.GetString(body, at, end - at);
                at = end + 1;
                return value;
            }
            CString();
            at += 2;
            var from = CString();
            at += 2;
            var to = CString();
            at += 3;
            CString();
            CString();
            at += 2;
            var coding = body[at];
            at += 2;
            int length = body[at++];
            var message = body.Skip(at).Take(length).ToArray();
            for (var tlv = at + length; length == 0 && tlv + 4 <= body.Length; tlv += 4 + (body[tlv + 2] << 8 | body[tlv + 3]))
                if ((body[tlv] << 8 | body[tlv + 1]) == 0x0424)
                    message = body.Skip(tlv + 4).Take(body[tlv + 2] << 8 | body[tlv + 3]).ToArray();
            var text = coding == 8 ? Encoding.BigEndianUnicode.GetString(message) : Encoding.Latin1.GetString(message);
            var id = Guid.NewGuid().ToString("N")[..12];
            Messages.Enqueue(new SmsMessage(id, from, to, text, DateTime.UtcNow));
            return id;
        }

        private static uint Number(byte[] data, int offset) =>
            (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);

        private static byte[] Header(int length, uint command, uint status, uint sequence) =>
            new[] { (uint)length, command, status, sequence }.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();
    }
}
