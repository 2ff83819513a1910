using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.ThirdPartyErrorModels
{
    public class CreateThirdPartyErrorRequest
    {
        [Required]
        public string Source { get; set; }
        [Required]
        public string Code { get; set; }
        public string MessageEn { get; set; }
        public string MessageAr { get; set; }
    }

    public class UpdateThirdPartyErrorRequest : CreateThirdPartyErrorRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class ThirdPartyErrorDTO : UpdateThirdPartyErrorRequest
    {
    }
}

namespace TorroRex.Entities.API.Models.WebsiteMetadataModels
{
    public class CreateWebsiteMetadataRequest
    {
        [Required]
        public string Page { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string KeywordsEn { get; set; }
        public string KeywordsAr { get; set; }
    }

    public class UpdateWebsiteMetadataRequest : CreateWebsiteMetadataRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class WebsiteMetadataDTO : UpdateWebsiteMetadataRequest
    {
    }

    /// <summary>A page's metadata in the client's language.</summary>
    public class WebsiteMetadataView
    {
        public string Page { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Keywords { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SocialMediaDto
{
    public class SocialMediaLookupDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string IconUrl { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.PopUpModels
{
    public class PopUpDTO
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string BodyEn { get; set; }
        public string BodyAr { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.DeepLinking
{
    public class DeepLinkingLogRequest
    {
        [Required]
        public string Page { get; set; }
        /// <summary>Where the link was opened from (a campaign, a message, ...).</summary>
        public string Source { get; set; }
    }

    public class DeepLinkDTO
    {
        public string Page { get; set; }
        public string Url { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.NationalityModels
{
    public class NationalityDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
