using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IHyperPayService
    {
        Task MakeRecurringPayment();
        Task RetryRefund();
        Task UpdateStatusForAllPending();
    }
}
