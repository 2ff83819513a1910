namespace TorroRex.Entities.API.Models.OnboardingModels
{
    /// <summary>A delivered SIM order to activate (the latest when no id is given) and the card's ICCID.</summary>
    public class SimActivationRequest
    {
        public string OrderId { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string IccId { get; set; }
    }

    public class SimBlueJuniorActivationRequest : SimActivationRequest
    {
    }

    public class SimReplacementActivationRequest : SimActivationRequest
    {
    }

    /// <summary>The line a SIM was activated for, or the billing system's code of why not.</summary>
    public class SimActivationResponseDTO
    {
        public bool ActivationSuccessfull { get; set; }
        public string Msisdn { get; set; }
        public string Code { get; set; }
    }

    public class JuniorSimActivationResponseDTO : SimActivationResponseDTO
    {
    }

    public class ExtraSimActivationResponseDTO : SimActivationResponseDTO
    {
    }

    /// <summary>A guest's number and the id it is registered to, for a SIM replacement.</summary>
    public class GuestStatusRequest
    {
        [System.ComponentModel.DataAnnotations.Required]
        public string Msisdn { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string IdNumber { get; set; }
    }

    public class GuestStatusDTO
    {
        public string Msisdn { get; set; }
        public bool IsVerified { get; set; }
        /// <summary>The number's open SIM replacement order, if any.</summary>
        public string PendingOrderId { get; set; }
    }

    /// <summary>The client's national id as registered with its number, and its nationality.</summary>
    public class ChangeSematiNationalityRequest
    {
        [System.ComponentModel.DataAnnotations.Required]
        public string NationalId { get; set; }
        public int? NationalityId { get; set; }
    }
}
