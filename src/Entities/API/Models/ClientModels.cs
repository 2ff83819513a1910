using System;

namespace TorroRex.Entities.API.Models.ClientModels
{
    public class ClientGridView
    {
        public int Id { get; set; }
        public DateTime RegistrationDate { get; set; }
    }
}
