using System;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.WebParams
{
    public class OtoOrderParameters : WebParameters
    {
        public string BoughtItemName { get; set; }
        public DateTime? AddedDate { get; set; }
        public PickupType? DeliveryType { get; set; }
        public OrderOtoStatus? Status { get; set; }
        public SimType? SimType { get; set; }
        public OrderType? Type { get; set; }
    }

    public class ClientParameters : WebParameters
    {
        public DateTime? RegistrationDateFrom { get; set; }
        public string PhoneNumber { get; set; }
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
}

namespace TorroRex.Entities.API.WebParams.Mobile
{
    public class MobileNationalityParameters : WebParameters
    {
        /// <summary>Part of the name, in either language.</summary>
        public string Name { get; set; }
    }
}
