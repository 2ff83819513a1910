namespace TorroRex.Entities.API.Models.OnboardingModels
{
    public class SimActivationRequest
    {
    }

    public class SimBlueJuniorActivationRequest
    {
    }

    public class SimReplacementActivationRequest
    {
    }

    public class SimActivationResponseDTO
    {
        public bool ActivationSuccessfull { get; set; }
    }

    public class JuniorSimActivationResponseDTO : SimActivationResponseDTO
    {
    }

    public class ExtraSimActivationResponseDTO
    {
        public bool ActivationSuccessfull { get; set; }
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

    public class ChangeSematiNationalityRequest
    {
    }
}
