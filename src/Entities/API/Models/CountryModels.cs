using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.CountryModels
{
    /// <summary>A country to add (no id) or to change (its id).</summary>
    public class CountryRequest : IEntity
    {
        public int Id { get; set; }
        [Required]
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    public class CountryDTO : CountryRequest
    {
    }

    public class CountryParameters : WebParameters
    {
        public string Code { get; set; }
        public string NameEn { get; set; }
    }
}
