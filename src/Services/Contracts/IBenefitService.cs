using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBenefitService
    {
        Task DeleteBenefitsJob();
    }
}
