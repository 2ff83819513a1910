using System;
using System.ComponentModel.DataAnnotations;

namespace TorroRex.Entities.API.Models.SematiModels
{
    /// <summary>What the identity app posts back: a JWT.</summary>
    public class CallbackRespose
    {
        public string Response { get; set; }
    }

    public class FakeIAMTokenRequest
    {
        public string grant_type { get; set; }
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string scope { get; set; }
    }

    public class FakeIAMTokenResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string scope { get; set; }
        public int expires_in { get; set; }
        public string id_token { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SematiModels.CheckEligibilityService
{
    public class CheckEligibilityServiceRequestModel
    {
        [Required]
        public string IdNumber { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SematiModels.IndividualService
{
    /// <summary>A person, with how many lines are registered to them and how many they may have.</summary>
    public class PersonInfoDTO
    {
        public string IdNumber { get; set; }
        public string Name { get; set; }
        public string Nationality { get; set; }
        public DateTime BirthDate { get; set; }
        public int Lines { get; set; }
        public int MaxLines { get; set; }
    }

    public class QueryNewMobileNumberModel : CheckEligibilityService.CheckEligibilityServiceRequestModel
    {
        [Required]
        public string Msisdn { get; set; }
    }

    public class QueryNewSimModel : QueryNewMobileNumberModel
    {
        [Required]
        public string IccId { get; set; }
    }

    public class InitiateActivationRequestModel : CheckEligibilityService.CheckEligibilityServiceRequestModel
    {
    }

    /// <summary>The identity request, and the number the person picks in the identity app.</summary>
    public class InitiateActivationResponse
    {
        public string TransId { get; set; }
        public int Random { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.SematiJWTToken
{
    /// <summary>The claims of the identity app's token.</summary>
    public class JwtToken
    {
        public string transId { get; set; }
        public string status { get; set; }
        public string nationalId { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.Semati.CheckEligibilityService
{
    public class PersonEligibilityResponseDTO : API.Models.SematiModels.IndividualService.PersonInfoDTO
    {
        public bool IsEligible { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.Semati.MobileVerification
{
    /// <summary>Whether the client's number is registered to the client's national id.</summary>
    public class MobileVerificationDTO
    {
        public MobileVerificationDTO()
        {
        }

        public MobileVerificationDTO(bool isVerified)
        {
            IsVerified = isVerified;
        }

        public bool IsVerified { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.Semati.ActivationStatus
{
    public class ActivationStatusRequest
    {
        [Required]
        public string TransId { get; set; }
    }

    public class ActivationStatusResponse
    {
        public string TransId { get; set; }
        public Enums.ClientActivationStatus Status { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Absher
{
    public class CreateAbsherTokenRequest
    {
    }

    public class CreateAbsherTokenResponse
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
    }

    public class CreateAbsherVerificationRequest
    {
        [Required]
        public string IdNumber { get; set; }
        public string Msisdn { get; set; }
    }

    public class CreateAbsherVerificationResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
    }

    public class InitiateAbsherVerificationRequest
    {
        [Required]
        public string RequestId { get; set; }
    }

    public class CreateAbshserInfoRequest : InitiateAbsherVerificationRequest
    {
    }

    public class CreateAbshserInfoResponse : CreateAbsherVerificationResponse
    {
        public string IdNumber { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EmailModels
{
    /// <summary>An e-contract's PDF to mail.</summary>
    public class EContractPdfEmailData
    {
        public string To { get; set; }
        public string ContractId { get; set; }
        public byte[] Pdf { get; set; }
        public Enums.ServiceLanguage Language { get; set; }
    }
}
