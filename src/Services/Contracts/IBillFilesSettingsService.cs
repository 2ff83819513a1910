using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBillFilesSettingsService
    {
        Task DeleteAllBillFiles(string path);
    }
}
