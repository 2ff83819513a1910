using System;

namespace TorroRex.Entities.API.Models.OTOModels.DTO
{
    public class OtoOrderDTO
    {
        public int Id { get; set; }
        public DateTime AddedDate { get; set; }
    }

    /// <summary>The delivery partner's health: "ok" when it serves.</summary>
    public class OtoHealthCheckDTO
    {
        public string Status { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.OTOModels.DTO
{
    public class OrderListMobileView
    {
    }
}
