using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.FAQModels
{
    public class CreateFAQRequest
    {
        public int? FAQTagId { get; set; }
        [Required]
        public string QuestionEn { get; set; }
        public string QuestionAr { get; set; }
        public string AnswerEn { get; set; }
        public string AnswerAr { get; set; }
        public int Order { get; set; }
    }

    public class UpdateFAQRequest : CreateFAQRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class FAQDTO : UpdateFAQRequest
    {
    }

    /// <summary>A question of the portal's list, with its tag's names.</summary>
    public class FAQView : FAQDTO
    {
        public string FAQTagNameEn { get; set; }
        public string FAQTagNameAr { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.FAQModels.Mobile
{
    /// <summary>A question and its answer in the client's language.</summary>
    public class FAQMobile
    {
        public int Id { get; set; }
        public string Tag { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.FAQTagModels
{
    public class CreateFAQTagRequest
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    public class UpdateFAQTagRequest : CreateFAQTagRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class FAQTagDTO : UpdateFAQTagRequest
    {
    }
}
