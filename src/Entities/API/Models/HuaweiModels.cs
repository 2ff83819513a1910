using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.HuaweiModels
{
    public class QueryBalanceRequest
    {
        public string PhoneNumber { get; set; }
    }

    /// <summary>A free unit's allowance, named in the client's language.</summary>
    public class FreeUnitBalanceDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string MeasureUnit { get; set; }
        public decimal Total { get; set; }
        public decimal Used { get; set; }
        public decimal Remaining { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    public class AccountBalanceAndFreeUnitDTO
    {
        public string Msisdn { get; set; }
        public string PaymentType { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        public List<FreeUnitBalanceDTO> FreeUnits { get; set; }
    }

    /// <summary>An amount to move from the caller's balance to another prepaid number.</summary>
    public class TransferBalanceRequest
    {
        [Required]
        public string ReceiverPhoneNumber { get; set; }
        public decimal Amount { get; set; }
    }

    public class PurchasedOfferingDTO
    {
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public decimal Fee { get; set; }
        public DateTime? EffectiveDate { get; set; }
    }

    public class AllSubscriptions
    {
        public PurchasedOfferingDTO Primary { get; set; }
        public List<PurchasedOfferingDTO> Supplementary { get; set; }
    }

    public class UnbilledAmountRequest
    {
        public string PhoneNumber { get; set; }
        public PaymentType PaymentType { get; set; }
    }

    /// <summary>What a line owes: its unpaid bills and, for postpaid, this cycle's charges so far.</summary>
    public class DueBalanceDTO
    {
        public string Msisdn { get; set; }
        public PaymentType PaymentType { get; set; }
        public decimal DueAmount { get; set; }
        public decimal UnbilledAmount { get; set; }
        public DateTime? DueDate { get; set; }
    }

    public class QueryInvoiceRequest : UnbilledAmountRequest
    {
        public int ClientId { get; set; }
    }

    public class QueryCDRRequest : UnbilledAmountRequest
    {
        public string BillCycleId { get; set; }
    }

    public class BillDTO
    {
        public string BillCycleId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public bool Paid { get; set; }
    }

    public class BillHistoryResponseDTO
    {
        public List<BillDTO> Bills { get; set; }
    }

    public class BillItemDTO
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class BillDetailsResponseDTO : BillDTO
    {
        public List<BillItemDTO> Items { get; set; }
    }

    public class BillFileRequest
    {
        [Required]
        public string PhoneNumber { get; set; }
        [Required]
        public string BillCycleId { get; set; }
    }

    /// <summary>A bill as a CSV file, kept in the bill folder and sent in base64.</summary>
    public class BillFileResponse
    {
        public string FileName { get; set; }
        public string Content { get; set; }
    }

    public class CustomerInformationDTO
    {
        public string CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IdType { get; set; }
        public string IdNumber { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
    }

    public class QuerySIMStatusDTO
    {
        public string IccId { get; set; }
        public string Status { get; set; }
        public string Msisdn { get; set; }
        public string SimType { get; set; }
    }

    public class AvailableNumberDTO
    {
        public string Msisdn { get; set; }
        public NumberTiers Tier { get; set; }
        public decimal Price { get; set; }
    }

    public class QueryAvailableNumbersDTO
    {
        public List<AvailableNumberDTO> Numbers { get; set; }
    }

    public class QueryOperateMsisdnDTO
    {
        public string Msisdn { get; set; }
        public string Status { get; set; }
    }

    public class RechargeModel
    {
        public string PhoneNumber { get; set; }
        public decimal Amount { get; set; }
    }

    public class RechargeDTO
    {
        public string TransactionId { get; set; }
        public string Msisdn { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
    }

    public class RechargeVoucherModel
    {
        public string PhoneNumber { get; set; }
        [Required]
        public string VoucherPin { get; set; }
    }

    public class RechargeVoucherDTO : RechargeDTO
    {
    }

    public class RechargeLogModel
    {
        public string PhoneNumber { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
    }

    public class RechargeLogEntryDTO
    {
        public string TransactionId { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public string Channel { get; set; }
    }

    public class ChangeSubscriberInformation
    {
        public string PhoneNumber { get; set; }
        public string Language { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
    }

    public class QuerySubscriberAllInformationRequest
    {
        public string PhoneNumber { get; set; }
    }

    /// <summary>The items of an order whose one-off fees are asked for, by their billing system ids.</summary>
    public class CalOneOffFeeRequest
    {
        public string PhoneNumber { get; set; }
        public bool IsMNP { get; set; }
        public string VasPackageUniqueId { get; set; }
        public decimal? DiscountPercentage { get; set; }
        public string VasRechargeUniqueId { get; set; }
        public string ChollaTopUpUniqueId { get; set; }
        public string ItemToBeDeliveredUniqueId { get; set; }
        public string ItemToBeDeliveredName { get; set; }
        public decimal? discountAmount { get; set; }
        public string prepaidPlanUniqueId { get; set; }
        public string contractPlanUniqueId { get; set; }
    }

    public class AvailableOfferingDTO
    {
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public decimal Fee { get; set; }
        public string PaymentType { get; set; }
    }

    public class SupplementaryOfferingDTO : AvailableOfferingDTO
    {
        public string PackageId { get; set; }
    }

    public class ChangePrimaryOfferingResponse
    {
        public class SubscriptionInNewPlanResponse
        {
            public string OrderId { get; set; }
            public string OfferingId { get; set; }
            public string Status { get; set; }
        }
    }

    public class ChangeSupplementaryOfferingResponseDTO : ChangePrimaryOfferingResponse.SubscriptionInNewPlanResponse
    {
    }

    public class CancelOffering
    {
        public string PhoneNumber { get; set; }
        [Required]
        public string OfferingId { get; set; }
    }

    public class ValidateChangePaymentTypeRequest
    {
        public string PhoneNumber { get; set; }
        public PaymentType PaymentType { get; set; }
    }

    /// <summary>A new payment type with the primary offering the line takes with it.</summary>
    public class ChangePaymentTypeRequest : ValidateChangePaymentTypeRequest
    {
        [Required]
        public string OfferingId { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OfferModels.Requests
{
    public class ChangeOfferingRequest
    {
        public string PhoneNumber { get; set; }
        [Required]
        public string OfferingId { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SimUsageModels
{
    public class SimUsageFilterRequest
    {
        public string MSISDN { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }

    public class QueryCDRResponseDTO
    {
        public string Type { get; set; }
        public string Destination { get; set; }
        public DateTime Start { get; set; }
        public decimal Quantity { get; set; }
        public decimal Charge { get; set; }
    }

    public class SimUsageResponse
    {
        public string Msisdn { get; set; }
        public List<QueryCDRResponseDTO> Records { get; set; }
        public decimal TotalCharge { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OrderSummaryModels
{
    public class OrderSummaryItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Fee { get; set; }
    }

    /// <summary>An order's one-off fees with VAT.</summary>
    public class OrderSummaryResponse
    {
        public List<OrderSummaryItem> Items { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.MappingModels
{
    public class NumberCategoryMobileDTO
    {
        public NumberTiers Tier { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>The number tiers a plan offers, with their prices, in the client's language.</summary>
    public class NumberCategoryMobileResponseDTO
    {
        public List<NumberCategoryMobileDTO> Tiers { get; set; }
    }
}
