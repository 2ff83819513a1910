using System;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.OTOModels.DTO
{
    /// <summary>An order as the portal sees it.</summary>
    public class OtoOrderDTO : OrderModels.OrderDetailedMobileView, IEntity
    {
        public int? ClientId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public OrderType? Type { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    public class SimDTO
    {
        public string Msisdn { get; set; }
        public string IccId { get; set; }
        public DateTime? ActivationDate { get; set; }
    }

    /// <summary>The delivery partner's health: "ok" when it serves.</summary>
    public class OtoHealthCheckDTO
    {
        public string Status { get; set; }
    }

    public class OrderListMobileView
    {
        public int Id { get; set; }
        public string OrderId { get; set; }
        public string BoughtItemName { get; set; }
        public string MSISDN { get; set; }
        public OrderOtoStatus Status { get; set; }
        public decimal Amount { get; set; }
        public bool IsPaid { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class TimeSlotDTO
    {
        public string Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class CheckCoverageDTO
    {
        public bool Covered { get; set; }
        public int? CityId { get; set; }
        public string City { get; set; }
    }

    public class CityDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
    }

    /// <summary>An order as the delivery partner keeps it.</summary>
    public class PartnerOrder
    {
        public string PartnerOrderId { get; set; }
        public string Reference { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Address { get; set; }
        public string SlotId { get; set; }
        public string[] Items { get; set; }
        public string CallbackUrl { get; set; }
        public string Status { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OTOModels.RequestModels
{
    public class CoordinatesModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class CheckCoverageModel : CoordinatesModel
    {
    }

    public class OTOCitiesPaging : WebParameters
    {
    }

    public class OTOProductsPaging : WebParameters
    {
    }

    /// <summary>The delivery partner's report of an order's new status (new, outForDelivery, delivered, cancelled).</summary>
    public class UpdateOrderModel
    {
        [Required]
        public string OrderId { get; set; }
        public string PartnerOrderId { get; set; }
        [Required]
        public string Status { get; set; }
    }

    /// <summary>Where and when to deliver.</summary>
    public class DeliveryDetails : CoordinatesModel
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string ShippingNotes { get; set; }
        /// <summary>One of the available time slots; the first free one when empty.</summary>
        public string SlotId { get; set; }
    }

    /// <summary>An order of a SIM card: for a new line the MSISDN is the picked number, for the other kinds the line it is for.</summary>
    public class SimOrderModel
    {
        [Required]
        public string MSISDN { get; set; }
        public bool IsMNP { get; set; }
        public NumberTiers NumberTier { get; set; }
        public SimType SimType { get; set; }
        public DeliveryDetails Details { get; set; }
    }

    public class CreateDeliveryOrderModel : SimOrderModel
    {
        /// <summary>SIM, ExtraSIM, BlueJunior or SimReplacement.</summary>
        [Required]
        public string ItemToBeDeliveredName { get; set; }
    }

    public class CreateExtraSimOrderModel : CreateDeliveryOrderModel
    {
        public CreateExtraSimOrderModel(CreateDeliveryOrderModel order) => Mapster.TypeAdapter.Adapt(order, this);
    }

    public class CreateBlueJuniorOrderModel : CreateDeliveryOrderModel
    {
        public CreateBlueJuniorOrderModel(CreateDeliveryOrderModel order) => Mapster.TypeAdapter.Adapt(order, this);
    }

    public class CreateSimReplacmentModel : CreateDeliveryOrderModel
    {
        public CreateSimReplacmentModel(CreateDeliveryOrderModel order) => Mapster.TypeAdapter.Adapt(order, this);
    }

    /// <summary>A SIM card for a number coming from another operator.</summary>
    public class CreatePortInOrderModel : SimOrderModel
    {
    }

    public class CreateERechargeOrderModel
    {
        public string PhoneNumber { get; set; }
        public int DenominationId { get; set; }
        public string Email { get; set; }
    }

    public class RechargeOrderModel
    {
        public string PhoneNumber { get; set; }
        public decimal Amount { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A payment of a postpaid line's bill.</summary>
    public class CreateInvoiceOrderModel
    {
        public string PhoneNumber { get; set; }
        public decimal Amount { get; set; }
    }

    public class CreateShopOrderModel
    {
        public int ProductId { get; set; }
        public int Quantity { get; set; } = 1;
        public DeliveryDetails Details { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OrderModels
{
    public class SimOrderView : OTOModels.DTO.OrderListMobileView
    {
        public string PartnerOrderId { get; set; }
        public string SlotId { get; set; }
    }

    public class OrderDetailedMobileView : SimOrderView
    {
        public string StatusName { get; set; }
        public NumberTiers? NumberTier { get; set; }
        public SimType? SimType { get; set; }
        public bool IsMNP { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
    }

    public class ERechargeOrderView : OTOModels.DTO.OrderListMobileView
    {
        public string Email { get; set; }
    }

    public class ERechargeOrderDetails : ERechargeOrderView
    {
        public string StatusName { get; set; }
    }

    public class InvoiceOrderView : OTOModels.DTO.OrderListMobileView
    {
    }

    public class InvoiceOrderDetails : InvoiceOrderView
    {
        public string StatusName { get; set; }
    }

    public class ShopOrderView : SimOrderView
    {
        public int ProductId { get; set; }
        public int Quantity { get; set; }
    }

    public class ShopOrderDetails : ShopOrderView
    {
        public string ProductName { get; set; }
        public string StatusName { get; set; }
    }

    public class OrderStatusView
    {
        public string OrderId { get; set; }
        public OrderOtoStatus Status { get; set; }
        public string StatusName { get; set; }
    }

    /// <summary>Another picked number for an unpaid SIM order.</summary>
    public class ChangeMsisdnRequest
    {
        [Required]
        public string OrderId { get; set; }
        [Required]
        public string Msisdn { get; set; }
        public NumberTiers NumberTier { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ProductModels
{
    public class CreateProductRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public decimal Price { get; set; }
        public string ImageUrl { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateProductRequest : CreateProductRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class ProductDTO : UpdateProductRequest
    {
    }

    public class ProductView
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string ImageUrl { get; set; }
    }

    public class DetailedProduct : ProductView
    {
        public string Description { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Portability
{
    public class SubmitPortInApplication
    {
        [Required]
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        [Required]
        public string IdNumber { get; set; }
    }

    public class NumberPortingApplicationResponse
    {
        public int ApplicationId { get; set; }
        public PortInStatus Status { get; set; }
    }

    public class PortInApplicationDTO : NumberPortingApplicationResponse
    {
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        public string StatusName { get; set; }
        public string MnpOrderId { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class RequestPortInRequest
    {
        public int ApplicationId { get; set; }
    }

    public class SubmitPortInResponseDTO : NumberPortingApplicationResponse
    {
        public string MnpOrderId { get; set; }
    }
}
