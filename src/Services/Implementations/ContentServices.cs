using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.DeepLinking;
using TorroRex.Entities.API.Models.NationalityModels;
using TorroRex.Entities.API.Models.PopUpModels;
using TorroRex.Entities.API.Models.SocialMediaDto;
using TorroRex.Entities.API.Models.ThirdPartyErrorModels;
using TorroRex.Entities.API.Models.WebsiteMetadataModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Mapster;

namespace TorroRex.Services.Services.Implementations
{
    public class ThirdPartyErrorService : BaseService<ThirdPartyError, ThirdPartyErrorDTO, CreateThirdPartyErrorRequest, UpdateThirdPartyErrorRequest, ThirdPartyErrorParameters>, IThirdPartyErrorService
    {
        public ThirdPartyErrorService(TorroRexOperationsDB db) : base(db)
        {
        }
    }

    public class WebsiteMetadataService : BaseService<WebsiteMetadata, WebsiteMetadataDTO, CreateWebsiteMetadataRequest, UpdateWebsiteMetadataRequest, WebParameters>, IWebsiteMetadataService
    {
        public WebsiteMetadataService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<WebsiteMetadataView>> GetMetadataList(ServiceLanguage language)
        {
            var pages = await _db.WebsiteMetadata.AsNoTracking().OrderBy(m => m.Page).ToListAsync();
            return pages.Select(m => new WebsiteMetadataView
            {
                Page = m.Page,
                Title = language.Localize(m.TitleEn, m.TitleAr),
                Description = language.Localize(m.DescriptionEn, m.DescriptionAr),
                Keywords = language.Localize(m.KeywordsEn, m.KeywordsAr)
            }).ToListResponse();
        }
    }

    public class SocialMediaLookupService : ISocialMediaLookupService
    {
        private readonly TorroRexOperationsDB _db;

        public SocialMediaLookupService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<BaseListResponse<SocialMediaLookupDto>> GetAllSocialMediaLookup(ServiceLanguage language)
        {
            var accounts = await _db.SocialMediaLookups.AsNoTracking().OrderBy(s => s.Order).ToListAsync();
            return accounts.Select(s => new SocialMediaLookupDto { Id = s.Id, Name = language.Localize(s.NameEn, s.NameAr), Url = s.Url, IconUrl = s.IconUrl }).ToListResponse();
        }
    }

    public class PopUpService : IPopUpService
    {
        private readonly TorroRexOperationsDB _db;

        public PopUpService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<PopUpDTO> GetByKey(string key)
        {
            var popUp = await _db.PopUps.AsNoTracking().FirstOrDefaultAsync(p => p.Key == key && p.IsActive)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return popUp.Adapt<PopUpDTO>();
        }
    }

    public class DeepLinkingService : IDeepLinkingService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public DeepLinkingService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        public async Task<DeepLinkDTO> GetUrl(string page)
        {
            if (string.IsNullOrEmpty(page))
                throw new KSAException(KSAExceptionCode.General.RequiredField);
            var link = await _db.DeepLinks.AsNoTracking().FirstOrDefaultAsync(l => l.Page == page)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new DeepLinkDTO { Page = link.Page, Url = _config.DeepLinking.WebviewBaseUrl.TrimEnd('/') + "/" + link.Path.TrimStart('/') };
        }

        public async Task DeepLinkingLog(DeepLinkingLogRequest request, int clientId)
        {
            _db.DeepLinkingLogs.Add(new DeepLinkingLog { ClientId = clientId, Page = request.Page, Source = request.Source, AddedDate = DateTime.UtcNow });
            await _db.SaveChangesAsync();
        }
    }

    public class NationalityService : INationalityService
    {
        private readonly TorroRexOperationsDB _db;

        public NationalityService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<BaseListResponse<NationalityDTO>> GetAll(MobileNationalityParameters parameters, ServiceLanguage language)
        {
            var query = _db.Nationalities.AsNoTracking();
            if (!string.IsNullOrEmpty(parameters.Name))
                query = query.Where(n => EF.Functions.ILike(n.NameEn, "%" + parameters.Name + "%") || n.NameAr.Contains(parameters.Name));
            var nationalities = (await query.ToListAsync())
                .Select(n => new NationalityDTO { Id = n.Id, Code = n.Code, Name = language.Localize(n.NameEn, n.NameAr) })
                .OrderBy(n => n.Name).ToList();
            return new BaseListResponse<NationalityDTO>
            {
                Count = nationalities.Count,
                Data = nationalities.AsQueryable().Page(parameters)
            };
        }
    }
}
