using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Entities.API.Models.AppVersionModels;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class AppVersionService : IAppVersionService
    {
        private readonly TorroRexOperationsDB _db;

        public AppVersionService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        /// <summary>
        /// An app that does not say its version must update; an operating system with no versions
        /// kept needs no update. The Android type counts only on Android.
        /// </summary>
        public async Task<AppUpdateRequired> IsUpdateRequired(ClientOperatingSystem operatingSystem, Version version, AndroidType androidType)
        {
            var versions = await _db.AppVersions.AsNoTracking().FirstOrDefaultAsync(v => v.OperatingSystem == operatingSystem
                && (operatingSystem != ClientOperatingSystem.Android || v.AndroidType == androidType));
            if (versions == null)
                return new AppUpdateRequired { UpdateRequired = false };
            return new AppUpdateRequired
            {
                UpdateRequired = version == null || version < Version.Parse(versions.MinimumVersion),
                LatestVersion = versions.LatestVersion
            };
        }
    }
}
