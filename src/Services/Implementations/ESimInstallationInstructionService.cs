using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ESimInstallationInstructionModels;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class ESimInstallationInstructionService : BaseService<ESimInstallationInstruction, ESimInstallationInstructionResponse, CreateESimInstallationInstructionRequestDTO, UpdateESimInstallationInstructionRequestDTO, WebParameters>, IESimInstallationInstructionService
    {
        public ESimInstallationInstructionService(TorroRexOperationsDB db) : base(db)
        {
        }

        public Task<BaseListResponse<ESimInstallationInstructionResponse>> GetAll()
        {
            var all = new WebParameters();
            all.StripPaging();
            return GetAll(all);
        }

        public Task<ESimInstallationInstructionResponse> GetById(int id) => Get(id);

        public async Task<ESimInstallationInstructionPageResponse> GetByDeviceType(DeviceType deviceType, ServiceLanguage language)
        {
            var instruction = await _db.ESimInstallationInstructions.AsNoTracking().OrderByDescending(i => i.Id).FirstOrDefaultAsync(i => i.DeviceType == deviceType)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new ESimInstallationInstructionPageResponse
            {
                DeviceType = instruction.DeviceType,
                Title = language.Localize(instruction.TitleEn, instruction.TitleAr),
                Steps = language.Localize(instruction.StepsEn, instruction.StepsAr),
                VideoUrl = instruction.VideoUrl
            };
        }
    }
}
