using System;
using TorroRex.Common.Extensions;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.CarouselModels
{
    /// <summary>The kind of a carousel, which is also the kind of object its items point at.</summary>
    public enum CarouselType
    {
        [EnumDescription("Hero packages", "الباقات المميزة")]
        HeroPackage = 1,
        [EnumDescription("Entertainment", "الترفيه")]
        Entertainment = 2
    }

    public class AddCarouselRequestDTO
    {
        public CarouselType Type { get; set; }
        public int ReferencedObjectId { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string ImageUrl { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
    }

    public class CarouselEntityEdit : AddCarouselRequestDTO, IEntity
    {
        public int Id { get; set; }
    }

    public class CarouselListViewEntity : CarouselEntityEdit
    {
    }

    public class CarouselEntityDetailsView : CarouselEntityEdit
    {
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    /// <summary>A carousel item as the app shows it, in the client's language.</summary>
    public class MobileCarouselEntity
    {
        public int Id { get; set; }
        public CarouselType Type { get; set; }
        public int ReferencedObjectId { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
    }

    /// <summary>An object a carousel item may point at.</summary>
    public class ReferencedObjectDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class CarouselTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
