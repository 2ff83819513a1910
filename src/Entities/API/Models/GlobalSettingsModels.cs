using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.GlobalSettingsModels
{
    public class GlobalSettingsDTO
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class CreateGlobalSettingsRequest
    {
        [Required]
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class UpdateGlobalSettingsRequest : CreateGlobalSettingsRequest, IEntity
    {
        public int Id { get; set; }
    }
}
