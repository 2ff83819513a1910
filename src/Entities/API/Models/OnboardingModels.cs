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

    public class GuestStatusRequest
    {
    }

    public class GuestStatusDTO
    {
    }

    public class ChangeSematiNationalityRequest
    {
    }
}
