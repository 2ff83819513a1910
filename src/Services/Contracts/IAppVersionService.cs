using System;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.AppVersionModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IAppVersionService
    {
        /// <summary>Whether this version of the app is too old for its operating system and Android store build.</summary>
        Task<AppUpdateRequired> IsUpdateRequired(ClientOperatingSystem operatingSystem, Version version, AndroidType androidType);
    }
}
