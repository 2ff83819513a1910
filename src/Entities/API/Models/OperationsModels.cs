using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.BlacklistedNationalIDModels
{
    public class CreateBlacklistedNationalIDRequest
    {
        [Required]
        public string NationalId { get; set; }
        public string Reason { get; set; }
    }

    public class UpdateBlacklistedNationalIDRequest : CreateBlacklistedNationalIDRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class BlacklistedNationalIDDTO : UpdateBlacklistedNationalIDRequest
    {
        public DateTime? CreatedDate { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.MappingModels
{
    /// <summary>A number category mapping to add (no id) or to change (its id).</summary>
    public class NumberCategoryMappingRequest : IEntity
    {
        public int Id { get; set; }
        [Required]
        public string CategoryCode { get; set; }
        public NumberTiers Tier { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public decimal Price { get; set; }
        public int? PlanId { get; set; }
    }

    public class NumberCategoryMappingDto : NumberCategoryMappingRequest
    {
    }
}

namespace TorroRex.Entities.API.Models.ValueAddedInfo
{
    public class CreateValueAdded
    {
        public ValueAddedType Type { get; set; }
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
    }

    public class UpdateValueAddedRequest : CreateValueAdded, IEntity
    {
        public int Id { get; set; }
    }

    public class ValueAddedResponse : UpdateValueAddedRequest
    {
    }
}

namespace TorroRex.Entities.API.Models.InterestModels
{
    public class InterestDTO
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string IconUrl { get; set; }
    }

    public class InterestGridView : InterestDTO, IEntity
    {
        public int Id { get; set; }
        /// <summary>How many clients chose it.</summary>
        public int ClientsCount { get; set; }
    }

    public class InterestDetailsView : InterestGridView
    {
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public static InterestDetailsView FromInterest(Interest interest) => new InterestDetailsView
        {
            Id = interest.Id,
            NameEn = interest.NameEn,
            NameAr = interest.NameAr,
            IconUrl = interest.IconUrl,
            ClientsCount = interest.Clients?.Count ?? 0,
            CreatedDate = interest.CreatedDate,
            UpdatedDate = interest.UpdatedDate
        };
    }

    public class InterestTotals : TotalsBase
    {
    }

    /// <summary>A row of the interests' xlsx export.</summary>
    public class InterestXlsModel
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int ClientsCount { get; set; }

        public InterestXlsModel(InterestGridView interest)
        {
            Id = interest.Id;
            NameEn = interest.NameEn;
            NameAr = interest.NameAr;
            ClientsCount = interest.ClientsCount;
        }
    }

    /// <summary>The interests a client chose; they replace its earlier choice.</summary>
    public class ClientInterestsRequest
    {
        public List<int> InterestIds { get; set; } = new List<int>();
    }
}

namespace TorroRex.Entities.API.Models.ClientModels
{
    /// <summary>A row of a clients' xlsx export.</summary>
    public class ClientXlsModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime RegistrationDate { get; set; }

        public ClientXlsModel(Client client)
        {
            Id = client.Id;
            Name = (client.FirstName + " " + client.LastName).Trim();
            Email = client.Email;
            PhoneNumber = client.PhoneNumber;
            RegistrationDate = client.RegistrationDate;
        }
    }
}

namespace TorroRex.Entities.API.Models.ClientModels.Mobile
{
    /// <summary>Every interest in the client's language, with the ones the client chose marked.</summary>
    public class ClientInterestsMobile
    {
        public List<InterestMobile> Interests { get; set; }

        public static ClientInterestsMobile FromInterestList(IEnumerable<Interest> interests, IEnumerable<ClientInterest> clientInterests, ServiceLanguage language)
        {
            var chosen = clientInterests.Select(c => c.InterestId).ToHashSet();
            return new ClientInterestsMobile
            {
                Interests = interests.Select(i => new InterestMobile
                {
                    Id = i.Id,
                    Name = language.Localize(i.NameEn, i.NameAr),
                    IconUrl = i.IconUrl,
                    Selected = chosen.Contains(i.Id)
                }).ToList()
            };
        }
    }

    public class InterestMobile
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
        public bool Selected { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OfferModels.Requests
{
    public class AddOfferRequest
    {
        [Required]
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Price { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateOfferRequest : AddOfferRequest, IEntity
    {
        public int Id { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OfferModels.Models
{
    public class OfferModel : Requests.UpdateOfferRequest
    {
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    public class OfferGridModel
    {
        public int Id { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>An offer of the app's list, in the client's language.</summary>
    public class MobileOfferPreviewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Price { get; set; }
    }

    public class MobileOfferModel : MobileOfferPreviewModel
    {
        public string Description { get; set; }
        public DateTime? EndDate { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.CommitmentModels
{
    /// <summary>A commitment to add (no id) or to change (its id); UserId is the acting admin.</summary>
    public class BaseCommitmentRequest : IEntity
    {
        public int Id { get; set; }
        [Required]
        public string Msisdn { get; set; }
        public int? ClientId { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal MonthlyAmount { get; set; }
        public decimal EarlyTerminationFee { get; set; }
        public int? UserId { get; set; }
    }

    public class CommitmentDTO : BaseCommitmentRequest
    {
    }

    public class CommitmentGridView : BaseCommitmentRequest
    {
    }

    public class CommitmentParameters : WebParams.Base.WebParameters
    {
        public string Msisdn { get; set; }
        public int? ClientId { get; set; }
    }
}
