using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IPrimaryPlanService
    {
        Task RefreshPrimaryPlans();
    }
}
