using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A number a client blocks from calling one of its lines, for good or until a time.</summary>
    public class CallScreenBlacklist : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Msisdn { get; set; }
        public string BlockedNumber { get; set; }
        public bool IsBlockedPermanently { get; set; }
        public DateTime? BlockedUntil { get; set; }
    }

    /// <summary>A kind of call screening, or a country whose calls can be blocked: each is an add-on offering in the billing system.</summary>
    public class ScreeningOption : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string OfferId { get; set; }
        public bool IsCountry { get; set; }
    }

    /// <summary>A free unit that clients may share with other numbers, between a least and a most amount; deleted softly.</summary>
    public class SharedBenefit : IEntity, IAudited
    {
        public int Id { get; set; }
        public int FreeUnitId { get; set; }
        public FreeUnit FreeUnit { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MaxAmount { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    /// <summary>An amount of a free unit one number shared with another.</summary>
    public class SharedBenefitHistory : IEntity
    {
        public int Id { get; set; }
        public string Donor { get; set; }
        public string Transferee { get; set; }
        public int FreeUnitId { get; set; }
        public FreeUnit FreeUnit { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }

    public class LineTerminationReason : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    /// <summary>A line a client cancelled, and why.</summary>
    public class LineTermination : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Msisdn { get; set; }
        public int ReasonId { get; set; }
        public string Comment { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A junior line to join to, or take off, its parent's package in the billing system: the Blue jobs' queue.</summary>
    public class JuniorPackageRequest : IEntity
    {
        public int Id { get; set; }
        public string ParentMsisdn { get; set; }
        public string JuniorMsisdn { get; set; }
        public string OfferingId { get; set; }
        public JuniorPackageOperation Operation { get; set; }
        public QueueStatus Status { get; set; }
        public int Retries { get; set; }
        public string LastError { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
