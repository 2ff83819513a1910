using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IArchivingLogsService
    {
        Task ArchiveLogs(string directory, string periodType, int period);
    }
}
