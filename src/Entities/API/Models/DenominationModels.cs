using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.RechargeDenominationModels
{
    public class RechargeDenominationTotals : TotalsBase
    {
    }
}

namespace TorroRex.Entities.API.Models.RechargeDenominationModels.Requests
{
    public class CreateRechargeDenominationRequest
    {
        [Range(0.01, 100000)]
        public decimal Amount { get; set; }
        public string LabelEn { get; set; }
        public string LabelAr { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateRechargeDenominationRequest : CreateRechargeDenominationRequest, IEntity
    {
        public int Id { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.RechargeDenominationModels.DTO
{
    public class RechargeDenominationDTO : Requests.UpdateRechargeDenominationRequest
    {
    }

    /// <summary>A recharge amount with its label in the client's language.</summary>
    public class RechargeDenominationMobileDTO
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public string Label { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.TransferDenominationModels
{
    public class TransferDenominationDTO
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
    }
}
