using System;

namespace TorroRex.Entities.API.Models.OTOModels.DTO
{
    public class OtoOrderDTO
    {
        public int Id { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class SimDTO
    {
        public string Msisdn { get; set; }
        public string IccId { get; set; }
        public DateTime? ActivationDate { get; set; }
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
