using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.Plan;

namespace TorroRex.Entities.API.Models.PlanModels
{
    /// <summary>An offering of the billing system a plan can be made for.</summary>
    public class OfferingDTO
    {
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
        public decimal Fee { get; set; }
        public PaymentType? PaymentType { get; set; }
        public string PackageId { get; set; }
    }

    /// <summary>A plan's own fields; its package id, fee and payment type come from its offering.</summary>
    public class PlanRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        [Required]
        public string OfferingId { get; set; }
        public int? PlanCategoryId { get; set; }
        public bool IsOnboarding { get; set; }
        public bool IsActive { get; set; }
    }

    public class PlanView : PlanRequest, IEntity
    {
        public int Id { get; set; }
        /// <summary>The name in the client's language.</summary>
        public string Name { get; set; }
        public string PackageId { get; set; }
        public decimal Price { get; set; }
        public PaymentType? PaymentType { get; set; }
    }

    public class CreateSecondaryPlanRequest : PlanRequest
    {
        public PlanType PlanType { get; set; }
        public int UserId { get; set; }
    }

    public class UpdateSecondaryPlanRequest : CreateSecondaryPlanRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class SecondaryPlanDTO : PlanView
    {
        public PlanType PlanType { get; set; }
    }

    public class SecondaryPlanGridView : SecondaryPlanDTO
    {
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.PrimaryPlans
{
    public class CreatePrimaryPlanRequest : PlanRequest
    {
        public bool IsBlue { get; set; }
        public int? UserId { get; set; }
    }

    public class UpdatePrimaryPlanRequest : CreatePrimaryPlanRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class PrimaryPlanGridView : PlanView
    {
        public bool IsBlue { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.Base
{
    public class CheckClientBalanceRequest
    {
        public bool IsPrimaryPlan { get; set; } = true;
        public string Msisdn { get; set; }
        public string OfferingId { get; set; }
        public decimal? DiscountedSecondaryPlanPrice { get; set; }
    }

    /// <summary>Whether a line's balance pays for an offering: a postpaid line is billed, a prepaid one needs the price.</summary>
    public class ClientBalanceDetail
    {
        public string Msisdn { get; set; }
        public PaymentType PaymentType { get; set; }
        public decimal Balance { get; set; }
        public decimal Price { get; set; }
        public bool IsBalanceEnough { get; set; }
        public decimal MissingAmount { get; set; }
    }

    public class PlanSubscriptionDetailsRequest
    {
        public string Msisdn { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.Mobile
{
    public class PrimaryPlansResponse
    {
        public string CurrentOfferingId { get; set; }
        public PaymentType? PaymentType { get; set; }
        public List<PrimaryPlans.PrimaryPlanGridView> Plans { get; set; }
    }

    public class OnBoardingPrimaryPlanRequest
    {
        public int? clientId { get; set; }
        public PaymentType? PaymentType { get; set; }
    }

    public class AddonsMobile : SecondaryPlanDTO
    {
        public bool IsPurchased { get; set; }
    }

    public class RoamingPlansMobile : AddonsMobile
    {
    }

    public class SecondaryPlansResponse
    {
        public List<SecondaryPlanDTO> Plans { get; set; }
    }

    /// <summary>A plan's details, with the promo code asked with and the price it gives.</summary>
    public class PrimaryPlanDetailsDto : PrimaryPlans.PrimaryPlanGridView
    {
        public string Description { get; set; }
        public string PromoCode { get; set; }
        public decimal DiscountedPrice { get; set; }
    }

    public class SecondaryPlanDetailsDto : SecondaryPlanDTO
    {
        public string Description { get; set; }
        public string PromoCode { get; set; }
        public decimal DiscountedPrice { get; set; }
    }

    /// <summary>A line's primary offering, its plan, and what is left of its free units.</summary>
    public class PrimaryPlanSubscribtionDetail
    {
        public string Msisdn { get; set; }
        public string OfferingId { get; set; }
        public string PlanName { get; set; }
        public decimal Price { get; set; }
        public string PaymentType { get; set; }
        public DateTime ActivationDate { get; set; }
        public List<HuaweiModels.FreeUnitBalanceDTO> FreeUnits { get; set; }
    }

    /// <summary>What a change of payment type to an offering costs, and whether bills are left to pay first.</summary>
    public class ChangePaymentTypeBalanceDetail
    {
        public string Msisdn { get; set; }
        public string FromPaymentType { get; set; }
        public PaymentType? ToPaymentType { get; set; }
        public string OfferingId { get; set; }
        public decimal Fee { get; set; }
        public decimal Balance { get; set; }
        public decimal DueAmount { get; set; }
        public bool CanChange { get; set; }
    }

    public class RetentionOfferDTO
    {
        public int Id { get; set; }
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public DateTime ExpiryDate { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.Categories
{
    public class CategoryDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.AlhilalJunior
{
    public class JuniorPopupRspDto
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }
}

namespace TorroRex.Entities.API.WebParams
{
    public class PrimaryPlanParameters : WebParameters
    {
        public string NameEn { get; set; }
        public PaymentType? PaymentType { get; set; }
        public bool? IsBlue { get; set; }
        public bool? IsActive { get; set; }
    }

    public class SecondaryPlanParameters : WebParameters
    {
        public string NameEn { get; set; }
        public PaymentType? PaymentType { get; set; }
        public bool? IsActive { get; set; }
    }
}
