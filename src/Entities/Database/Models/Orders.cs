using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>An order of any kind (SIM, extra SIM, junior, SIM replacement, port-in, recharge, invoice, shop), with its delivery.</summary>
    public class OtoOrder : IEntity
    {
        public int Id { get; set; }
        public string OrderId { get; set; }
        /// <summary>The delivery partner's id of the order, for the kinds it delivers.</summary>
        public string PartnerOrderId { get; set; }
        public int? ClientId { get; set; }
        public string BoughtItemName { get; set; }
        public OrderType? Type { get; set; }
        public OrderOtoStatus Status { get; set; }
        public PickupType? DeliveryType { get; set; }
        public SimType? SimType { get; set; }
        public string MSISDN { get; set; }
        public NumberTiers? NumberTier { get; set; }
        public bool IsMNP { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Address { get; set; }
        public string ShippingNotes { get; set; }
        public string SlotId { get; set; }
        public int? ProductId { get; set; }
        public int? Quantity { get; set; }
        public decimal Amount { get; set; }
        public bool IsPaid { get; set; }
        public DateTime AddedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    /// <summary>A client's application to bring a number from another operator.</summary>
    public class PortInApplication : IEntity
    {
        public int Id { get; set; }
        public int? ClientId { get; set; }
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        public string IdNumber { get; set; }
        public PortInStatus Status { get; set; }
        public string MnpOrderId { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.OTO
{
    /// <summary>A product of the shop, delivered by the delivery partner.</summary>
    public class Product : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public decimal Price { get; set; }
        public string ImageUrl { get; set; }
        public bool IsActive { get; set; }
    }
}
