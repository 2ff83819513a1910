using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A person's confirmation of their identity in the identity app, started for a client or a guest.</summary>
    public class ClientActivation : IEntity
    {
        public int Id { get; set; }
        public int? ClientId { get; set; }
        public string NationalId { get; set; }
        public string TransId { get; set; }
        public int Random { get; set; }
        public ClientActivationStatus Status { get; set; }
        public string IP { get; set; }
        public DateTime AddedDate { get; set; }
    }

    /// <summary>A token the identity app sent back, as received.</summary>
    public class SematiToken : IEntity
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public string TransactionId { get; set; }
        public DateTime AddedDate { get; set; }
    }

    /// <summary>An Absher verification request of a client, with the access token it runs under.</summary>
    public class AbsherTokenProcess : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string AccessToken { get; set; }
        public DateTime Expiry { get; set; }
        public string RequestId { get; set; }
        public string Status { get; set; }
    }

    /// <summary>An extra SIM to activate on a main line; a failed activation is retried by a job.</summary>
    public class ExtraSimActivation : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int OrderId { get; set; }
        public string MainMsisdn { get; set; }
        public string IccId { get; set; }
        public string Msisdn { get; set; }
        public QueueStatus Status { get; set; }
        public int Retries { get; set; }
        public string LastError { get; set; }
        public DateTime AddedDate { get; set; }
    }
}
