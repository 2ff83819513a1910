using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.OperatorModels
{
    /// <summary>An operator to add (no id) or to change (its id).</summary>
    public class OperatorRequest : IEntity
    {
        public int Id { get; set; }
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Type { get; set; }
        public string InfoUrl { get; set; }
        public string ShortCode { get; set; }
        public decimal DefaultPrice { get; set; }
    }

    public class OperatorData : OperatorRequest
    {
    }

    /// <summary>An operator in the client's language.</summary>
    public class OperatorDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string InfoUrl { get; set; }
        public string ShortCode { get; set; }
        public decimal DefaultPrice { get; set; }
    }
}
