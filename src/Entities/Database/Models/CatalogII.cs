using System;
using System.Collections.Generic;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    public class StoreType : AuditedEntity
    {
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    /// <summary>A shop of the operator; its images are kept as the portal sends them.</summary>
    public class Store : AuditedEntity
    {
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int? StoreTypeId { get; set; }
        public StoreType StoreType { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string AddressEn { get; set; }
        public string AddressAr { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string PhoneNumber { get; set; }
        public string WorkingHours { get; set; }
        public string BenefitImage { get; set; }
        public string CoverImage { get; set; }
        public string IconImage { get; set; }
    }

    /// <summary>A tag of a group, shown at its position among the group's tags.</summary>
    public class Tag : AuditedEntity
    {
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Group { get; set; }
        public int Position { get; set; }
    }

    public class PlanTag : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Color { get; set; }
    }

    public class PlanCategory : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int Order { get; set; }
    }

    public class RechargeDenomination : IEntity
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public string LabelEn { get; set; }
        public string LabelAr { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>An amount a client may transfer from its balance to another line.</summary>
    public class TransferDenomination : IEntity
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>The roaming rates in a country.</summary>
    public class RoamingTariff : AuditedEntity
    {
        public int CountryId { get; set; }
        public Country Country { get; set; }
        public string Zone { get; set; }
        public decimal OutgoingCallRate { get; set; }
        public decimal IncomingCallRate { get; set; }
        public decimal SmsRate { get; set; }
        public decimal DataRate { get; set; }
    }

    /// <summary>The one page about roaming that the app shows.</summary>
    public class RoamingDetails : IEntity
    {
        public int Id { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
    }

    public class BlacklistedNationalID : AuditedEntity
    {
        public string NationalId { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>How a number category of the billing system is shown and priced: its tier, names, price and plan.</summary>
    public class NumberCategoryMapping : IEntity
    {
        public int Id { get; set; }
        public string CategoryCode { get; set; }
        public NumberTiers Tier { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public decimal Price { get; set; }
        public int? PlanId { get; set; }
    }

    /// <summary>A value-added service; there is one per type.</summary>
    public class ValueAdded : AuditedEntity
    {
        public ValueAddedType Type { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
    }

    public class Interest : AuditedEntity
    {
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string IconUrl { get; set; }
        public List<ClientInterest> Clients { get; set; }
    }

    public class ClientInterest
    {
        public int ClientId { get; set; }
        public int InterestId { get; set; }
        public Client Client { get; set; }
    }

    /// <summary>A customer of the operator with an account in the app.</summary>
    public class Client : IEntity
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        /// <summary>The client's default line.</summary>
        public string PhoneNumber { get; set; }
        public string PasswordHash { get; set; }
        public string NationalId { get; set; }
        public int? NationalityId { get; set; }
        public Nationality Nationality { get; set; }
        public ServiceLanguage Language { get; set; }
        public DateTime RegistrationDate { get; set; }
    }

    /// <summary>An offer the portal publishes in the app between its start and end dates.</summary>
    public class Offer : AuditedEntity
    {
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Price { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>A line's commitment to stay for a period, with its monthly amount and early-leaving fee.</summary>
    public class Commitment : IEntity
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        public int? ClientId { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal MonthlyAmount { get; set; }
        public decimal EarlyTerminationFee { get; set; }
        /// <summary>The admin user who last saved it.</summary>
        public int? UserId { get; set; }
    }
}
