using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.PromoCode
{
    /// <summary>A batch of single-use codes that share a prefix, for one usage context.</summary>
    public class CreateBatchRequest
    {
        [Required]
        public string BatchName { get; set; }
        [Required]
        public string Prefix { get; set; }
        public PromoCodeUsageContext Context { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class PromoCodeBatchDTO : CreateBatchRequest
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>The discount in percent that a batch's (or a pool's) codes give on a plan.</summary>
    public class AddPlanDiscountRequest
    {
        public int BatchId { get; set; }
        public int PlanId { get; set; }
        [Range(0, 100)]
        public decimal DiscountPercentage { get; set; }
    }

    public class PromoCodeBatchPlanDTO : AddPlanDiscountRequest
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
    }

    public class GenerateCodesRequest
    {
        public int BatchId { get; set; }
        [Range(1, 10000)]
        public int Count { get; set; }
    }

    public class PromoCodeExportModel
    {
        public string Code { get; set; }
        public string Batch { get; set; }
        public string Context { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class GenerateCodesResult
    {
        public int BatchId { get; set; }
        public List<string> Codes { get; set; }
        public List<PromoCodeExportModel> ExportModels { get; set; }
    }

    /// <summary>One code that many clients may use, each once, up to MaxUses in all.</summary>
    public class UpdatePoolRequest
    {
        [Required]
        public string Name { get; set; }
        public PromoCodeUsageContext Context { get; set; }
        public int MaxUses { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool IsActive { get; set; } = true;
    }

    public class CreatePoolRequest : UpdatePoolRequest
    {
        [Required]
        public string Code { get; set; }
    }

    public class PromoCodePoolDTO : CreatePoolRequest
    {
        public int Id { get; set; }
        public int Uses { get; set; }
        public string CreatedBy { get; set; }
    }

    public class AddPoolPlanRequest
    {
        public int PoolId { get; set; }
        public int PlanId { get; set; }
        [Range(0, 100)]
        public decimal DiscountPercentage { get; set; }
    }

    public class PromoCodePoolPlanDTO : AddPoolPlanRequest
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
    }

    public class ApplyPromoCodeRequest
    {
        public string Code { get; set; }
        public int PlanId { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class CancelPromoCodeRequest
    {
        public string Code { get; set; }
        public string PhoneNumber { get; set; }
    }

    /// <summary>A plan's price with a code's discount.</summary>
    public class ApplyPromoCodeResultDTO
    {
        public string Code { get; set; }
        public int PlanId { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal PriceToPay { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PromoOffersModels
{
    /// <summary>A promotion: an add-on given for free to a number that redeems its code between the dates.</summary>
    public class InsertPromotionRequest
    {
        [Required]
        public string Code { get; set; }
        [Required]
        public string OfferingId { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class RedeemPromoCodeRequest
    {
        [Required]
        public string Code { get; set; }
        public string Msisdn { get; set; }
    }

    public class PromoOfferDTO
    {
        public string Code { get; set; }
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>Applied or Redeemed for the number, else empty.</summary>
        public string Status { get; set; }
    }

    /// <summary>The number's promotions: those it applied a code for or redeemed.</summary>
    public class PromoOffersDTO
    {
        public string Msisdn { get; set; }
        public List<PromoOfferDTO> Offers { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ReferralCode.RequestModels
{
    /// <summary>A referral or acquisition code for the client's open order (its latest when no id is given).</summary>
    public class ReferralCodeReq
    {
        public string Code { get; set; }
        public string OrderId { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ReferralCode.DTO
{
    public class ReceiptField
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
    }

    /// <summary>The order's price once a code is applied or cancelled.</summary>
    public class ReferralCodeDTO
    {
        public string Code { get; set; }
        public string OrderId { get; set; }
        public string DepositText { get; set; }
        public decimal PriceToPay { get; set; }
        public List<ReceiptField> ReceiptFields { get; set; }
        public decimal Totals { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.AcquisitionPromoCode
{
    public class AcquisitionPromoCodeDTO : ReferralCode.DTO.ReferralCodeDTO
    {
    }
}

namespace TorroRex.Entities.API.Models.ReferralCode.ResponseModels
{
    public class ReferralEligibiltyRsp
    {
        public bool IsEligible { get; set; }
        public string Code { get; set; }
    }

    public class ReferralMember
    {
        public string Msisdn { get; set; }
        public string Status { get; set; }
        public DateTime Date { get; set; }
    }

    public class MembersDetailsResponse
    {
        public string Code { get; set; }
        public int Count { get; set; }
        public decimal Rewards { get; set; }
        public List<ReferralMember> Members { get; set; }
    }

    public class ReferralCodeTermsRsp
    {
        public string Terms { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal RewardAmount { get; set; }
    }
}
