using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorroRex.Entities.Database.Models.SubscriberServices
{
    /// <summary>All the billing system holds of a subscriber: customer, account, offerings, balance, free units, usage, bills and recharges.</summary>
    [XmlRoot("Subscriber"), XmlType("Subscriber")]
    public class QuerySubAllInfoRspMsg
    {
        public string Msisdn { get; set; }
        public string SubscriberId { get; set; }
        public string CustomerId { get; set; }
        public string AccountId { get; set; }
        public string Status { get; set; }
        public string Language { get; set; }
        public string PaymentType { get; set; }
        public string PrimaryOfferingId { get; set; }
        public DateTime ActivationDate { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        public BssCustomer Customer { get; set; }
        public List<BssPurchasedOffering> Supplementary { get; set; }
        public List<BssFreeUnit> FreeUnits { get; set; }
        public List<BssUsageRecord> Usage { get; set; }
        public List<BssBill> Bills { get; set; }
        public List<BssRecharge> Recharges { get; set; }
    }

    [XmlType("Customer")]
    public class BssCustomer
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IdType { get; set; }
        public string IdNumber { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
    }

    [XmlType("PurchasedOffering")]
    public class BssPurchasedOffering
    {
        public string OfferingId { get; set; }
        public DateTime EffectiveDate { get; set; }
    }

    [XmlType("FreeUnit")]
    public class BssFreeUnit
    {
        public string Code { get; set; }
        public decimal Total { get; set; }
        public decimal Used { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    [XmlType("UsageRecord")]
    public class BssUsageRecord
    {
        public string Type { get; set; }
        public string Destination { get; set; }
        public DateTime Start { get; set; }
        public decimal Quantity { get; set; }
        public decimal Charge { get; set; }
    }

    [XmlType("Bill")]
    public class BssBill
    {
        public string CycleId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public bool Paid { get; set; }
        public List<BssBillItem> Items { get; set; }
    }

    [XmlType("BillItem")]
    public class BssBillItem
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    [XmlType("Recharge"), XmlRoot("Recharge")]
    public class BssRecharge
    {
        public string TransactionId { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public string Channel { get; set; }
        public decimal Balance { get; set; }
    }

    /// <summary>The outcome of a change to a subscriber.</summary>
    [XmlRoot("Result")]
    public class ChangeSubInfoRspMsg
    {
        public string ResultCode { get; set; }
        public string ResultDesc { get; set; }
    }

    public class QueryEntityIdsRspMsg
    {
        public string Msisdn { get; set; }
        public string SubscriberId { get; set; }
        public string CustomerId { get; set; }
        public string AccountId { get; set; }
    }

    public class QuerySubInfoRspMsg : QueryEntityIdsRspMsg
    {
        public string Status { get; set; }
        public string Language { get; set; }
        public string PaymentType { get; set; }
        public string PrimaryOfferingId { get; set; }
        public DateTime ActivationDate { get; set; }
    }

    /// <summary>A number's port-in order.</summary>
    [XmlRoot("MnpOrder")]
    public class QueryMNPOrderRspMsg
    {
        public string OrderId { get; set; }
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>A refusal of the billing system.</summary>
    [XmlRoot("Error")]
    public class BssError
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.XMLResponses.AccountServices
{
    public class QueryAcctInfoRspMsg
    {
        public string Msisdn { get; set; }
        public string AccountId { get; set; }
        public string CustomerId { get; set; }
        public string PaymentType { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        public string Status { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.OrderServices
{
    /// <summary>An order the billing system carried out on a subscriber.</summary>
    [XmlRoot("Order")]
    public class RetrieveOrderRspMsg
    {
        public string OrderId { get; set; }
        public string Msisdn { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string Details { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated
{
    [XmlType("Offering")]
    public class BssOffering
    {
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
        public string Type { get; set; }
        public string PaymentType { get; set; }
        public decimal Fee { get; set; }
        public string PackageId { get; set; }
        [XmlArrayItem("string")]
        public List<string> CompatiblePrimary { get; set; }
    }

    [XmlType("Sim"), XmlRoot("Sim")]
    public class BssSim
    {
        public string IccId { get; set; }
        public string Status { get; set; }
        public string Msisdn { get; set; }
        public string SimType { get; set; }
        public string ActivationCode { get; set; }
    }

    /// <summary>A SIM card to activate: a new line (New), an extra SIM or a junior line of a parent line (ExtraSim, Junior; the number is given out), or a replacement card (Replacement).</summary>
    [XmlRoot("Activation")]
    public class BssActivation
    {
        public string Kind { get; set; }
        public string Msisdn { get; set; }
        public string ParentMsisdn { get; set; }
        public string IccId { get; set; }
        public string IdNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    [XmlType("Ticket"), XmlRoot("Ticket")]
    public class BssTicket : API.Models.HuaweiModels.TroubleTicketDetailsDTO
    {
    }

    [XmlType("Number"), XmlRoot("Number")]
    public class BssNumber
    {
        public string Msisdn { get; set; }
        public string Tier { get; set; }
        public string SimType { get; set; }
        public string Status { get; set; }
        public string PickedBy { get; set; }
    }

    [XmlType("Fee")]
    public class BssFee
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    [XmlRoot("FeeSummary")]
    public class BssFeeSummary
    {
        public List<BssFee> Items { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
    }
}
