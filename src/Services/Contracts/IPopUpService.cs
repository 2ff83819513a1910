using System.Threading.Tasks;
using TorroRex.Entities.API.Models.PopUpModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface IPopUpService
    {
        /// <summary>The active pop-up of a key.</summary>
        Task<PopUpDTO> GetByKey(string key);
    }
}
