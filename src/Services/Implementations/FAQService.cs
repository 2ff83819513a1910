using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.FAQModels;
using TorroRex.Entities.API.Models.FAQModels.Mobile;
using TorroRex.Entities.API.Models.FAQTagModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class FAQService : BaseService<FAQ, FAQDTO, CreateFAQRequest, UpdateFAQRequest, FAQViewParameters>, IFAQService
    {
        public FAQService(TorroRexOperationsDB db) : base(db)
        {
        }

        protected override IQueryable<FAQ> Query(FAQViewParameters parameters) => base.Query(parameters).Include(f => f.FAQTag);

        Task<BaseListResponse<FAQView>> IFAQService.GetAll(FAQViewParameters parameters) => GetList<FAQView>(parameters);

        public async Task<BaseListResponse<FAQMobile>> GetAll(ServiceLanguage language)
        {
            var faqs = await _db.FAQs.AsNoTracking().Include(f => f.FAQTag).OrderBy(f => f.Order).ThenBy(f => f.Id).ToListAsync();
            return faqs.Select(f => new FAQMobile
            {
                Id = f.Id,
                Tag = f.FAQTag == null ? null : language.Localize(f.FAQTag.NameEn, f.FAQTag.NameAr),
                Question = language.Localize(f.QuestionEn, f.QuestionAr),
                Answer = language.Localize(f.AnswerEn, f.AnswerAr)
            }).ToListResponse();
        }
    }

    public class FAQTagService : BaseService<FAQTag, FAQTagDTO, CreateFAQTagRequest, UpdateFAQTagRequest, FAQTagParameters>, IFAQTagService
    {
        public FAQTagService(TorroRexOperationsDB db) : base(db)
        {
        }
    }
}
