using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.GamingModels
{
    /// <summary>A game of the game app: a play costs an amount of a benefit, one of the free units.</summary>
    public class AddGameConfigurationModel
    {
        [Required]
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int BenefitId { get; set; }
        [Range(0, 100000)]
        public decimal Cost { get; set; }
        public bool IsActive { get; set; }
    }

    public class BenefitGameDetailsView : AddGameConfigurationModel, TorroRex.Entities.Base.Models.IEntity
    {
        public int Id { get; set; }
        public string BenefitCode { get; set; }
    }

    public class BenefitGameGridView : BenefitGameDetailsView
    {
    }

    public class GenerateGameSessionTokenRequest
    {
        public int GameId { get; set; }
    }

    public class PlayGameRequest
    {
        /// <summary>The number to pay from; the client's own when empty.</summary>
        public string Msisdn { get; set; }
    }

    public class PlayGameResponse
    {
        public int TransactionId { get; set; }
        public int BenefitId { get; set; }
        public decimal Amount { get; set; }
        public decimal Remaining { get; set; }
    }

    public class GameTransactionDTO
    {
        public int GameConfigurationId { get; set; }
        public int BenefitId { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }

    public class PlayerInformationResponse
    {
        public int ClientId { get; set; }
        public int Plays { get; set; }
        public List<GameTransactionDTO> Transactions { get; set; }
    }

    public class GameWinRequest
    {
        [EmailAddress]
        public string Email { get; set; }
        public string Gender { get; set; }
        public int? Nationality { get; set; }
    }

    public class GameWinResponse
    {
        public string Email { get; set; }
        public string Status { get; set; }
    }
}

namespace TorroRex.Entities.API.WebParams
{
    public class BenefitGameParameters : WebParameters
    {
        public string NameEn { get; set; }
        public bool? IsActive { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.WBK
{
    public class BookingTicketRequest
    {
        [EmailAddress]
        public string Email { get; set; }
        public Gender Gender { get; set; }
        public int? NationalityId { get; set; }
        public string Name { get; set; }
        public string Msisdn { get; set; }
    }

    public class TicketsResponse
    {
        public string BookingId { get; set; }
        public string EventId { get; set; }
        public string EventName { get; set; }
        public List<string> Tickets { get; set; }
    }

    public class EventDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Venue { get; set; }
        public DateTime Date { get; set; }
        public int SeatsLeft { get; set; }
    }

    public class EventResponseDto
    {
        public string Msisdn { get; set; }
        public List<EventDTO> Events { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.VideoAPI
{
    public class VideoDTO
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Link { get; set; }
    }

    public class VimeoVideosResponse
    {
        public int Total { get; set; }
        public List<VideoDTO> Videos { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Alhilal
{
    /// <summary>A member of the partner club, and its promoter.</summary>
    public class CreateCustomerRequest
    {
        [Required]
        public string PhoneNumber { get; set; }
        public string Name { get; set; }
        public string PromoterCode { get; set; }
    }

    public class CreateCustomerResponse
    {
        public string CustomerId { get; set; }
        public string PhoneNumber { get; set; }
        public string Status { get; set; }
    }

    public class CheckCustomerResponse : CreateCustomerResponse
    {
        public bool Exists { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.DeveloperToolModels
{
    public class EnumDTO
    {
        public string EnumName { get; set; }
        public Dictionary<string, int> EnumValues { get; set; } = new Dictionary<string, int>();
    }

    public class SystemEnumsResponse
    {
        public List<EnumDTO> ConstantEnums { get; set; }
    }

    public class UnpickMsisdnDTO
    {
        public string Msisdn { get; set; }
        public string Result { get; set; }
    }

    public class AccountDetailsDTO
    {
        public string Msisdn { get; set; }
        public decimal? TotalAmount { get; set; }
    }
}
