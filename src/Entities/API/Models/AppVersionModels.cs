namespace TorroRex.Entities.API.Models.AppVersionModels
{
    public class AppUpdateRequired
    {
        /// <summary>The app is older than the oldest version still served.</summary>
        public bool UpdateRequired { get; set; }
        public string LatestVersion { get; set; }
    }
}
