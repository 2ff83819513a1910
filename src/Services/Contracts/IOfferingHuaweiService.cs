using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOfferingHuaweiService
    {
        Task ChangeCreditLimit();
    }
}
