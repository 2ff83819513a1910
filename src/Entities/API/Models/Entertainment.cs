using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models
{
    /// <summary>An entertainment item to add (no id) or to change (its id); UserId is the acting admin.</summary>
    public class EntertainmentRequest : IEntity
    {
        public int Id { get; set; }
        public EntertainmentType Type { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public string Url { get; set; }
        public bool IsActive { get; set; }
        public int? UserId { get; set; }
    }

    public class EntertainmentDTO : EntertainmentRequest
    {
    }

    /// <summary>An entertainment item of the app's list, in the client's language.</summary>
    public class EntertainmentData
    {
        public int Id { get; set; }
        public EntertainmentType Type { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
    }

    public class EntertainmentDetailsDTO : EntertainmentData
    {
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
