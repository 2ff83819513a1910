using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    public class PromoCodeBatch : IEntity
    {
        public int Id { get; set; }
        public string BatchName { get; set; }
        public string Prefix { get; set; }
        public PromoCodeUsageContext Context { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>A plan discount of a batch (BatchId) or of a pool (PoolId).</summary>
    public class PromoCodePlan : IEntity
    {
        public int Id { get; set; }
        public int? BatchId { get; set; }
        public int? PoolId { get; set; }
        public int PlanId { get; set; }
        public decimal DiscountPercentage { get; set; }
        public bool IsActive { get; set; }
    }

    public class PromoCodePool : IEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public PromoCodeUsageContext Context { get; set; }
        public int MaxUses { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>A code in use: a batch's single code (BatchId), or one client's use of a pool's code (PoolId).</summary>
    public class GeneratedPromoCode : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int? BatchId { get; set; }
        public int? PoolId { get; set; }
        public PromoCodeStatus Status { get; set; }
        public int? ClientId { get; set; }
        public string PhoneNumber { get; set; }
        public int? PlanId { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }

    public class Promotion : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string OfferingId { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class PromotionRedemption : IEntity
    {
        public int Id { get; set; }
        public int PromotionId { get; set; }
        public Promotion Promotion { get; set; }
        public string Msisdn { get; set; }
        public int ClientId { get; set; }
        public PromoCodeStatus Status { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A code that takes an amount off a new client's order; a code is used once.</summary>
    public class AcquisitionPromoCode : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Prefix { get; set; }
        public decimal DiscountAmount { get; set; }
        public int? ClientId { get; set; }
        public int? OrderId { get; set; }
        public decimal AppliedAmount { get; set; }
    }

    /// <summary>The referral code of a number.</summary>
    public class ClientReferralCode : IEntity
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        public string Code { get; set; }
    }

    /// <summary>A referral code applied to another client's order, and the discount it gave.</summary>
    public class ReferralCodeLog : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string ReferrerMsisdn { get; set; }
        public int RefereeClientId { get; set; }
        public int OrderId { get; set; }
        public decimal Discount { get; set; }
        public PromoCodeStatus Status { get; set; }
        public DateTime Date { get; set; }
    }

    public class ReferralCodeTerms : IEntity
    {
        public int Id { get; set; }
        public string TermsEn { get; set; }
        public string TermsAr { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal RewardAmount { get; set; }
    }
}
