namespace TorroRex.Entities.API.Models.LineTempSuspension
{
    public class LineTempSuspensionRequest
    {
    }

    public class LineSuspensionStatusDto
    {
    }
}

namespace TorroRex.Entities.API.Models.LineTermination
{
    public class LineTerminationRequest
    {
    }
}

namespace TorroRex.Entities.Database.Models.XMLResponses.CustomerServices
{
    public class CustomerInfo
    {
    }

    public class ChangeCustProfileRspMsg
    {
    }
}

namespace TorroRex.Entities.API.Models.LineTermination
{
    public class LineTerminationReasonDTO
    {
    }
}
