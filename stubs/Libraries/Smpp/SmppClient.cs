// Stand-in for the commercial SMPP client library, which no registry serves: a small SMPP 3.4
// client that binds as a transceiver, submits messages in UCS2 and unbinds, written from what the
// program's SMS service calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Smpp
{
    public class SmppException : Exception
    {
        public SmppException(string message) : base(message)
        {
        }
    }

    public sealed class SmppClient : IDisposable
    {
        private const uint BindTransceiver = 0x09, SubmitSm = 0x04, Unbind = 0x06;
        private readonly TcpClient _tcp = new TcpClient();
        private NetworkStream _stream;
        private uint _sequence;

        public async Task ConnectAsync(string host, int port)
        {
            await _tcp.ConnectAsync(host, port);
            _stream = _tcp.GetStream();
        }

        public Task BindAsync(string systemId, string password) =>
            Request(BindTransceiver, CString(systemId), CString(password), CString(""), new byte[] { 0x34, 0, 0 }, CString(""));

        /// <summary>Submits a text in UCS2; returns the message id the SMS centre gave it.</summary>
        public async Task<string> SubmitAsync(string source, string destination, string text)
        {
            var message = Encoding.BigEndianUnicode.GetBytes(text);
            var fits = message.Length <= 140;
            var body = new List<byte[]>
            {
                CString(""), new byte[] { 0, 0 }, CString(source), new byte[] { 1, 1 }, CString(destination),
                new byte[] { 0, 0, 0 }, CString(""), CString(""), new byte[] { 0, 0, 8, 0, (byte)(fits ? message.Length : 0) },
                fits ? message : Tlv(0x0424, message)
            };
            var response = await Request(SubmitSm, body.ToArray());
            return Encoding.ASCII.GetString(response).TrimEnd('\0');
        }

        public Task UnbindAsync() => Request(Unbind);

        public void Dispose() => _tcp.Dispose();

        private async Task<byte[]> Request(uint command, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            var sequence = ++_sequence;
            await _stream.WriteAsync(Header(16 + body.Length, command, 0, sequence).Concat(body).ToArray());

            var header = await Read(16);
            var length = (int)Number(header, 0);
            var status = Number(header, 8);
            var response = await Read(length - 16);
            if (Number(header, 4) != (command | 0x80000000) || Number(header, 12) != sequence)
                throw new SmppException($"Unexpected response 0x{Number(header, 4):x8} to command 0x{command:x8}");
            if (status != 0)
                throw new SmppException($"Command 0x{command:x8} failed with status 0x{status:x8}");
            return response;
        }

        private async Task<byte[]> Read(int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = await _stream.ReadAsync(buffer.AsMemory(read));
                if (n == 0)
                    throw new EndOfStreamException("The SMS centre closed the connection");
                read += n;
            }
            return buffer;
        }

        private static byte[] CString(string value) => Encoding.ASCII.GetBytes(value + "\0");

        private static byte[] Tlv(ushort tag, byte[] value) =>
            new[] { (byte)(tag >> 8), (byte)tag, (byte)(value.Length >> 8), (byte)value.Length }.Concat(value).ToArray();

        private static byte[] Header(int length, uint command, uint status, uint sequence) =>
            new[] { (uint)length, command, status, sequence }.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();

        private static uint Number(byte[] data, int offset) =>
            (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
    }
}
