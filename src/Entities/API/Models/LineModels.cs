using System.ComponentModel.DataAnnotations;

namespace TorroRex.Entities.API.Models.LineTempSuspension
{
    /// <summary>Suspends one of the client's lines for a while, or resumes it (Suspend false).</summary>
    public class LineTempSuspensionRequest
    {
        public string Msisdn { get; set; }
        public bool Suspend { get; set; }
    }

    public class LineSuspensionStatusDto
    {
        public string Msisdn { get; set; }
        public string Status { get; set; }
        public bool IsSuspended { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.LineTermination
{
    public class LineTerminationRequest
    {
        [Required]
        public string Msisdn { get; set; }
        public int ReasonId { get; set; }
        public string Comment { get; set; }
    }

    public class LineTerminationReasonDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.XMLResponses.CustomerServices
{
    /// <summary>The customer fields of a line to change in the billing system; the empty ones stay.</summary>
    public class CustomerInfo
    {
        [Required]
        public string Msisdn { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("Result")]
    public class ChangeCustProfileRspMsg : SubscriberServices.ChangeSubInfoRspMsg
    {
    }
}
