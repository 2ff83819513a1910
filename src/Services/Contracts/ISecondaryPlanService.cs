using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface ISecondaryPlanService
    {
        Task RefreshSecondaryPlans();
    }
}
