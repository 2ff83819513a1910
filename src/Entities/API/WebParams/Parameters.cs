using System;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.WebParams
{
    public class OtoOrderParameters : WebParameters
    {
        public string BoughtItemName { get; set; }
        public DateTime? AddedDate { get; set; }
        public PickupType? DeliveryType { get; set; }
        public OrderOtoStatus? Status { get; set; }
        public SimType? SimType { get; set; }
        public OrderType? Type { get; set; }
    }

    public class ClientParameters : WebParameters
    {
        public DateTime? RegistrationDateFrom { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class OtpCodeParameters : WebParameters
    {
        public DateTime? AddedDate { get; set; }
    }

    public class ClientActivationParameters : WebParameters
    {
        public DateTime? AddedDate { get; set; }
    }

    public class AdministratorParameters : WebParameters
    {
        public string Login { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class GlobalSettingsParameters : WebParameters
    {
        public string Key { get; set; }
    }
}
