// Stand-in for the card payment gateway, under /hyperpay on the stand-in host. Checkouts are kept
// in memory and answer pending ("000.200.000"); only POST /hyperpay/checkouts/{id}/pay, a test's
// call standing for the customer paying, makes one paid ("000.000.000"), keeps the card as a
// registration when the checkout asked for it, and sends the gateway's webhook (with the registration's id) to the checkout's
// notification URL: the JSON notification sealed with AES-256-GCM under the shared key, in hex as
// {"encryptedBody"}, with the IV and tag in X-Initialization-Vector and X-Authentication-Tag
// (the paid checkout answers with the webhook it sent).
// A charge of a registered card is a checkout too, pending until paid the same way. A refund of a
// paid payment is accepted, unless POST /hyperpay/refunds/fail?count= makes the next ones fail.
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace TorroRex.Stubs.Hosts
{
    public class Checkout
    {
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string EntityId { get; set; }
        public string MerchantTransactionId { get; set; }
        public string NotificationUrl { get; set; }
        public bool CreateRegistration { get; set; }
        public string RegistrationId { get; set; }
        public string PaymentId { get; set; }
        public string Code { get; set; } = HyperPay.Pending;
        public decimal Refunded { get; set; }
        /// <summary>The webhook the gateway sent for the payment, as sent.</summary>
        public Dictionary<string, string> Webhook { get; set; }
    }

    public record RefundRequest(decimal Amount);

    public static class HyperPay
    {
        public const string Pending = "000.200.000";
        public const string Paid = "000.000.000";
        /// <summary>The key the gateway and the program share for the webhook (HyperPayConfig:WebhookKey).</summary>
        private static readonly byte[] Key = Convert.FromHexString(Environment.GetEnvironmentVariable("HYPERPAY_WEBHOOK_KEY") ?? "6D0E4C3B2A19F8E7D6C5B4A39281706F5E4D3C2B1A09F8E7D6C5B4A392817060");

        public static void MapHyperPay(this WebApplication app)
        {
            var checkouts = new System.Collections.Concurrent.ConcurrentDictionary<string, Checkout>();
            var failingRefunds = 0;
            var webhooks = new HttpClient();
            IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);
            Checkout Add(Checkout checkout)
            {
                (checkout.Id, checkout.Code, checkout.PaymentId, checkout.RegistrationId) = (Guid.NewGuid().ToString("N").ToUpperInvariant(), Pending, null, checkout.CreateRegistration ? null : checkout.RegistrationId);
                return checkouts[checkout.Id] = checkout;
            }

            var gateway = app.MapGroup("/hyperpay");
            gateway.MapPost("/checkouts", (Checkout checkout) => checkout.Amount > 0 ? Results.Json(Add(checkout)) : Refuse("200.300.404", "The amount must be positive"));
            gateway.MapGet("/checkouts/{id}", (string id) => checkouts.TryGetValue(id, out var c) ? Results.Json(c) : Refuse("200.300.404", $"No checkout {id}", 404));
            gateway.MapPost("/checkouts/{id}/pay", async (string id) =>
            {
                if (!checkouts.TryGetValue(id, out var c) || c.Code != Pending)
                    return Refuse("200.300.404", $"No pending checkout {id}", 404);
                (c.Code, c.PaymentId) = (Paid, Guid.NewGuid().ToString("N").ToUpperInvariant());
                if (c.CreateRegistration)
                    c.RegistrationId = "REG" + Guid.NewGuid().ToString("N")[..12].ToUpperInvariant();
                if (c.NotificationUrl != null)
                    try
                    {
                        var (iv, tag) = (RandomNumberGenerator.GetBytes(12), new byte[16]);
                        var plain = JsonSerializer.SerializeToUtf8Bytes(new { type = "PAYMENT", payload = new { id = c.PaymentId, ndc = c.Id, c.MerchantTransactionId, c.Amount, registrationId = c.RegistrationId, result = new { code = c.Code } } });
                        var cipher = new byte[plain.Length];
                        using (var aes = new AesGcm(Key, 16))
                            aes.Encrypt(iv, plain, cipher, tag);
                        c.Webhook = new() { ["encryptedBody"] = Convert.ToHexString(cipher), ["iv"] = Convert.ToHexString(iv), ["tag"] = Convert.ToHexString(tag) };
                        var request = new HttpRequestMessage(HttpMethod.Post, c.NotificationUrl) { Content = JsonContent.Create(new { encryptedBody = c.Webhook["encryptedBody"] }) };
                        request.Headers.Add("X-Initialization-Vector", c.Webhook["iv"]);
                        request.Headers.Add("X-Authentication-Tag", c.Webhook["tag"]);
                        await webhooks.SendAsync(request);
                    }
                    catch (HttpRequestException e)
                    {
                        app.Logger.LogWarning("Webhook to {url} failed: {error}", c.NotificationUrl, e.Message);
                    }
                return Results.Json(c);
            });
            gateway.MapPost("/registrations/{registrationId}/payments", (string registrationId, Checkout charge) =>
                checkouts.Values.Any(c => c.RegistrationId == registrationId) && charge.Amount > 0
                    ? Results.Json(Add(new Checkout { Amount = charge.Amount, Currency = charge.Currency, MerchantTransactionId = charge.MerchantTransactionId, RegistrationId = registrationId }))
                    : Refuse("100.150.101", $"No registration {registrationId}", 404));
            gateway.MapPost("/payments/{paymentId}/refunds", (string paymentId, RefundRequest refund) =>
            {
                var payment = checkouts.Values.FirstOrDefault(c => c.PaymentId == paymentId);
                if (payment == null || refund.Amount <= 0 || payment.Refunded + refund.Amount > payment.Amount)
                    return Refuse("700.400.200", $"Payment {paymentId} can't be refunded {refund.Amount}");
                if (Interlocked.Decrement(ref failingRefunds) >= 0)
                    return Refuse("900.100.300", "The acquirer did not answer", 502);
                Interlocked.Exchange(ref failingRefunds, 0);
                payment.Refunded += refund.Amount;
                return Results.Json(new { id = Guid.NewGuid().ToString("N"), code = Paid });
            });
            gateway.MapPost("/refunds/fail", (int count) => Interlocked.Exchange(ref failingRefunds, count));
        }
    }
}
