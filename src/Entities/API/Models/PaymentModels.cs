using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.HyperPayModels
{
    public class CreateHyperPayRequest
    {
        [Required]
        public string OrderId { get; set; }
    }

    /// <summary>A checkout at the gateway, for the app to show the card form with.</summary>
    public class CheckOutResponse
    {
        public string CheckoutId { get; set; }
        public string EntityId { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public PaymentStatus Status { get; set; }
    }

    public class ConfirmHyperPayRequest
    {
        [Required]
        public string CheckoutId { get; set; }
    }

    public class ConfirmHyperPayResponse
    {
        public string CheckoutId { get; set; }
        public string OrderId { get; set; }
        public PaymentStatus Status { get; set; }
        public bool IsPaid { get; set; }
    }

    /// <summary>The gateway's webhook: the notification, encrypted, in hex.</summary>
    public class CheckStatusRequest
    {
        public string EncryptedBody { get; set; }
    }

    /// <summary>What the gateway's webhook and status tell of a checkout.</summary>
    public class GatewayCheckout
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
        public string Code { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PaymentModels.DTO
{
    public class PaymentDTO
    {
        public int Id { get; set; }
        public string CheckoutId { get; set; }
        public int? OrderId { get; set; }
        public int? RecurringPaymentId { get; set; }
        public decimal Amount { get; set; }
        public PaymentStatus Status { get; set; }
        public DeviceType DeviceType { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PaymentModels.Requests
{
    /// <summary>A postpaid line's bill paid each month by card, in a window of days.</summary>
    public class RecurringPaymentRequest
    {
        [Required]
        public string Msisdn { get; set; }
        [Range(1, 100000)]
        public decimal Amount { get; set; }
        public RecurringWindow DayWindow { get; set; }
    }

    public class CompleteInitialPaymentRequest
    {
        public int RecurringPaymentId { get; set; }
    }

    public class UpdateRecurringPaymentStatus
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PaymentModels.Responses
{
    public class InitialPaymentResponse : HyperPayModels.CheckOutResponse
    {
        public int RecurringPaymentId { get; set; }
    }

    public class RecurringPaymentSummaryResponse
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        public decimal Amount { get; set; }
        public RecurringWindow DayWindow { get; set; }
        public RecurringPaymentStatus Status { get; set; }
        public string StatusName { get; set; }
        public DateTime? NextPaymentDate { get; set; }
        public string LastPaidPeriod { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SalesAppModels
{
    public class InvoiceRequest
    {
        [Required]
        public string OrderId { get; set; }
    }

    /// <summary>A tax invoice of a paid order: its VAT, and the QR code of its seller, time, total and VAT.</summary>
    public class InvoiceResponse
    {
        public string InvoiceNumber { get; set; }
        public string OrderId { get; set; }
        public decimal Amount { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
        public string QrCode { get; set; }
        public DateTime IssuedAt { get; set; }
    }

    public class InvoiceHistoryDto : InvoiceResponse
    {
        public string Description { get; set; }
    }

    public class PromissoryNoteDTO
    {
        [Required]
        public string OrderId { get; set; }
        public decimal Amount { get; set; }
        public DateTime DueDate { get; set; }
        [Required]
        public string IdNumber { get; set; }
    }

    public class PromissoryNoteStatusRequest
    {
        [Required]
        public string NoteId { get; set; }
    }

    public class CheckStatusResponse
    {
        public string NoteId { get; set; }
        public string Status { get; set; }
    }

    public class ResultStatusDTO : CheckStatusResponse
    {
    }

    public class PromissoryNoteResponse : CheckStatusResponse
    {
        public string SignUrl { get; set; }
    }
}

namespace TorroRex.Entities.API.WebParams
{
    public class InvoiceHistoryParameters : WebParameters
    {
    }
}

namespace TorroRex.Entities.API.Models.EContractModels
{
    /// <summary>The contract of an order, in the customer's words.</summary>
    public class FormEContractRequest
    {
        [Required]
        public string OrderId { get; set; }
        [Required]
        public string FullName { get; set; }
        [Required]
        public string IdNumber { get; set; }
        public string Address { get; set; }
        [EmailAddress]
        public string Email { get; set; }
    }

    public class EContractDTO : FormEContractRequest
    {
        public string ContractId { get; set; }
        public ServiceLanguage Language { get; set; }
        public ContractStatus Status { get; set; }
        public DateTime? GeneratedAt { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.DingModels
{
    public class CreateTransactionRequestDto
    {
        [Required]
        public string SkuCode { get; set; }
        [Required]
        public string AccountNumber { get; set; }
    }

    public class TransactionResponseDto
    {
        public long TransactionId { get; set; }
        public string SkuCode { get; set; }
        public string AccountNumber { get; set; }
        public decimal SendValue { get; set; }
        public string Status { get; set; }
    }

    public class DingProduct
    {
        public string SkuCode { get; set; }
        public string ProviderCode { get; set; }
        public string CountryIso { get; set; }
        public string DisplayText { get; set; }
        public decimal SendValue { get; set; }
        public decimal ReceiveValue { get; set; }
        public string ReceiveCurrency { get; set; }
        public string Benefits { get; set; }
    }

    public class ProductResponseDto
    {
        public List<DingProduct> Items { get; set; }
    }

    public class VouchersResponseDto : ProductResponseDto
    {
    }

    public class RegionDto
    {
        public List<string> Regions { get; set; }
    }

    public class LookupResponseDTO
    {
        public string AccountNumber { get; set; }
        public string CountryIso { get; set; }
        public List<string> ProviderCodes { get; set; }
    }

    public class DingTransactionStatus
    {
        public long TransactionId { get; set; }
        public string Status { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.DToneModels
{
    public class LookupRequestDTO
    {
        [Required]
        public string MobileNumber { get; set; }
    }

    public class DToneOperator
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class LookupResponseDTO
    {
        public string MobileNumber { get; set; }
        public string CountryIso { get; set; }
        public List<DToneOperator> Operators { get; set; }
    }

    public class ProductsRequest
    {
        public string OperatorId { get; set; }
        public string CountryIso { get; set; }
    }

    public class DToneProduct
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal ReceiveValue { get; set; }
        public string ReceiveCurrency { get; set; }
    }

    public class ProductResponseDto
    {
        public List<DToneProduct> Products { get; set; }
    }

    public class CreateTransactionRequest
    {
        [Required]
        public string ProductId { get; set; }
        [Required]
        public string MobileNumber { get; set; }
    }

    public class TransactionStatus
    {
        public long TransactionId { get; set; }
        public string Status { get; set; }
    }

    public class TransactionResponseDto : TransactionStatus
    {
        public string ProductId { get; set; }
        public decimal Price { get; set; }
    }

    public class ConfirmationTransactionDTO : TransactionStatus
    {
        public bool Confirmed { get; set; }
    }
}
