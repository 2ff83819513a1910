using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.EarlyAccessCodeModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IEarlyAccessCodeService
    {
        Task<BaseListResponse<EarlyAccessCodeDTO>> GetAll(EarlyAccessCodeParameters parameters);
        Task<TotalsBase> GetTotals(EarlyAccessCodeParameters parameters);
        Task<EarlyAccessCodeDTO> Update(UpdateEarlyAccessCodeModel model);
        Task<EarlyAccessCodeDTO> Get(int id);
        /// <summary>Lets a phone number in until the expiry date; a number already let in is refused.</summary>
        Task<EarlyAccessCodeDTO> Add(CreateAccessCodeModel model);
        /// <summary>Lets in each phone number of the first sheet of an xlsx workbook (columns PhoneNumber and ExpiryDate).</summary>
        Task ImportCodes(IFormFile file);
        /// <summary>Sends a passcode by SMS to a number that was let in; other numbers get nothing.</summary>
        Task RequestAccessCode(MobileEarlyAccessCodeModel model, ServiceLanguage language);
        /// <summary>Checks the passcode and gives a guest session, enabled while the number's access has not expired.</summary>
        Task<VerifyPasscodeDTO> VerifyAccessCode(MobilePasscodeModel model);
    }
}
