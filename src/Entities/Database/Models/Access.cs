using System;
using System.Collections.Generic;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>An account that signs in with a login and password: admin portal users and partner systems.</summary>
    public class User : IEntity
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string PasswordHash { get; set; }
        public SessionTokenType Type { get; set; }
        public List<AdminClaimType> Claims { get; set; } = new List<AdminClaimType>();
        public string Name { get; set; }
        public string Email { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    /// <summary>A session: the token a client sends, of one kind, with what it may do until it expires.</summary>
    public class SessionToken
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public SessionTokenType Type { get; set; }
        public int? UserId { get; set; }
        public int? ClientId { get; set; }
        public int? PrimaryClientId { get; set; }
        public int? GameConfigurationId { get; set; }
        public string PhoneNumber { get; set; }
        public List<AdminClaimType> Claims { get; set; } = new List<AdminClaimType>();
        public bool IsGuest { get; set; }
        public bool IsReadOnly { get; set; }
        public DateTime ExpiresAt { get; set; }
    }
}
