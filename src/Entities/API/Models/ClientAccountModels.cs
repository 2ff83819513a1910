using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.SmsModels
{
    public class SendSMSRequestModel
    {
        [Required]
        public string Msisdn { get; set; }
        [Required]
        public string Message { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EarlyAccessCodeModels
{
    public class CreateAccessCodeModel
    {
        [Required]
        public string PhoneNumber { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>A new expiry date for an early access code.</summary>
    public class UpdateEarlyAccessCodeModel : IEntity
    {
        public int Id { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    public class EarlyAccessCodeDTO : CreateAccessCodeModel, IEntity
    {
        public int Id { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class MobileEarlyAccessCodeModel
    {
        [Required]
        public string PhoneNumber { get; set; }
    }

    public class MobilePasscodeModel : MobileEarlyAccessCodeModel
    {
        [Required]
        public string Passcode { get; set; }
    }

    /// <summary>The limited session of a verified passcode; the app opens only while IsEnabled.</summary>
    public class VerifyPasscodeDTO
    {
        public string Token { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsVerified { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ClientModels
{
    public class ClientGridView
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string NationalId { get; set; }
        public DateTime RegistrationDate { get; set; }
    }

    public class ClientTotals : Base.TotalsBase
    {
    }

    public class ClientLineDTO
    {
        public string Msisdn { get; set; }
        public LineType Type { get; set; }
        public string MainMsisdn { get; set; }
        public bool IsActive { get; set; }
    }

    public class ClientDetailView : ClientGridView
    {
        public string NationalityNameEn { get; set; }
        public ServiceLanguage Language { get; set; }
        public List<ClientLineDTO> Lines { get; set; }
    }

    /// <summary>The client to whom a password reset code is mailed.</summary>
    public class ChangePasswordRequest
    {
        public int ClientId { get; set; }
    }

    /// <summary>The nationality the event portal sets for the client of a number.</summary>
    public class ChangeNationalityRequest
    {
        [Required]
        public string PhoneNumber { get; set; }
        public int NationalityId { get; set; }
    }

    public class ClientDataDTO
    {
        public int ClientId { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class UpdateCustomerProfileRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        [EmailAddress]
        public string Email { get; set; }
        public ServiceLanguage Language { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ClientModels.Mobile
{
    public class LightClientProfile
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string PhoneNumber { get; set; }
        public ServiceLanguage Language { get; set; }
    }

    /// <summary>The signed-in client's profile, its nationality in the client's language.</summary>
    public class ClientProfileMobile : LightClientProfile
    {
        public string LastName { get; set; }
        public string Email { get; set; }
        public string NationalId { get; set; }
        public string Nationality { get; set; }
        public DateTime RegistrationDate { get; set; }
        public List<ClientLineDTO> Lines { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ExtraSimModels
{
    public class ExtraSimDto
    {
        public string Msisdn { get; set; }
        public string MainMsisdn { get; set; }
        public string IccId { get; set; }
        public bool IsActive { get; set; }
        public DateTime? ActivationDate { get; set; }
    }

    /// <summary>How many extra SIMs a main line may have, has, and whether it may take one more.</summary>
    public class MultiSimDTO
    {
        public string Msisdn { get; set; }
        public int AllowedExtraSims { get; set; }
        public int ActiveExtraSims { get; set; }
        public bool CanAddExtraSim { get; set; }
        public string Message { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.AddressModels
{
    public class CreateClientAddressRequest
    {
        [Required]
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

    public class UpdateClientAddressRequest : CreateClientAddressRequest, IEntity
    {
        public int Id { get; set; }
    }

    public class ClientAddressDTO : UpdateClientAddressRequest
    {
    }
}

namespace TorroRex.Entities.API.Models.ClientDeviceDetailsModels
{
    /// <summary>A device to register; the client, version and device type are set from the session and headers.</summary>
    public class ClientDeviceDetailsRequest
    {
        [Required]
        public string Token { get; set; }
        public int ClientId { get; set; }
        public string CurrentVersion { get; set; }
        public DeviceType DeviceType { get; set; }
    }

    public class ClientDeviceDetailsDto : ClientDeviceDetailsRequest
    {
        public int Id { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SecurityPINModels
{
    public class SecurityPINRequestModel
    {
        [Required, RegularExpression("^[0-9]{4,6}$")]
        public string Pin { get; set; }
    }

    /// <summary>A PIN checked for the client of a number, by a guest session.</summary>
    public class GuestSecurityPINRequest : SecurityPINRequestModel
    {
        [Required]
        public string PhoneNumber { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SecondaryLineModels
{
    public class BaseSecondaryLineRequest
    {
        [Required]
        public string Msisdn { get; set; }
    }

    /// <summary>A secondary line with its name and, to add it, the code sent to it.</summary>
    public class SecondaryLineRequest : BaseSecondaryLineRequest
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }

    public class SecondaryLineResponse
    {
        public int Id { get; set; }
        public string Msisdn { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>An account that holds the caller's number as one of its secondary lines.</summary>
    public class PrimaryLineResponse
    {
        public int Id { get; set; }
        public string OwnerName { get; set; }
        public string OwnerPhoneNumber { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ContactUsModels.Requests
{
    public class CreateContactUsRequest
    {
        [Required]
        public string Name { get; set; }
        [EmailAddress]
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Subject { get; set; }
        [Required]
        public string Message { get; set; }
    }
}

namespace TorroRex.Entities.API.Models
{
    public class SimCardInfoModel
    {
        [Required]
        public string IccId { get; set; }
        [Required]
        public string Msisdn { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Adjust
{
    public class AdjustEventsParameters : WebParams.Base.WebParameters
    {
        public string EventToken { get; set; }
        public string ActivityKind { get; set; }
        public DateTime? CreatedAtFrom { get; set; }
    }

    /// <summary>What the ad network sends back about an event, in the query string.</summary>
    public class AdjustEventCallbackRequest
    {
        public string EventToken { get; set; }
        public string ActivityKind { get; set; }
        public string DeviceId { get; set; }
        public string DeviceAdsId { get; set; }
    }

    public class AdjustEventDTO : AdjustEventCallbackRequest
    {
        public int Id { get; set; }
        public string Data { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Commitment.Responses
{
    /// <summary>A line's commitment as of a date: what is left of it and the fee for leaving now.</summary>
    public class CommitmentView
    {
        public string Msisdn { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal MonthlyAmount { get; set; }
        public int RemainingMonths { get; set; }
        public decimal EarlyTerminationFee { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.ClientModels.Mobile
{
    /// <summary>What other services need to know of a client: its default line and how it pays for it.</summary>
    public class BasicProfileData
    {
        public int ClientId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string NationalId { get; set; }
        public PaymentType? PaymentType { get; set; }
    }
}
