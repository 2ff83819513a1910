using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CareerVacancyModels.DTO;
using TorroRex.Entities.API.Models.CareerVacancyModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class CareerVacancyService : BaseService<CareerVacancy, CareerVacancyExtendDTO, CreateCareerVacancyRequest, UpdateCareerVacancyRequest, CareerVacancyParameters>, ICareerVacancyService
    {
        private readonly ConfigurationSettings _config;

        public CareerVacancyService(TorroRexOperationsDB db, ConfigurationSettings config) : base(db)
        {
            _config = config;
        }

        protected override async Task<CareerVacancy> Find(int id) =>
            await _db.CareerVacancies.Include(v => v.Applications).FirstOrDefaultAsync(v => v.Id == id)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public Task<TotalsBase> GetCareerVacancyTotals(CareerVacancyParameters parameters) => GetTotals(parameters);

        public async Task SubmitApplication(SubmitApplicationRequest request)
        {
            var vacancy = await Find(request.CareerVacancyId.Value);
            if (!vacancy.Visible)
                throw new KSAException(KSAExceptionCode.General.NotFound);

            var folder = _config.FileStorage.CareerApplications;
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(request.File.FileName));
            using (var file = File.Create(path))
                await request.File.CopyToAsync(file);

            _db.CareerApplications.Add(new CareerApplication
            {
                CareerVacancyId = vacancy.Id,
                Name = request.Name,
                Email = request.Email,
                PhoneNumber = request.PhoneNumber,
                FileName = Path.GetFileName(request.File.FileName),
                FilePath = path,
                AddedDate = DateTime.UtcNow
            });
            await _db.SaveChangesAsync();
        }
    }
}
