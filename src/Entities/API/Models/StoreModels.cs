using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.StoreModels
{
    public class AddStoreRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int? StoreTypeId { get; set; }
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

    public class UpdateStoreRequest : AddStoreRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class StoreDetailView : UpdateStoreRequest
    {
        public string StoreTypeNameEn { get; set; }
    }

    public class StoreGridView
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string StoreTypeNameEn { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
    }

    /// <summary>A store as the operator's other systems read it.</summary>
    public class ExternalStoreModel
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    public class StoreTotals : TotalsBase
    {
    }
}

namespace TorroRex.Entities.API.Models.StoreModels.Mobile
{
    /// <summary>A store in the client's language, with its distance in km when the app sent its place.</summary>
    public class StoreMobileModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string StoreType { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Address { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string PhoneNumber { get; set; }
        public string WorkingHours { get; set; }
        public string IconImage { get; set; }
        public double? Distance { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.StoreTypeModels
{
    public class CreateStoreTypeRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    public class UpdateStoreTypeRequest : CreateStoreTypeRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class StoreTypeDTO : UpdateStoreTypeRequest
    {
    }
}
