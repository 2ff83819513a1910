using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.ESimInstallationInstructionModels
{
    public class CreateESimInstallationInstructionRequestDTO
    {
        public DeviceType DeviceType { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string StepsEn { get; set; }
        public string StepsAr { get; set; }
        public string VideoUrl { get; set; }
    }

    public class UpdateESimInstallationInstructionRequestDTO : CreateESimInstallationInstructionRequestDTO, IEntity
    {
        public int Id { get; set; }
    }

    public class ESimInstallationInstructionResponse : UpdateESimInstallationInstructionRequestDTO
    {
    }

    /// <summary>The instructions for one device, in the client's language.</summary>
    public class ESimInstallationInstructionPageResponse
    {
        public DeviceType DeviceType { get; set; }
        public string Title { get; set; }
        public string Steps { get; set; }
        public string VideoUrl { get; set; }
    }
}
