using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A card payment at the gateway, of an order or of a recurring payment.</summary>
    public class Payment : IEntity
    {
        public int Id { get; set; }
        public int? ClientId { get; set; }
        public int? OrderId { get; set; }
        public int? RecurringPaymentId { get; set; }
        public string CheckoutId { get; set; }
        public string GatewayPaymentId { get; set; }
        public string EntityId { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public DeviceType DeviceType { get; set; }
        public PaymentStatus Status { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>Money to give back for a payment that came for an order already paid or cancelled; retried by a job.</summary>
    public class Refund : IEntity
    {
        public int Id { get; set; }
        public int PaymentId { get; set; }
        public Payment Payment { get; set; }
        public decimal Amount { get; set; }
        public QueueStatus Status { get; set; }
        public int RetryCount { get; set; }
        public string LastError { get; set; }
    }

    public class RecurringPayment : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Msisdn { get; set; }
        public string RegistrationId { get; set; }
        public decimal Amount { get; set; }
        public RecurringWindow DayWindow { get; set; }
        public RecurringPaymentStatus Status { get; set; }
        public DateTime? NextPaymentDate { get; set; }
        /// <summary>yyyyMM of the last month paid.</summary>
        public string LastPaidPeriod { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class EInvoice : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int OrderId { get; set; }
        public OtoOrder Order { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
        public string QrCode { get; set; }
        public DateTime IssuedAt { get; set; }
    }

    public class EContract : IEntity
    {
        public int Id { get; set; }
        public string ContractId { get; set; }
        public int OrderId { get; set; }
        public OtoOrder Order { get; set; }
        public int ClientId { get; set; }
        public ServiceLanguage Language { get; set; }
        public string FullName { get; set; }
        public string IdNumber { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public ContractStatus Status { get; set; }
        public byte[] Pdf { get; set; }
        public DateTime? GeneratedAt { get; set; }
    }

    public class PromissoryNote : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int OrderId { get; set; }
        public string ExternalId { get; set; }
        public decimal Amount { get; set; }
        public DateTime DueDate { get; set; }
        public string Status { get; set; }
    }

    /// <summary>An international top-up through one of the two providers.</summary>
    public class TopUpTransaction
    {
        public long Id { get; set; }
        public string Provider { get; set; }
        public int ClientId { get; set; }
        public string ProductCode { get; set; }
        public string Number { get; set; }
        public long ProviderTransactionId { get; set; }
        public decimal Price { get; set; }
        public string Status { get; set; }
        public bool Confirmed { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
