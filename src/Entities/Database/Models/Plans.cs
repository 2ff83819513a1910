using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.Plan;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A plan as the app shows it, for an offering of the billing system (its package id and fee kept in step by the nightly jobs); deleted softly.</summary>
    public abstract class Plan : IEntity, IAudited
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string OfferingId { get; set; }
        public string PackageId { get; set; }
        public decimal Price { get; set; }
        public PaymentType? PaymentType { get; set; }
        public int? PlanCategoryId { get; set; }
        public PlanCategory PlanCategory { get; set; }
        public bool IsOnboarding { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    public class PrimaryPlan : Plan
    {
        public bool IsBlue { get; set; }
    }

    /// <summary>An add-on, a data add-on or a roaming plan.</summary>
    public class SecondaryPlan : Plan
    {
        public PlanType PlanType { get; set; }
    }

    /// <summary>An offer made to one number (below the line), imported from a sheet; the app shows it as a retention offer.</summary>
    public class BTLOffer : IEntity
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        public string OfferingId { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public decimal Price { get; set; }
        public DateTime ExpiryDate { get; set; }
    }
}

namespace TorroRex.Entities.Enums.Plan
{
    public enum PlanType
    {
        Addon,
        Data,
        Roaming
    }
}
