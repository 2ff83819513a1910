using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts.Adjust
{
    /// <summary>An Adjust event, stamped with the device that sent it.</summary>
    public interface IAdjustEventsTrack
    {
        DeviceType DeviceType { get; set; }
        string DeviceAdsId { get; set; }
        string DeviceId { get; set; }
    }
}
