using System;
using System.ComponentModel.DataAnnotations;
using Mapster;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Entities.API.Models.TagModels
{
    public class TagDTO
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Group { get; set; }
        public int Position { get; set; }
    }

    public class TagGridView : TagDTO, TorroRex.Entities.Base.Models.IEntity
    {
        public int Id { get; set; }
    }

    public class TagDetailsView : TagGridView
    {
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public static TagDetailsView FromTag(Tag tag) => tag.Adapt<TagDetailsView>();
    }

    /// <summary>A tag's new position.</summary>
    public class TagOrderDTO
    {
        public int Id { get; set; }
        public int Position { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.TagGroup
{
    /// <summary>The number of tags of a group.</summary>
    public class TagTotals
    {
        public string Group { get; set; }
        public int Count { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.Tags
{
    public class CreatePlanTagRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Color { get; set; }
    }

    public class UpdatePlanTagRequest : CreatePlanTagRequest, TorroRex.Entities.Base.Models.IEntity
    {
        public int Id { get; set; }
    }

    public class PlanTagDTO : UpdatePlanTagRequest
    {
    }
}

namespace TorroRex.Entities.API.Models.PlanModels.Categories
{
    public class CreatePlanCategoryRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int Order { get; set; }
    }

    public class UpdatePlanCategoryRequest : CreatePlanCategoryRequest, TorroRex.Entities.Base.Models.IEntity
    {
        public int Id { get; set; }
    }

    public class PlanCategoryDTO : UpdatePlanCategoryRequest
    {
    }
}
