using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.HeroPackageModels
{
    public class CreateHeroPackageRequest
    {
        [Required]
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Price { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateHeroPackageRequest : CreateHeroPackageRequest, IEntity
    {
        public int Id { get; set; }
    }

    /// <summary>A hero package; for the app, Title and Description hold the client's language.</summary>
    public class HeroPackageDTO : UpdateHeroPackageRequest
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
