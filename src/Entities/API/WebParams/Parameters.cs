using System;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.WebParams
{
    public class ProductParameters : WebParameters
    {
        public string NameEn { get; set; }
        public bool? IsActive { get; set; }
    }

    public class OtoOrderParameters : WebParameters
    {
        public string BoughtItemName { get; set; }
        public DateTime? AddedDate { get; set; }
        public PickupType? DeliveryType { get; set; }
        public OrderOtoStatus? Status { get; set; }
        public SimType? SimType { get; set; }
        public OrderType? Type { get; set; }
        public string MSISDN { get; set; }
        public int? ClientId { get; set; }
    }

    public class ClientParameters : WebParameters
    {
        public DateTime? RegistrationDateFrom { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string NationalId { get; set; }
    }

    public class OtpCodeParameters : WebParameters
    {
        public DateTime? AddedDate { get; set; }
    }

    public class ClientActivationParameters : WebParameters
    {
        public DateTime? AddedDate { get; set; }
    }

    public class AdministratorParameters : WebParameters
    {
        public string Login { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class GlobalSettingsParameters : WebParameters
    {
        public string Key { get; set; }
    }

    public class CareerVacancyParameters : WebParameters
    {
        public string Title { get; set; }
        public string Country { get; set; }
        public bool? Visible { get; set; }
    }

    public class CarouselParameters : WebParameters
    {
        public Models.CarouselModels.CarouselType? Type { get; set; }
        public bool? IsActive { get; set; }
    }

    public class OperatorParameters : WebParameters
    {
        public string NameEn { get; set; }
        public string Type { get; set; }
    }

    public class EntertainmentParameters : WebParameters
    {
        public EntertainmentType? Type { get; set; }
        public string TitleEn { get; set; }
        public bool? IsActive { get; set; }
    }

    public class FAQViewParameters : WebParameters
    {
        public string QuestionEn { get; set; }
        public int? FAQTagId { get; set; }
    }

    public class FAQTagParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class FreeUnitViewParameters : WebParameters
    {
        public string Code { get; set; }
        public string NameEn { get; set; }
        public int? MeasureUnitId { get; set; }
    }

    public class MeasureUnitParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class HeroPackageViewParameters : WebParameters
    {
        public string TitleEn { get; set; }
        public bool? IsActive { get; set; }
    }

    public class ThirdPartyErrorParameters : WebParameters
    {
        public string Source { get; set; }
        public string Code { get; set; }
    }

    public class StoreGridParameters : WebParameters
    {
        public string NameEn { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public int? StoreTypeId { get; set; }
    }

    public class StoreTypeParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class TagParameters : WebParameters
    {
        public string NameEn { get; set; }
        public string Group { get; set; }
    }

    public class PlanTagParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class PlanCategoryParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class RechargeDenominationParameters : WebParameters
    {
        public bool? IsActive { get; set; }
    }

    public class RoamingTariffParameters : WebParameters
    {
        public int? CountryId { get; set; }
        public string Zone { get; set; }
    }

    public class NumberCategoryMappingParameters : WebParameters
    {
        public string CategoryCode { get; set; }
        public NumberTiers? Tier { get; set; }
    }

    public class ValueAddedParameters : WebParameters
    {
        public ValueAddedType? Type { get; set; }
    }

    public class InterestParameters : WebParameters
    {
        public string NameEn { get; set; }
    }

    public class OfferParameters : WebParameters
    {
        public string TitleEn { get; set; }
        public bool? IsActive { get; set; }
    }

    public class EarlyAccessCodeParameters : WebParameters
    {
        public string PhoneNumber { get; set; }
    }
}

namespace TorroRex.Entities.API.WebParams.Mobile
{
    public class MobileNationalityParameters : WebParameters
    {
        /// <summary>Part of the name, in either language.</summary>
        public string Name { get; set; }
    }

    public class MobileRoamingTariffParameters : WebParameters
    {
    }

    public class MobileOfferParameters : WebParameters
    {
    }
}

namespace TorroRex.Entities.API.WebParams.Store
{
    /// <summary>The stores the app asks for; with its place, the nearest come first.</summary>
    public class MobileStoreParameters : WebParameters
    {
        public string City { get; set; }
        public string Region { get; set; }
        public int? StoreTypeId { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
