using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.EContractModels;
using TorroRex.Entities.API.Models.EmailModels;
using TorroRex.Entities.API.Models.HyperPayModels;
using TorroRex.Entities.API.Models.PaymentModels.DTO;
using TorroRex.Entities.API.Models.PaymentModels.Requests;
using TorroRex.Entities.API.Models.PaymentModels.Responses;
using TorroRex.Entities.API.Models.SalesAppModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Strategies.Email;
using Ding = TorroRex.Entities.API.Models.DingModels;
using DTone = TorroRex.Entities.API.Models.DToneModels;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>
    /// Card payments at the gateway (the "HyperPay" client, JSON). A checkout pays an order, with the
    /// gateway entity of the device type; it is paid when the gateway's status or its webhook (AES-GCM
    /// under the shared key) says so. A payment for an order already paid or cancelled is refunded,
    /// and a failed refund retried by a job. A recurring payment stores the card with its first
    /// payment and is then charged once a month, in its window of days.
    /// </summary>
    public class HyperPayService : IHyperPayService
    {
        private const string PaidCode = "000.000.000";
        private const string Currency = "SAR";
        private const int MaxRefundRetries = 5;
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _gateway;
        private readonly ConfigurationSettings _config;
        private readonly TimeProvider _clock;

        public HyperPayService(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config, TimeProvider clock)
        {
            _db = db;
            _gateway = clients.CreateClient("HyperPay");
            _config = config;
            _clock = clock;
        }

        private DateTime Now => _clock.GetUtcNow().UtcDateTime;

        private Task<GatewayCheckout> Gateway(HttpMethod method, string path, object body = null) => _gateway.Call<GatewayCheckout>("HyperPay", method, path, body);

        private async Task<Payment> Checkout(Payment payment, bool createRegistration = false)
        {
            payment.EntityId = _config.HyperPayConfig.EntityIds.TryGetValue(payment.DeviceType.ToString(), out var entity) ? entity : _config.HyperPayConfig.EntityIds["Default"];
            var checkout = await Gateway(HttpMethod.Post, "checkouts", new GatewayCheckout
            {
                Amount = payment.Amount, Currency = Currency, EntityId = payment.EntityId, MerchantTransactionId = Guid.NewGuid().ToString("N"),
                NotificationUrl = _config.HyperPayConfig.NotificationUrl, CreateRegistration = createRegistration
            });
            (payment.CheckoutId, payment.Currency, payment.Status, payment.CreatedAt) = (checkout.Id, Currency, PaymentStatus.Pending, Now);
            _db.Payments.Add(payment);
            await _db.SaveChangesAsync();
            return payment;
        }

        /// <summary>A checkout of an order that is still to pay (Payment.OrderNotPayable otherwise).</summary>
        public async Task<CheckOutResponse> CreatePayment(CreateHyperPayRequest request, int? clientId, ServiceLanguage language, DeviceType deviceType)
        {
            var order = await _db.OtoOrders.FirstOrDefaultAsync(o => o.OrderId == request.OrderId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (order.IsPaid || order.Status == OrderOtoStatus.Cancelled || order.Amount <= 0)
                throw new KSAException(KSAExceptionCode.Payment.OrderNotPayable);
            var payment = await Checkout(new Payment { ClientId = clientId ?? order.ClientId, OrderId = order.Id, Amount = order.Amount, DeviceType = deviceType });
            return new CheckOutResponse { CheckoutId = payment.CheckoutId, EntityId = payment.EntityId, Amount = payment.Amount, Currency = payment.Currency, Status = payment.Status };
        }

        /// <summary>Takes the gateway's word that a checkout is paid: the order is paid (or the money refunded), a recurring payment starts.</summary>
        private async Task Paid(Payment payment, GatewayCheckout checkout)
        {
            if (payment.Status != PaymentStatus.Pending || checkout.Code != PaidCode)
                return;
            (payment.Status, payment.GatewayPaymentId, payment.UpdatedAt) = (PaymentStatus.Paid, checkout.PaymentId, Now);
            if (payment.OrderId != null)
            {
                var order = await _db.OtoOrders.FindAsync(payment.OrderId);
                if (order.IsPaid || order.Status == OrderOtoStatus.Cancelled)
                    _db.Refunds.Add(new Refund { Payment = payment, Amount = payment.Amount, Status = QueueStatus.Pending });
                else
                    (order.IsPaid, order.UpdatedDate) = (true, Now);
            }
            if (payment.RecurringPaymentId != null && await _db.RecurringPayments.FindAsync(payment.RecurringPaymentId) is { Status: RecurringPaymentStatus.Pending } recurring)
                (recurring.RegistrationId, recurring.Status, recurring.LastPaidPeriod, recurring.NextPaymentDate) =
                    (checkout.RegistrationId, RecurringPaymentStatus.Active, Now.ToString("yyyyMM"), NextDate(recurring.DayWindow, Now, true));
            await _db.SaveChangesAsync();
            await RetryRefund();
        }

        private async Task<Payment> Refreshed(string checkoutId)
        {
            var payment = await _db.Payments.FirstOrDefaultAsync(p => p.CheckoutId == checkoutId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            await Paid(payment, await Gateway(HttpMethod.Get, "checkouts/" + Uri.EscapeDataString(checkoutId)));
            return payment;
        }

        private async Task<ConfirmHyperPayResponse> Confirmation(Payment payment) => new ConfirmHyperPayResponse
        {
            CheckoutId = payment.CheckoutId, Status = payment.Status, IsPaid = payment.Status == PaymentStatus.Paid,
            OrderId = payment.OrderId == null ? null : (await _db.OtoOrders.FindAsync(payment.OrderId)).OrderId
        };

        public async Task<ConfirmHyperPayResponse> GetStatus(ConfirmHyperPayRequest request, int clientId, ServiceLanguage language) => await Confirmation(await Refreshed(request.CheckoutId));

        /// <summary>The gateway's webhook: a notification that can't be opened with the shared key is refused (Payment.InvalidNotification).</summary>
        public async Task DecryptStatus(CheckStatusRequest request, string iv, string tag, ServiceLanguage language)
        {
            JsonElement payload;
            try
            {
                var cipher = Convert.FromHexString(request.EncryptedBody);
                var plain = new byte[cipher.Length];
                using (var aes = new AesGcm(Convert.FromHexString(_config.HyperPayConfig.WebhookKey), 16))
                    aes.Decrypt(Convert.FromHexString(iv), cipher, Convert.FromHexString(tag), plain);
                payload = JsonDocument.Parse(plain).RootElement.GetProperty("payload");
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException || e is ArgumentNullException || e is JsonException || e is KeyNotFoundException)
            {
                throw new KSAException(KSAExceptionCode.Payment.InvalidNotification);
            }
            var payment = await _db.Payments.FirstOrDefaultAsync(p => p.CheckoutId == payload.GetProperty("ndc").GetString()) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            await Paid(payment, new GatewayCheckout
            {
                PaymentId = payload.GetProperty("id").GetString(), Code = payload.GetProperty("result").GetProperty("code").GetString(),
                RegistrationId = payload.TryGetProperty("registrationId", out var registration) ? registration.GetString() : null
            });
        }

        public async Task<BaseListResponse<PaymentDTO>> GetAllByClient(int? clientId) =>
            (await _db.Payments.AsNoTracking().Where(p => p.ClientId == clientId).OrderByDescending(p => p.Id).ToListAsync()).Adapt<List<PaymentDTO>>().ToListResponse();

        /// <summary>A recurring payment of one of the client's lines: its first payment's checkout stores the card.</summary>
        public async Task<InitialPaymentResponse> InitializeRecurringPayment(RecurringPaymentRequest request, int clientId)
        {
            var recurring = new RecurringPayment
            {
                ClientId = clientId, Msisdn = await _db.LineOf(clientId, request.Msisdn), Amount = request.Amount, DayWindow = request.DayWindow, Status = RecurringPaymentStatus.Pending, CreatedAt = Now
            };
            _db.RecurringPayments.Add(recurring);
            await _db.SaveChangesAsync();
            var payment = await Checkout(new Payment { ClientId = clientId, RecurringPaymentId = recurring.Id, Amount = request.Amount, DeviceType = DeviceType.Unknown }, true);
            return new InitialPaymentResponse { RecurringPaymentId = recurring.Id, CheckoutId = payment.CheckoutId, EntityId = payment.EntityId, Amount = payment.Amount, Currency = Currency, Status = payment.Status };
        }

        private async Task<RecurringPayment> Recurring(int id, int clientId) =>
            await _db.RecurringPayments.FirstOrDefaultAsync(r => r.Id == id && r.ClientId == clientId && !r.IsDeleted) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<ConfirmHyperPayResponse> CompleteInitializeRecurringPayment(CompleteInitialPaymentRequest request, int clientId)
        {
            var recurring = await Recurring(request.RecurringPaymentId, clientId);
            var payment = await _db.Payments.Where(p => p.RecurringPaymentId == recurring.Id).OrderBy(p => p.Id).FirstAsync();
            return await Confirmation(await Refreshed(payment.CheckoutId));
        }

        private static RecurringPaymentSummaryResponse Summary(RecurringPayment recurring, ServiceLanguage language)
        {
            var summary = recurring.Adapt<RecurringPaymentSummaryResponse>();
            var status = recurring.Status.GetDescriptionDTO();
            summary.StatusName = language.Localize(status.English, status.Arabic);
            return summary;
        }

        public async Task<IEnumerable<RecurringPaymentSummaryResponse>> GetAllRecurringPayments(int clientId, ServiceLanguage language) =>
            (await _db.RecurringPayments.AsNoTracking().Where(r => r.ClientId == clientId && !r.IsDeleted).OrderBy(r => r.Id).ToListAsync()).Select(r => Summary(r, language)).ToList();

        /// <summary>Pauses or resumes a recurring payment whose card is stored (OperationNotAllowed before).</summary>
        public async Task<RecurringPaymentSummaryResponse> UpdateRecurringPaymentStaus(UpdateRecurringPaymentStatus request, int clientId, ServiceLanguage language)
        {
            var recurring = await Recurring(request.Id, clientId);
            if (recurring.Status == RecurringPaymentStatus.Pending)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            recurring.Status = request.IsActive ? RecurringPaymentStatus.Active : RecurringPaymentStatus.Paused;
            await _db.SaveChangesAsync();
            return Summary(recurring, language);
        }

        public async Task SoftDeleteRecurringPayment(int id, int clientId)
        {
            (await Recurring(id, clientId)).IsDeleted = true;
            await _db.SaveChangesAsync();
        }

        private static bool InWindow(RecurringWindow window, DateTime day) => day.Day >= (int)window && day.Day <= (int)window + 2;

        /// <summary>The first day of the window in the month of a date, or of the next month when that day has gone or is skipped.</summary>
        private static DateTime NextDate(RecurringWindow window, DateTime from, bool skipThisMonth)
        {
            var month = new DateTime(from.Year, from.Month, 1);
            var date = month.AddDays((int)window - 1);
            return skipThisMonth || date < from.Date && !InWindow(window, from) ? month.AddMonths(1).AddDays((int)window - 1) : date;
        }

        /// <summary>The job, on the days of the windows: charges each active recurring payment in its window once a month; a refused charge is left for the next day.</summary>
        public async Task MakeRecurringPayment()
        {
            var period = Now.ToString("yyyyMM");
            foreach (var recurring in (await _db.RecurringPayments.Where(r => r.Status == RecurringPaymentStatus.Active && !r.IsDeleted && r.RegistrationId != null && r.LastPaidPeriod != period)
                .ToListAsync()).Where(r => InWindow(r.DayWindow, Now)))
            {
                GatewayCheckout charge;
                try
                {
                    charge = await Gateway(HttpMethod.Post, $"registrations/{Uri.EscapeDataString(recurring.RegistrationId)}/payments",
                        new GatewayCheckout { Amount = recurring.Amount, Currency = Currency, MerchantTransactionId = Guid.NewGuid().ToString("N") });
                }
                catch (KSAException)
                {
                    continue; // Refused by the gateway: tried again in the window's next days.
                }
                _db.Payments.Add(new Payment
                {
                    ClientId = recurring.ClientId, RecurringPaymentId = recurring.Id, CheckoutId = charge.Id, Amount = recurring.Amount, Currency = Currency, Status = PaymentStatus.Pending, CreatedAt = Now
                });
                (recurring.LastPaidPeriod, recurring.NextPaymentDate) = (period, NextDate(recurring.DayWindow, Now, true));
                await _db.SaveChangesAsync();
            }
        }

        /// <summary>The job: refunds not yet made are tried again, a few times.</summary>
        public async Task RetryRefund()
        {
            foreach (var refund in await _db.Refunds.Include(r => r.Payment).Where(r => r.Status == QueueStatus.Pending).ToListAsync())
            {
                try
                {
                    await Gateway(HttpMethod.Post, $"payments/{Uri.EscapeDataString(refund.Payment.GatewayPaymentId)}/refunds", new { refund.Amount });
                    (refund.Status, refund.Payment.Status) = (QueueStatus.Done, PaymentStatus.Refunded);
                }
                catch (KSAException e)
                {
                    refund.LastError = e.Code;
                    if (++refund.RetryCount >= MaxRefundRetries)
                        refund.Status = QueueStatus.Failed;
                }
                await _db.SaveChangesAsync();
            }
        }

        /// <summary>The job: pending payments ask the gateway again; one the gateway no longer knows has failed.</summary>
        public async Task UpdateStatusForAllPending()
        {
            foreach (var payment in await _db.Payments.Where(p => p.Status == PaymentStatus.Pending).ToListAsync())
                try
                {
                    await Refreshed(payment.CheckoutId);
                }
                catch (KSAException e) when (e.Code == "HyperPay.200.300.404")
                {
                    payment.Status = PaymentStatus.Failed;
                    await _db.SaveChangesAsync();
                }
        }

        /// <summary>
        /// When the line's recurring payment is next made: the start of its window from now (or the
        /// start date), a month on when asked for the next one or when this month's is made; one
        /// after the end date is not found.
        /// </summary>
        public async Task<DateTime> GetMonthlyDateOfNextPayment(DateTime? startDate, DateTime? endDate, string msisdn, bool setForNextPayment, DateTime? now)
        {
            var number = msisdn.ToSaudiNationalNumber();
            var recurring = await _db.RecurringPayments.AsNoTracking().Where(r => r.Msisdn == number && !r.IsDeleted && r.Status != RecurringPaymentStatus.Pending).OrderByDescending(r => r.Id)
                .FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var from = startDate > (now ?? Now) ? startDate.Value : now ?? Now;
            var date = NextDate(recurring.DayWindow, from, setForNextPayment || recurring.LastPaidPeriod == from.ToString("yyyyMM"));
            return date > endDate ? throw new KSAException(KSAExceptionCode.General.NotFound) : date;
        }
    }

    /// <summary>Tax invoices of the client's paid orders, one per order, with the QR code of their seller, time, total and VAT.</summary>
    public class EInvoiceService : IEInvoiceService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public EInvoiceService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        /// <summary>The QR code's content: tag, length and UTF-8 value of each field, in base64.</summary>
        private static string Qr(params string[] fields) => Convert.ToBase64String(fields.SelectMany((value, i) =>
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            return new[] { (byte)(i + 1), (byte)bytes.Length }.Concat(bytes);
        }).ToArray());

        public async Task<InvoiceResponse> GenerateInvoice(InvoiceRequest request, int clientId, int orderType)
        {
            var order = await _db.OtoOrders.FirstOrDefaultAsync(o => o.OrderId == request.OrderId && o.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (!order.IsPaid)
                throw new KSAException(KSAExceptionCode.Payment.OrderNotPaid);
            var invoice = await _db.EInvoices.FirstOrDefaultAsync(i => i.OrderId == order.Id);
            if (invoice == null)
            {
                var vat = Math.Round(order.Amount * _config.Invoice.VatRate / (1 + _config.Invoice.VatRate), 2);
                var issued = DateTime.UtcNow;
                invoice = new EInvoice
                {
                    ClientId = clientId, OrderId = order.Id, InvoiceNumber = $"INV-{issued:yyyyMMdd}-{order.Id:D6}", Total = order.Amount, Vat = vat, Amount = order.Amount - vat, IssuedAt = issued,
                    QrCode = Qr(_config.Invoice.SellerName, _config.Invoice.VatNumber, issued.ToString("yyyy-MM-ddTHH:mm:ssZ"), order.Amount.ToString("0.00"), vat.ToString("0.00"))
                };
                _db.EInvoices.Add(invoice);
                await _db.SaveChangesAsync();
            }
            var response = invoice.Adapt<InvoiceResponse>();
            response.OrderId = order.OrderId;
            return response;
        }

        public async Task<IEnumerable<InvoiceHistoryDto>> GetInvoiceHistory(InvoiceHistoryParameters parameters, int clientId, ServiceLanguage language) =>
            (await _db.EInvoices.AsNoTracking().Include(i => i.Order).Where(i => i.ClientId == clientId).OrderByDescending(i => i.Id)
                .Page(parameters).ToListAsync())
                .Select(i =>
                {
                    var dto = i.Adapt<InvoiceHistoryDto>();
                    (dto.OrderId, dto.Description) = (i.Order.OrderId, language.Localize($"Order {i.Order.OrderId}: {i.Order.BoughtItemName}", $"الطلب {i.Order.OrderId}: {i.Order.BoughtItemName}"));
                    return dto;
                }).ToList();
    }

    /// <summary>The contract of a client's order: a draft in the customer's words, then a PDF, which is mailed to the customer.</summary>
    public class EContractService : IEContractService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly IEmailSendingStrategy<EContractPdfEmailData> _mail;

        public EContractService(TorroRexOperationsDB db, IEmailSendingStrategy<EContractPdfEmailData> mail)
        {
            _db = db;
            _mail = mail;
        }

        public async Task<EContractDTO> FormEContract(int clientId, ServiceLanguage language, FormEContractRequest request)
        {
            var order = await _db.OtoOrders.FirstOrDefaultAsync(o => o.OrderId == request.OrderId && o.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var contract = await _db.EContracts.FirstOrDefaultAsync(c => c.OrderId == order.Id);
            if (contract == null)
                _db.EContracts.Add(contract = new EContract { ContractId = "EC" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant(), OrderId = order.Id, ClientId = clientId });
            (contract.FullName, contract.IdNumber, contract.Address, contract.Email) = (request.FullName, request.IdNumber, request.Address, request.Email);
            (contract.Language, contract.Status, contract.Pdf, contract.GeneratedAt) = (language, ContractStatus.Draft, null, null);
            await _db.SaveChangesAsync();
            return await GetContract(order.Id, clientId, language);
        }

        private async Task<EContract> Contract(int orderId, int? clientId) =>
            await _db.EContracts.Include(c => c.Order).FirstOrDefaultAsync(c => c.OrderId == orderId && c.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<EContractDTO> GetContract(int orderId, int? clientId, ServiceLanguage language)
        {
            var contract = await Contract(orderId, clientId);
            var dto = contract.Adapt<EContractDTO>();
            dto.OrderId = contract.Order.OrderId;
            return dto;
        }

        public async Task GeneratePdf(int orderId, int? clientId, ServiceLanguage language)
        {
            var contract = await Contract(orderId, clientId);
            (contract.Pdf, contract.Status, contract.GeneratedAt) = (ContractPdf.Write(contract), ContractStatus.Generated, DateTime.UtcNow);
            await _db.SaveChangesAsync();
            if (!string.IsNullOrEmpty(contract.Email))
                await _mail.SendAsync(new EContractPdfEmailData { To = contract.Email, ContractId = contract.ContractId, Pdf = contract.Pdf, Language = contract.Language });
        }

        public async Task<byte[]> DownloadContract(string contractId, int? clientId, ServiceLanguage language) =>
            (await _db.EContracts.AsNoTracking().FirstOrDefaultAsync(c => c.ContractId == contractId && c.ClientId == clientId && c.Pdf != null))?.Pdf ?? throw new KSAException(KSAExceptionCode.General.NotFound);
    }

    /// <summary>A contract's PDF, written with PDFsharp in the DejaVu font of this machine.</summary>
    public static class ContractPdf
    {
        private class DejaVuFonts : IFontResolver
        {
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");

            public byte[] GetFont(string faceName) => File.ReadAllBytes(Folder + faceName + ".ttf");
        }

        public static byte[] Write(EContract contract)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new DejaVuFonts();
            using var document = new PdfDocument();
            document.Info.Title = "Contract " + contract.ContractId;
            var page = document.AddPage();
            using (var graphics = XGraphics.FromPdfPage(page))
            {
                var (title, text) = (new XFont("DejaVu Sans", 16, XFontStyleEx.Bold), new XFont("DejaVu Sans", 11));
                graphics.DrawString("Service contract " + contract.ContractId, title, XBrushes.Black, 50, 60);
                var lines = new[]
                {
                    $"Order: {contract.Order.OrderId} ({contract.Order.BoughtItemName})", $"Number: {contract.Order.MSISDN}", $"Customer: {contract.FullName}",
                    $"ID number: {contract.IdNumber}", $"Address: {contract.Address}", $"Amount: {contract.Order.Amount:0.00} SAR, VAT included", $"Date: {DateTime.UtcNow:yyyy-MM-dd}"
                };
                for (var i = 0; i < lines.Length; i++)
                    graphics.DrawString(lines[i], text, XBrushes.Black, 50, 100 + i * 20);
            }
            using var stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }
    }

    public class EContractPdfEmailStrategy : IEmailSendingStrategy<EContractPdfEmailData>
    {
        private readonly ConfigurationSettings _config;

        public EContractPdfEmailStrategy(ConfigurationSettings config)
        {
            _config = config;
        }

        public Task SendAsync(EContractPdfEmailData data) => MailHelper.SendAsync(_config.Email, data.To, data.Language.Localize("Your contract", "عقدك"),
            data.Language.Localize($"Your contract {data.ContractId} is attached.", $"مرفق عقدك {data.ContractId}."), (data.ContractId + ".pdf", data.Pdf));
    }

    /// <summary>Promissory notes of the client's orders at the provider (the "Notes" client): a signed one pays its order.</summary>
    public class PromissoryNoteService : IPromissoryNoteService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _notes;

        public PromissoryNoteService(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _notes = clients.CreateClient("Notes");
        }

        private Task<Dictionary<string, JsonElement>> Notes(HttpMethod method, string path, object body = null) => _notes.Call<Dictionary<string, JsonElement>>("Notes", method, path, body);

        public async Task<PromissoryNoteResponse> CreatePromissoryNote(PromissoryNoteDTO request, int clientId)
        {
            var order = await _db.OtoOrders.FirstOrDefaultAsync(o => o.OrderId == request.OrderId && o.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (order.IsPaid)
                throw new KSAException(KSAExceptionCode.Payment.OrderNotPayable);
            var amount = request.Amount > 0 ? request.Amount : order.Amount;
            var note = await Notes(HttpMethod.Post, "", new { reference = order.OrderId, request.IdNumber, amount, request.DueDate });
            _db.PromissoryNotes.Add(new PromissoryNote { ClientId = clientId, OrderId = order.Id, ExternalId = note["id"].GetString(), Amount = amount, DueDate = request.DueDate, Status = note["status"].GetString() });
            await _db.SaveChangesAsync();
            return new PromissoryNoteResponse { NoteId = note["id"].GetString(), Status = note["status"].GetString(), SignUrl = note["signUrl"].GetString() };
        }

        private async Task<T> Update<T>(PromissoryNoteStatusRequest request, int clientId, HttpMethod method, string action) where T : CheckStatusResponse, new()
        {
            var note = await _db.PromissoryNotes.FirstOrDefaultAsync(n => n.ExternalId == request.NoteId && n.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            note.Status = (await Notes(method, Uri.EscapeDataString(note.ExternalId) + action))["status"].GetString();
            if (note.Status == "Signed")
                (await _db.OtoOrders.FindAsync(note.OrderId)).IsPaid = true;
            await _db.SaveChangesAsync();
            return new T { NoteId = note.ExternalId, Status = note.Status };
        }

        public Task<CheckStatusResponse> CheckPromissoryNoteStatus(PromissoryNoteStatusRequest request, int clientId) => Update<CheckStatusResponse>(request, clientId, HttpMethod.Get, "");

        public Task<ResultStatusDTO> CancelPromissoryNote(PromissoryNoteStatusRequest request, int clientId) => Update<ResultStatusDTO>(request, clientId, HttpMethod.Post, "/cancel");
    }

    /// <summary>International top-up through a provider's catalogue and transactions (the "Ding" or "DTone" client); a refusal becomes the provider's name and code.</summary>
    public abstract class TopUpServiceBase
    {
        protected readonly TorroRexOperationsDB _db;
        private readonly HttpClient _provider;
        private readonly string _name;

        protected TopUpServiceBase(TorroRexOperationsDB db, IHttpClientFactory clients, string name)
        {
            _db = db;
            _provider = clients.CreateClient(name);
            _name = name;
        }

        protected Task<T> Provider<T>(HttpMethod method, string path, object body = null) => _provider.Call<T>(_name, method, path, body);

        protected Task<List<Dictionary<string, JsonElement>>> Products(string countryIso, string @operator, string kind = null) =>
            Provider<List<Dictionary<string, JsonElement>>>(HttpMethod.Get, "products?" + string.Join("&", new[] { ("countryIso", countryIso), ("operator", @operator), ("kind", kind) }
                .Where(q => !string.IsNullOrEmpty(q.Item2)).Select(q => q.Item1 + "=" + Uri.EscapeDataString(q.Item2))));

        protected async Task<TopUpTransaction> Create(int clientId, string productCode, string number, bool confirm)
        {
            var transaction = await Provider<Dictionary<string, JsonElement>>(HttpMethod.Post, "transactions", new { productCode, number, reference = Guid.NewGuid().ToString("N") });
            var topUp = new TopUpTransaction
            {
                Provider = _name, ClientId = clientId, ProductCode = productCode, Number = number, ProviderTransactionId = transaction["id"].GetInt64(), Price = transaction["price"].GetDecimal(),
                Status = transaction["status"].GetString(), CreatedAt = DateTime.UtcNow
            };
            _db.TopUpTransactions.Add(topUp);
            await _db.SaveChangesAsync();
            return confirm ? await Confirm(topUp) : topUp;
        }

        protected async Task<TopUpTransaction> Confirm(TopUpTransaction topUp)
        {
            (topUp.Status, topUp.Confirmed) = ((await Provider<Dictionary<string, JsonElement>>(HttpMethod.Post, $"transactions/{topUp.ProviderTransactionId}/confirm"))["status"].GetString(), true);
            await _db.SaveChangesAsync();
            return topUp;
        }

        protected async Task<TopUpTransaction> Transaction(long id, int clientId) =>
            await _db.TopUpTransactions.FirstOrDefaultAsync(t => t.Id == id && t.Provider == _name && t.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        /// <summary>A transaction's status, as the provider has it now; the client's own only.</summary>
        protected async Task<TopUpTransaction> Status(long id, int clientId)
        {
            var topUp = await Transaction(id, clientId);
            topUp.Status = (await Provider<Dictionary<string, JsonElement>>(HttpMethod.Get, $"transactions/{topUp.ProviderTransactionId}"))["status"].GetString();
            await _db.SaveChangesAsync();
            return topUp;
        }

        protected Task<Dictionary<string, JsonElement>> LookupNumber(string number) => Provider<Dictionary<string, JsonElement>>(HttpMethod.Get, "lookup?number=" + Uri.EscapeDataString(number));
    }

    public class DingInternationalTransferService : TopUpServiceBase, IDingInternationalTransferService
    {
        public DingInternationalTransferService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients, "Ding")
        {
        }

        private static Ding.DingProduct Product(Dictionary<string, JsonElement> p) => new Ding.DingProduct
        {
            SkuCode = p["code"].GetString(), ProviderCode = p["operator"].GetString(), CountryIso = p["countryIso"].GetString(), DisplayText = p["name"].GetString(),
            SendValue = p["price"].GetDecimal(), ReceiveValue = p["receiveValue"].GetDecimal(), ReceiveCurrency = p["receiveCurrency"].GetString(), Benefits = p["kind"].GetString()
        };

        /// <summary>A top-up sent at once to the operator.</summary>
        public async Task<Ding.TransactionResponseDto> SendTransfer(Ding.CreateTransactionRequestDto request, int clientId, ServiceLanguage language)
        {
            var topUp = await Create(clientId, request.SkuCode, request.AccountNumber, true);
            return new Ding.TransactionResponseDto { TransactionId = topUp.Id, SkuCode = topUp.ProductCode, AccountNumber = topUp.Number, SendValue = topUp.Price, Status = topUp.Status };
        }

        /// <summary>The products of the number's operator (or of the countries and providers asked for), with the benefits asked for.</summary>
        public async Task<Ding.ProductResponseDto> GetAllProducts(string accountNumber, string countryIsos, string providerCodes, string benefits, ServiceLanguage language)
        {
            var providers = providerCodes?.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList()
                ?? (accountNumber == null ? null : (await Lookup(accountNumber)).ProviderCodes);
            var countries = countryIsos?.Split(',', StringSplitOptions.RemoveEmptyEntries);
            return new Ding.ProductResponseDto
            {
                Items = (await Products(null, null)).Select(Product).Where(p => (providers == null || providers.Contains(p.ProviderCode)) && (countries == null || countries.Contains(p.CountryIso))
                    && (benefits == null || p.Benefits == benefits)).ToList()
            };
        }

        public async Task<Ding.RegionDto> GetRegions(string countryCode) =>
            new Ding.RegionDto { Regions = await Provider<List<string>>(HttpMethod.Get, "regions?countryIso=" + Uri.EscapeDataString(countryCode ?? "")) };

        public async Task<Ding.LookupResponseDTO> Lookup(string accountNumber)
        {
            var found = await LookupNumber(accountNumber);
            return new Ding.LookupResponseDTO
            {
                AccountNumber = accountNumber, CountryIso = found["countryIso"].GetString(), ProviderCodes = found["operators"].EnumerateArray().Select(o => o.GetProperty("code").GetString()).ToList()
            };
        }

        public async Task<Ding.DingTransactionStatus> CheckTransactionStatus(long transactionId, int clientId)
        {
            var topUp = await Status(transactionId, clientId);
            return new Ding.DingTransactionStatus { TransactionId = topUp.Id, Status = topUp.Status };
        }

        public async Task<Ding.VouchersResponseDto> GetVouchersList(string countryCode, string selectedProvider, ServiceLanguage language) =>
            new Ding.VouchersResponseDto { Items = (await Products(countryCode, selectedProvider, "Voucher")).Select(Product).ToList() };
    }

    public class InternationalTransferService : TopUpServiceBase, IInternationalTransferService
    {
        public InternationalTransferService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients, "DTone")
        {
        }

        public async Task<DTone.LookupResponseDTO> Lookup(DTone.LookupRequestDTO request)
        {
            var found = await LookupNumber(request.MobileNumber);
            return new DTone.LookupResponseDTO
            {
                MobileNumber = request.MobileNumber, CountryIso = found["countryIso"].GetString(),
                Operators = found["operators"].EnumerateArray().Select(o => new DTone.DToneOperator { Id = o.GetProperty("code").GetString(), Name = o.GetProperty("name").GetString() }).ToList()
            };
        }

        public async Task<DTone.ProductResponseDto> GetAllProducts(DTone.ProductsRequest request) => new DTone.ProductResponseDto
        {
            Products = (await Products(request.CountryIso, request.OperatorId)).Select(p => new DTone.DToneProduct
            {
                Id = p["code"].GetString(), Name = p["name"].GetString(), Price = p["price"].GetDecimal(), ReceiveValue = p["receiveValue"].GetDecimal(), ReceiveCurrency = p["receiveCurrency"].GetString()
            }).ToList()
        };

        /// <summary>A top-up held at the provider until the client confirms it.</summary>
        public async Task<DTone.TransactionResponseDto> CreateTransaction(DTone.CreateTransactionRequest request, int clientId, ServiceLanguage language)
        {
            var topUp = await Create(clientId, request.ProductId, request.MobileNumber, false);
            return new DTone.TransactionResponseDto { TransactionId = topUp.Id, ProductId = topUp.ProductCode, Price = topUp.Price, Status = topUp.Status };
        }

        public async Task<DTone.ConfirmationTransactionDTO> ConfirmTansaction(long transactionId, int clientId)
        {
            var topUp = await Confirm(await Transaction(transactionId, clientId));
            return new DTone.ConfirmationTransactionDTO { TransactionId = topUp.Id, Status = topUp.Status, Confirmed = topUp.Confirmed };
        }

        public async Task<DTone.TransactionStatus> CheckTransactionStatus(long transactionId, int clientId)
        {
            var topUp = await Status(transactionId, clientId);
            return new DTone.TransactionStatus { TransactionId = topUp.Id, Status = topUp.Status };
        }
    }
}
