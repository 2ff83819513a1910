using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A setting the portal manages; its key is also the key it is cached under.</summary>
    public class GlobalSettings : IEntity
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The app versions of one operating system and Android store build.</summary>
    public class AppVersion : IEntity
    {
        public int Id { get; set; }
        public ClientOperatingSystem OperatingSystem { get; set; }
        public AndroidType AndroidType { get; set; }
        /// <summary>Older versions must update.</summary>
        public string MinimumVersion { get; set; }
        public string LatestVersion { get; set; }
    }
}
