using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Payments: card checkouts and the gateway's webhook, recurring payments and their jobs, refunds, e-invoices, e-contracts, promissory notes, international top-up.</summary>
    [Collection("Api")]
    public class PaymentsTests
    {
        private const string Gateway = "http://127.0.0.1:5100/hyperpay/";
        private const string Pay = "api/mobile/v1/hyperPay/";
        private readonly ApiFixture _api;

        public PaymentsTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>A clock at a fixed time, for the jobs that run on days of the month.</summary>
        private class FixedClock : TimeProvider
        {
            private readonly DateTimeOffset _now;

            public FixedClock(DateTime now) => _now = new DateTimeOffset(now, TimeSpan.Zero);

            public override DateTimeOffset GetUtcNow() => _now;
        }

        private async Task<(Entities.Database.Models.Client Client, HttpClient App, JsonElement Order)> Order()
        {
            var (client, app) = await _api.Subscriber();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            var order = await app.PostAsJsonAsync("api/mobile/v1/delivery/createOrder", new { itemToBeDeliveredName = "SIM", msisdn = await ApiFixture.FreeNumber("Free"), numberTier = "Free",
                details = new { latitude = 24.7, longitude = 46.7 } }).Json();
            return (client, app, order);
        }

        /// <summary>The customer pays the checkout at the gateway; the gateway's webhook is delivered to the program as it was sent.</summary>
        private async Task<HttpResponseMessage> Paid(string checkoutId, string tag = null)
        {
            using var hosts = new HttpClient();
            var webhook = (await hosts.PostAsync($"{Gateway}checkouts/{checkoutId}/pay", null).Json()).GetProperty("webhook");
            var request = new HttpRequestMessage(HttpMethod.Post, Pay + "checkStatus") { Content = JsonContent.Create(new { encryptedBody = webhook.Str("encryptedBody") }) };
            request.Headers.Add("X-Initialization-Vector", webhook.Str("iv"));
            request.Headers.Add("X-Authentication-Tag", tag ?? webhook.Str("tag"));
            return await _api.CreateClient().SendAsync(request);
        }

        [Fact]
        public async Task An_order_is_paid_when_the_gateways_webhook_says_so_and_a_wrong_tag_is_refused()
        {
            var (_, app, order) = await Order();
            var checkout = await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Json();
            Assert.Equal((46m, "Pending"), (checkout.GetProperty("amount").GetDecimal(), checkout.Str("status")));
            var checkoutId = checkout.Str("checkoutId");
            Assert.False((await app.PostAsJsonAsync(Pay + "getStatus", new { checkoutId }).Json()).GetProperty("isPaid").GetBoolean());

            var forged = await Paid(checkoutId, new string('0', 32));
            Assert.Equal("Payment.InvalidNotification", await Task.FromResult(forged).Refused());
            Assert.Equal("Pending", (await app.GetAsync(Pay + "clientPayments").Json()).Data().Single().Str("status"));
            using (var hosts = new HttpClient())
            {
                var webhook = (await hosts.GetFromJsonAsync<JsonElement>($"{Gateway}checkouts/{checkoutId}")).GetProperty("webhook");
                var request = new HttpRequestMessage(HttpMethod.Post, Pay + "checkStatus") { Content = JsonContent.Create(new { encryptedBody = webhook.Str("encryptedBody") }) };
                request.Headers.Add("X-Initialization-Vector", webhook.Str("iv"));
                request.Headers.Add("X-Authentication-Tag", webhook.Str("tag"));
                (await _api.CreateClient().SendAsync(request)).EnsureSuccessStatusCode();
            }
            Assert.True((await app.GetAsync($"api/mobile/v1/delivery/details?orderId={order.Str("orderId")}").Json()).GetProperty("isPaid").GetBoolean());
            Assert.Equal("Paid", (await app.GetAsync(Pay + "clientPayments").Json()).Data().Single().Str("status"));
            Assert.Equal("Payment.OrderNotPayable", await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Refused());
        }

        [Fact]
        public async Task A_second_payment_of_a_paid_order_is_refunded_and_a_failed_refund_is_retried()
        {
            var (_, app, order) = await Order();
            var first = (await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Json()).Str("checkoutId");
            var second = (await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Json()).Str("checkoutId");
            (await Paid(first)).EnsureSuccessStatusCode();
            using var hosts = new HttpClient();
            (await hosts.PostAsync(Gateway + "refunds/fail?count=1", null)).EnsureSuccessStatusCode();
            await hosts.PostAsync($"{Gateway}checkouts/{second}/pay", null);
            Assert.True((await app.PostAsJsonAsync(Pay + "getStatus", new { checkoutId = second }).Json()).GetProperty("isPaid").GetBoolean());
            var refund = _api.Db(db => db.Refunds.Single(r => r.Payment.CheckoutId == second));
            Assert.Equal((QueueStatus.Pending, 1), (refund.Status, refund.RetryCount));

            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IHyperPayService>().RetryRefund();
            Assert.Equal(QueueStatus.Done, _api.Db(db => db.Refunds.Find(refund.Id).Status));
            Assert.Contains((await app.GetAsync(Pay + "clientPayments").Json()).Data(), p => p.Str("status") == "Refunded");
        }

        [Fact]
        public async Task A_recurring_payment_is_set_up_charged_once_in_its_window_paused_and_deleted()
        {
            var (client, app) = await _api.Subscriber("Arabic");
            var recurring = await app.PostAsJsonAsync(Pay + "initializeRecurringPayment", new { msisdn = client.PhoneNumber, amount = 120, dayWindow = "Day15" }).Json();
            var id = recurring.Int("recurringPaymentId");
            (await Paid(recurring.Str("checkoutId"))).EnsureSuccessStatusCode();
            Assert.True((await app.PostAsJsonAsync(Pay + "completeInitializeRecurringPayment", new { recurringPaymentId = id }).Json()).GetProperty("isPaid").GetBoolean());
            var summary = (await app.GetAsync(Pay + "getAllRecurringPayments").Json()).EnumerateArray().Single();
            Assert.Equal(("Active", "فعال", 15), (summary.Str("status"), summary.Str("statusName"), summary.GetProperty("nextPaymentDate").GetDateTime().Day));

            var nextMonth = DateTime.UtcNow.AddMonths(1);
            var inWindow = new DateTime(nextMonth.Year, nextMonth.Month, 16, 21, 0, 0, DateTimeKind.Utc);
            async Task Job(DateTime now)
            {
                using var factory = _api.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<TimeProvider>(new FixedClock(now))));
                using var scope = factory.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IHyperPayService>().MakeRecurringPayment();
            }
            int Charges() => _api.Db(db => db.Payments.Count(p => p.RecurringPaymentId == id));
            await Job(inWindow.AddDays(-10));
            Assert.Equal(1, Charges());
            await Job(inWindow);
            await Job(inWindow.AddDays(1));
            Assert.Equal(2, Charges());

            using (var scope = _api.Services.CreateScope())
                Assert.Equal(inWindow.AddMonths(1).Date.AddDays(-1), await scope.ServiceProvider.GetRequiredService<IHyperPayService>()
                    .GetMonthlyDateOfNextPayment(null, null, client.PhoneNumber, false, inWindow.AddDays(2)));
            await app.PutAsJsonAsync(Pay + "updateRecurringPaymentStaus", new { id, isActive = false }).Json();
            await Job(inWindow.AddMonths(1));
            Assert.Equal(2, Charges());
            await app.DeleteAsync($"{Pay}deleteRecurringPayment/{id}").Json();
            Assert.Empty((await app.GetAsync(Pay + "getAllRecurringPayments").Json()).EnumerateArray());
        }

        [Fact]
        public async Task Pending_payments_are_brought_up_to_date_by_the_job()
        {
            var (_, app, order) = await Order();
            var checkoutId = (await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Json()).Str("checkoutId");
            using (var hosts = new HttpClient())
                await hosts.PostAsync($"{Gateway}checkouts/{checkoutId}/pay", null);
            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IHyperPayService>().UpdateStatusForAllPending();
            Assert.True((await app.GetAsync($"api/mobile/v1/delivery/details?orderId={order.Str("orderId")}").Json()).GetProperty("isPaid").GetBoolean());
        }

        [Fact]
        public async Task A_paid_order_gets_one_tax_invoice_and_its_contract_pdf_is_made_downloaded_and_mailed()
        {
            var (client, app, order) = await Order();
            Assert.Equal("Payment.OrderNotPaid", await app.PostAsJsonAsync("api/mobile/v1/Invoice/generateEInvoice", new { orderId = order.Str("orderId") }).Refused());
            (await Paid((await app.PostAsJsonAsync(Pay + "checkOutPayment", new { orderId = order.Str("orderId") }).Json()).Str("checkoutId"))).EnsureSuccessStatusCode();
            var invoice = await app.PostAsJsonAsync("api/mobile/v1/Invoice/generateEInvoice", new { orderId = order.Str("orderId") }).Json();
            Assert.Equal((6m, 46m), (invoice.GetProperty("vat").GetDecimal(), invoice.GetProperty("total").GetDecimal()));
            Assert.Equal(1, Convert.FromBase64String(invoice.Str("qrCode"))[0]);
            Assert.Equal(invoice.Str("invoiceNumber"), (await app.PostAsJsonAsync("api/mobile/v1/Invoice/invoiceHistory", new { }).Json()).EnumerateArray().Single().Str("invoiceNumber"));

            var email = client.PhoneNumber + "@contracts.local";
            await app.PostAsJsonAsync("api/mobile/v1/econtract/draft", new { orderId = order.Str("orderId"), fullName = "Test Client", idNumber = "1000000001", email }).Json();
            var (_, other) = await _api.NewClient();
            Assert.Equal("General.NotFound", await other.PostAsync($"api/mobile/v1/econtract/contract?orderId={order.Int("id")}", null).Refused());
            var generated = await app.PostAsync($"api/mobile/v1/econtract/contract?orderId={order.Int("id")}", null).Json();
            Assert.Equal("Generated", generated.Str("status"));
            Assert.Equal("General.NotFound", await other.GetAsync($"api/mobile/v1/econtract/contract?orderId={order.Int("id")}").Refused());
            Assert.Equal("General.NotFound", await other.GetAsync($"api/mobile/v1/econtract/downloadContract?contractId={generated.Str("contractId")}").Refused());
            var pdf = await app.GetByteArrayAsync($"api/mobile/v1/econtract/downloadContract?contractId={generated.Str("contractId")}");
            Assert.Equal("%PDF-", System.Text.Encoding.ASCII.GetString(pdf, 0, 5));
            using var hosts = new HttpClient();
            var mail = (await hosts.GetFromJsonAsync<JsonElement[]>("http://127.0.0.1:5100/mail/messages?to=" + email)).Single();
            Assert.Equal(generated.Str("contractId") + ".pdf", mail.GetProperty("attachments").EnumerateArray().Single().GetString());
        }

        [Fact]
        public async Task A_signed_promissory_note_pays_its_order_and_a_signed_note_is_not_cancelled()
        {
            var (_, app, order) = await Order();
            var note = await app.PostAsJsonAsync("api/mobile/v1/promissoryNote/create", new { orderId = order.Str("orderId"), idNumber = "1000000001", dueDate = DateTime.UtcNow.AddMonths(3) }).Json();
            var (_, other) = await _api.NewClient();
            Assert.Equal("General.NotFound", await other.PostAsJsonAsync("api/mobile/v1/promissoryNote/cancel", new { noteId = note.Str("noteId") }).Refused());
            Assert.Equal("General.NotFound", await other.PostAsJsonAsync("api/mobile/v1/promissoryNote/checkStatus", new { noteId = note.Str("noteId") }).Refused());
            Assert.Equal("Pending", (await app.PostAsJsonAsync("api/mobile/v1/promissoryNote/checkStatus", new { noteId = note.Str("noteId") }).Json()).Str("status"));
            using (var hosts = new HttpClient())
                (await hosts.PostAsync(note.Str("signUrl"), null)).EnsureSuccessStatusCode();
            Assert.Equal("Signed", (await app.PostAsJsonAsync("api/mobile/v1/promissoryNote/checkStatus", new { noteId = note.Str("noteId") }).Json()).Str("status"));
            Assert.True((await app.GetAsync($"api/mobile/v1/delivery/details?orderId={order.Str("orderId")}").Json()).GetProperty("isPaid").GetBoolean());
            Assert.Equal("Notes.InvalidStatus", await app.PostAsJsonAsync("api/mobile/v1/promissoryNote/cancel", new { noteId = note.Str("noteId") }).Refused());
        }

        [Fact]
        public async Task A_top_up_is_sent_through_the_first_provider_and_its_status_read()
        {
            var (_, app) = await _api.Subscriber();
            const string Ding = "api/mobile/v1/DingInternationalTransfer/";
            Assert.Equal("IN_AIRTEL", (await app.GetAsync(Ding + "Lookup?accountNumber=919812345678").Json()).GetProperty("providerCodes").EnumerateArray().Single().GetString());
            Assert.All((await app.GetAsync(Ding + "getProducts?accountNumber=919812345678").Json()).GetProperty("items").EnumerateArray(), p => Assert.Equal("IN_AIRTEL", p.Str("providerCode")));
            Assert.Contains("Kerala", (await app.GetAsync(Ding + "GetRegions?countryCode=IN").Json()).GetProperty("regions").EnumerateArray().Select(r => r.GetString()));
            Assert.Equal("Voucher", (await app.GetAsync(Ding + "GetVouchers?countryCode=IN&selectedProvider=IN_AIRTEL").Json()).GetProperty("items").EnumerateArray().Single().Str("benefits"));
            Assert.Equal("Ding.InvalidProduct", await app.PostAsJsonAsync(Ding + "SendTransfer", new { skuCode = "PK_JAZZ_20", accountNumber = "919812345678" }).Refused());

            var sent = await app.PostAsJsonAsync(Ding + "SendTransfer", new { skuCode = "IN_AIRTEL_50", accountNumber = "919812345678" }).Json();
            Assert.Equal("Submitted", sent.Str("status"));
            var id = sent.GetProperty("transactionId").GetInt64();
            using (var hosts = new HttpClient())
                (await hosts.PostAsync($"http://127.0.0.1:5100/ding/transactions/{_api.Db(db => db.TopUpTransactions.Find(id).ProviderTransactionId)}/complete", null)).EnsureSuccessStatusCode();
            Assert.Equal("Completed", (await app.GetAsync($"{Ding}status?transactionId={id}").Json()).Str("status"));
            Assert.Equal("General.Unauthorized", await _api.CreateClient().GetAsync($"{Ding}status?transactionId={id}").Refused(401));
            Assert.Equal("General.NotFound", await (await _api.NewClient()).App.GetAsync($"{Ding}status?transactionId={id}").Refused());
        }

        [Fact]
        public async Task A_top_up_through_the_second_provider_is_created_confirmed_and_followed()
        {
            var (_, app) = await _api.Subscriber();
            const string DTone = "api/mobile/v1/InternationalTransfer/";
            var operatorId = (await app.PostAsJsonAsync(DTone + "lookup", new { mobileNumber = "201012345678" }).Json()).GetProperty("operators").EnumerateArray().Single().Str("id");
            var product = (await app.PostAsJsonAsync(DTone + "getProducts", new { operatorId }).Json()).GetProperty("products").EnumerateArray().Single().Str("id");
            var created = await app.PostAsJsonAsync(DTone + "createTransaction", new { productId = product, mobileNumber = "201012345678" }).Json();
            var id = created.GetProperty("transactionId").GetInt64();
            Assert.Equal("Created", (await app.GetAsync($"{DTone}status?transactionId={id}").Json()).Str("status"));
            var (_, other) = await _api.Subscriber();
            Assert.Equal("General.NotFound", await other.GetAsync($"{DTone}confirmTransaction?transactionId={id}").Refused());
            Assert.True((await app.GetAsync($"{DTone}confirmTransaction?transactionId={id}").Json()).GetProperty("confirmed").GetBoolean());
            Assert.Equal("DTone.InvalidStatus", await app.GetAsync($"{DTone}confirmTransaction?transactionId={id}").Refused());
            Assert.Equal("Submitted", (await app.GetAsync($"{DTone}status?transactionId={id}").Json()).Str("status"));
        }
    }
}
