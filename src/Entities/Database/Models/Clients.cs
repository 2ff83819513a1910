using System;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A line a client owns: its main line, extra SIMs and junior lines.</summary>
    public class ClientLine : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Msisdn { get; set; }
        public LineType Type { get; set; }
        /// <summary>For an extra SIM: the main line it belongs to.</summary>
        public string MainMsisdn { get; set; }
        public string IccId { get; set; }
        public PaymentType? PaymentType { get; set; }
        public bool IsActive { get; set; }
        public DateTime? ActivationDate { get; set; }
    }

    /// <summary>A one-time code sent to a phone number or an e-mail address.</summary>
    public class OTPCode : IEntity
    {
        public int Id { get; set; }
        public string Target { get; set; }
        public string Code { get; set; }
        public OTPType Type { get; set; }
        public DateTime AddedDate { get; set; }
        public DateTime ExpiresAt { get; set; }
        public bool IsUsed { get; set; }
    }

    /// <summary>Allows one password reset once the reset code was verified.</summary>
    public class PasswordReset : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Token { get; set; }
        public DateTime ExpiresAt { get; set; }
        public bool IsUsed { get; set; }
    }

    /// <summary>A phone number let into the app before its launch, until its expiry date.</summary>
    public class EarlyAccessCode : IEntity
    {
        public int Id { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class SecurityPIN : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string PinHash { get; set; }
        public DateTime UpdatedDate { get; set; }
    }

    /// <summary>Another number a client added to its account, once a code sent to it was confirmed.</summary>
    public class SecondaryLine : IEntity
    {
        public int Id { get; set; }
        public int OwnerClientId { get; set; }
        public string Msisdn { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class ClientAddress : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string District { get; set; }
        public string Street { get; set; }
        public string Building { get; set; }
        public string PostalCode { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public bool IsDefaultShipping { get; set; }
    }

    /// <summary>A device of a client, by its push token.</summary>
    public class ClientDeviceDetails : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Token { get; set; }
        public string CurrentVersion { get; set; }
        public DeviceType DeviceType { get; set; }
        public DateTime UpdatedDate { get; set; }
    }

    public class ContactUsRequest : IEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public DateTime AddedDate { get; set; }
    }

    /// <summary>A postpaid line's credit limit as the monthly job set it.</summary>
    public class CreditLimitChange : IEntity
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        /// <summary>yyyyMM</summary>
        public string Month { get; set; }
        public decimal CreditLimit { get; set; }
        public DateTime ChangedAt { get; set; }
    }

    /// <summary>An event the ad network called back about.</summary>
    public class AdjustEvent : IEntity
    {
        public int Id { get; set; }
        public string EventToken { get; set; }
        public string ActivityKind { get; set; }
        public string DeviceId { get; set; }
        public string DeviceAdsId { get; set; }
        public string Data { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
