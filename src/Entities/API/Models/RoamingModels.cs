using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.RoamingTariffModels
{
    public class AddRoamingTariffModel
    {
        [Required]
        public int? CountryId { get; set; }
        public string Zone { get; set; }
        public decimal OutgoingCallRate { get; set; }
        public decimal IncomingCallRate { get; set; }
        public decimal SmsRate { get; set; }
        public decimal DataRate { get; set; }
    }

    public class UpdateRoamingTariffModel : AddRoamingTariffModel, IEntity
    {
        public int Id { get; set; }
    }

    public class RoamingTariffView : UpdateRoamingTariffModel
    {
        public string CountryNameEn { get; set; }
        public string CountryNameAr { get; set; }
    }

    public class RoamingTariffTotals : TotalsBase
    {
    }

    /// <summary>The roaming rates in a country, named in the client's language.</summary>
    public class RoamingTariffDTO
    {
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string Zone { get; set; }
        public decimal OutgoingCallRate { get; set; }
        public decimal IncomingCallRate { get; set; }
        public decimal SmsRate { get; set; }
        public decimal DataRate { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.HeroPackageModels
{
    public class UpdateRoamingDetailsRequest
    {
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
    }

    public class RoamingDetailsDTO : UpdateRoamingDetailsRequest
    {
    }

    /// <summary>The roaming page in the client's language.</summary>
    public class RoamingDetailsResponse
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
    }
}
