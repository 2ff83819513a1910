using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    public class GameConfiguration : IEntity, IAudited
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        /// <summary>The free unit a play is paid with.</summary>
        public int BenefitId { get; set; }
        public FreeUnit Benefit { get; set; }
        public decimal Cost { get; set; }
        public bool IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    public class GameTransaction : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int GameConfigurationId { get; set; }
        public int BenefitId { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A winner's free tickets kept while event tickets are disabled.</summary>
    public class BlueIDsTickets : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public DateTime CreationDate { get; set; }
        public string Email { get; set; }
        public string Msisdn { get; set; }
        public int gameId { get; set; }
        public Gender Gender { get; set; }
        public bool IsConfirmed { get; set; }
        public int? NationalityId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Free event tickets booked for a winner.</summary>
    public class WebookTicket : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int GameId { get; set; }
        public string Msisdn { get; set; }
        public string Email { get; set; }
        public string EventId { get; set; }
        public string BookingId { get; set; }
        public DateTime Date { get; set; }
    }
}
