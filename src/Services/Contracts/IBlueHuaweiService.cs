using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBlueHuaweiService
    {
        Task SubscribeToJunior();
        Task UnSubscribeFromJunior();
    }
}
