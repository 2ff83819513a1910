using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.AccountModels
{
    public class CreateFreeUnitRequest
    {
        [Required]
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int? MeasureUnitId { get; set; }
    }

    public class UpdateFreeUnitRequest : CreateFreeUnitRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class FreeUnitDTO : UpdateFreeUnitRequest
    {
    }

    /// <summary>A free unit of the portal's list, with its measure unit's names.</summary>
    public class FreeUnitView : FreeUnitDTO
    {
        public string MeasureUnitNameEn { get; set; }
        public string MeasureUnitNameAr { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.MeasureUnitModels
{
    public class CreateMeasureUnitRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    public class UpdateMeasureUnitRequest : CreateMeasureUnitRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class MeasureUnitDTO : UpdateMeasureUnitRequest
    {
    }
}
