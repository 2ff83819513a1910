using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.AddressModels;
using TorroRex.Entities.API.Models.Adjust;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientDeviceDetailsModels;
using TorroRex.Entities.API.Models.ContactUsModels.Requests;
using TorroRex.Entities.API.Models.EarlyAccessCodeModels;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.SecondaryLineModels;
using TorroRex.Entities.API.Models.SecurityPINModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Adjust;

namespace TorroRex.Services.Services.Implementations
{
    public class EarlyAccessCodeService : BaseService<EarlyAccessCode, EarlyAccessCodeDTO, CreateAccessCodeModel, UpdateEarlyAccessCodeModel, EarlyAccessCodeParameters>, IEarlyAccessCodeService
    {
        private readonly IOTPCodeService _otpCodeService;
        private readonly ISessionTokenService _sessionTokenService;

        public EarlyAccessCodeService(TorroRexOperationsDB db, IOTPCodeService otpCodeService, ISessionTokenService sessionTokenService) : base(db)
        {
            _otpCodeService = otpCodeService;
            _sessionTokenService = sessionTokenService;
        }

        public async Task<EarlyAccessCodeDTO> Add(CreateAccessCodeModel model)
        {
            if (await _db.EarlyAccessCodes.AnyAsync(c => c.PhoneNumber == model.PhoneNumber))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
            var code = model.Adapt<EarlyAccessCode>();
            code.AddedDate = DateTime.UtcNow;
            _db.EarlyAccessCodes.Add(code);
            await _db.SaveChangesAsync();
            return code.Adapt<EarlyAccessCodeDTO>();
        }

        public async Task ImportCodes(IFormFile file)
        {
            foreach (var row in ExcelReader.Read<EarlyAccessCode>(file))
            {
                var phoneNumber = row.PhoneNumber?.Trim();
                if (string.IsNullOrEmpty(phoneNumber) || row.ExpiryDate == default)
                    throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
                var code = await _db.EarlyAccessCodes.FirstOrDefaultAsync(c => c.PhoneNumber == phoneNumber);
                if (code == null)
                    _db.EarlyAccessCodes.Add(code = new EarlyAccessCode { PhoneNumber = phoneNumber, AddedDate = DateTime.UtcNow });
                code.ExpiryDate = row.ExpiryDate;
            }
            await _db.SaveChangesAsync();
        }

        public async Task RequestAccessCode(MobileEarlyAccessCodeModel model, ServiceLanguage language)
        {
            if (await _db.EarlyAccessCodes.AnyAsync(c => c.PhoneNumber == model.PhoneNumber))
                await _otpCodeService.Send(model.PhoneNumber, OTPType.EarlyAccess, language);
        }

        public async Task<VerifyPasscodeDTO> VerifyAccessCode(MobilePasscodeModel model)
        {
            await _otpCodeService.ValidateConfirmationCode(model.PhoneNumber, model.Passcode, OTPType.EarlyAccess);
            var code = await _db.EarlyAccessCodes.AsNoTracking().FirstAsync(c => c.PhoneNumber == model.PhoneNumber);
            var token = await _sessionTokenService.Create(new SessionToken { Type = SessionTokenType.MobileApp, IsGuest = true, PhoneNumber = model.PhoneNumber });
            return new VerifyPasscodeDTO { Token = token, IsEnabled = code.ExpiryDate > DateTime.UtcNow, IsVerified = true };
        }
    }

    public class ClientAddressService : IClientAddressService
    {
        private readonly TorroRexOperationsDB _db;

        public ClientAddressService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        private async Task<ClientAddress> Find(int? clientId, int id) =>
            await _db.ClientAddresses.FirstOrDefaultAsync(a => a.Id == id && a.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        /// <summary>The address becomes the only shipping address when it is marked so or is the client's only one.</summary>
        private async Task SaveShipping(ClientAddress address)
        {
            var others = await _db.ClientAddresses.Where(a => a.ClientId == address.ClientId && a.Id != address.Id).ToListAsync();
            address.IsDefaultShipping |= others.Count == 0;
            foreach (var other in others.Where(_ => address.IsDefaultShipping))
                other.IsDefaultShipping = false;
            await _db.SaveChangesAsync();
        }

        public async Task<ClientAddressDTO> Create(int? clientId, CreateClientAddressRequest request)
        {
            var address = request.Adapt<ClientAddress>();
            address.ClientId = clientId ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            _db.ClientAddresses.Add(address);
            await SaveShipping(address);
            return address.Adapt<ClientAddressDTO>();
        }

        public async Task<ClientAddressDTO> Update(int? clientId, UpdateClientAddressRequest request)
        {
            var address = request.Adapt(await Find(clientId, request.Id));
            await SaveShipping(address);
            return address.Adapt<ClientAddressDTO>();
        }

        public async Task<ClientAddressDTO> Get(int? clientId, int id) => (await Find(clientId, id)).Adapt<ClientAddressDTO>();

        public async Task<ClientAddressDTO> GetShippingAddress(int? clientId) =>
            (await _db.ClientAddresses.AsNoTracking().FirstOrDefaultAsync(a => a.ClientId == clientId && a.IsDefaultShipping)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound)).Adapt<ClientAddressDTO>();

        public async Task<IEnumerable<ClientAddressDTO>> GetAll(int? clientId) =>
            (await _db.ClientAddresses.AsNoTracking().Where(a => a.ClientId == clientId).OrderBy(a => a.Id).ToListAsync()).Adapt<List<ClientAddressDTO>>();

        public async Task Delete(int? clientId, int id)
        {
            _db.ClientAddresses.Remove(await Find(clientId, id));
            await _db.SaveChangesAsync();
        }
    }

    public class ClientDeviceDetailsService : IClientDeviceDetailsService
    {
        private readonly TorroRexOperationsDB _db;

        public ClientDeviceDetailsService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<ClientDeviceDetailsDto> Create(ClientDeviceDetailsRequest request)
        {
            var device = await _db.ClientDeviceDetails.FirstOrDefaultAsync(d => d.Token == request.Token);
            if (device == null)
                _db.ClientDeviceDetails.Add(device = new ClientDeviceDetails());
            request.Adapt(device);
            device.UpdatedDate = DateTime.UtcNow;
            await _db.SaveChangesAsync();
            return device.Adapt<ClientDeviceDetailsDto>();
        }

        public async Task<BaseListResponse<ClientDeviceDetailsDto>> GetAll() =>
            (await _db.ClientDeviceDetails.AsNoTracking().OrderBy(d => d.Id).ToListAsync()).Adapt<List<ClientDeviceDetailsDto>>().ToListResponse();

        public async Task<BaseListResponse<ClientDeviceDetailsDto>> GetByClientId(int? clientId) =>
            (await _db.ClientDeviceDetails.AsNoTracking().Where(d => d.ClientId == clientId).OrderBy(d => d.Id).ToListAsync()).Adapt<List<ClientDeviceDetailsDto>>().ToListResponse();

        public Task Delete(string token, int? clientId) => _db.ClientDeviceDetails.Where(d => d.Token == token && d.ClientId == clientId).ExecuteDeleteAsync();
    }

    public class SecurityPINService : ISecurityPINService
    {
        private readonly TorroRexOperationsDB _db;

        public SecurityPINService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task SetPIN(SecurityPINRequestModel request, int clientId)
        {
            var pin = await _db.SecurityPINs.FirstOrDefaultAsync(p => p.ClientId == clientId);
            if (pin == null)
                _db.SecurityPINs.Add(pin = new SecurityPIN { ClientId = clientId });
            pin.PinHash = PasswordHelper.Hash(request.Pin);
            pin.UpdatedDate = DateTime.UtcNow;
            await _db.SaveChangesAsync();
        }

        public async Task ValidatePIN(SecurityPINRequestModel request, int clientId, ServiceLanguage language)
        {
            var pin = await _db.SecurityPINs.AsNoTracking().FirstOrDefaultAsync(p => p.ClientId == clientId) ?? throw new KSAException(KSAExceptionCode.SecurityPIN.NotSet);
            if (!PasswordHelper.Verify(pin.PinHash, request.Pin))
                throw new KSAException(KSAExceptionCode.SecurityPIN.InvalidPIN);
        }

        public async Task ValidatePIN(GuestSecurityPINRequest request, ServiceLanguage language)
        {
            var client = await _db.Clients.AsNoTracking().FirstOrDefaultAsync(c => c.PhoneNumber == request.PhoneNumber) ?? throw new KSAException(KSAExceptionCode.SecurityPIN.NotSet);
            await ValidatePIN(request, client.Id, language);
        }
    }

    public class SecondaryLineService : ISecondaryLineService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly IOTPCodeService _otpCodeService;

        public SecondaryLineService(TorroRexOperationsDB db, IOTPCodeService otpCodeService)
        {
            _db = db;
            _otpCodeService = otpCodeService;
        }

        private static int Owner(int? clientId, int? primaryClientId) => primaryClientId ?? clientId ?? throw new KSAException(KSAExceptionCode.General.SessionExpired);

        private async Task<SecondaryLine> Find(int owner, int id) =>
            await _db.SecondaryLines.FirstOrDefaultAsync(l => l.Id == id && l.OwnerClientId == owner) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        /// <summary>A number the owner may add: neither one of its own lines nor one it follows already.</summary>
        private async Task EnsureAddable(int owner, string msisdn)
        {
            if (await _db.Owns(owner, msisdn))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
        }

        public async Task ValidateSecondaryLine(int? clientId, BaseSecondaryLineRequest request)
        {
            await EnsureAddable(clientId.Value, request.Msisdn);
            var language = (await _db.Clients.FindAsync(clientId.Value))?.Language ?? ServiceLanguage.English;
            await _otpCodeService.Send(request.Msisdn, OTPType.SecondaryLine, language);
        }

        public async Task<SecondaryLineResponse> AddSecondaryLine(int? clientId, int? primaryClientId, SecondaryLineRequest request)
        {
            var owner = Owner(clientId, primaryClientId);
            await EnsureAddable(owner, request.Msisdn);
            await _otpCodeService.ValidateConfirmationCode(request.Msisdn, request.Code, OTPType.SecondaryLine);
            var line = new SecondaryLine
            {
                OwnerClientId = owner,
                Msisdn = request.Msisdn.ToSaudiNationalNumber(),
                Name = request.Name,
                IsDefault = !await _db.SecondaryLines.AnyAsync(l => l.OwnerClientId == owner),
                AddedDate = DateTime.UtcNow
            };
            _db.SecondaryLines.Add(line);
            await _db.SaveChangesAsync();
            return line.Adapt<SecondaryLineResponse>();
        }

        public async Task<List<SecondaryLineResponse>> GetMySecondaryLines(int? clientId, int? primaryClientId)
        {
            var owner = Owner(clientId, primaryClientId);
            return (await _db.SecondaryLines.AsNoTracking().Where(l => l.OwnerClientId == owner).OrderBy(l => l.Id).ToListAsync()).Adapt<List<SecondaryLineResponse>>();
        }

        private IQueryable<SecondaryLine> FollowingMyNumber(int? clientId) =>
            _db.SecondaryLines.Where(l => _db.Clients.Any(c => c.Id == clientId && c.PhoneNumber == l.Msisdn) || _db.ClientLines.Any(c => c.ClientId == clientId && c.Msisdn == l.Msisdn));

        public async Task<List<PrimaryLineResponse>> GetMyPrimaryLines(int? clientId) =>
            await FollowingMyNumber(clientId).Join(_db.Clients, l => l.OwnerClientId, c => c.Id,
                    (l, c) => new PrimaryLineResponse { Id = l.Id, OwnerName = (c.FirstName + " " + c.LastName).Trim(), OwnerPhoneNumber = c.PhoneNumber })
                .ToListAsync();

        public async Task SetSecondaryLineAsDefault(int? clientId, int id, int? primaryClientId)
        {
            var owner = Owner(clientId, primaryClientId);
            var line = await Find(owner, id);
            foreach (var other in await _db.SecondaryLines.Where(l => l.OwnerClientId == owner).ToListAsync())
                other.IsDefault = other.Id == line.Id;
            await _db.SaveChangesAsync();
        }

        public async Task UpdateSecondaryLine(int? clientId, int? primaryClientId, int id, SecondaryLineRequest request)
        {
            (await Find(Owner(clientId, primaryClientId), id)).Name = request.Name;
            await _db.SaveChangesAsync();
        }

        public async Task DeleteSecondaryLine(int? clientId, int? primaryClientId, int id)
        {
            _db.SecondaryLines.Remove(await Find(Owner(clientId, primaryClientId), id));
            await _db.SaveChangesAsync();
        }

        public async Task DeleteMyLineFromSecondaryList(int? clientId, int id)
        {
            _db.SecondaryLines.Remove(await FollowingMyNumber(clientId).FirstOrDefaultAsync(l => l.Id == id) ?? throw new KSAException(KSAExceptionCode.General.NotFound));
            await _db.SaveChangesAsync();
        }
    }

    public class ContactUsService : IContactUsService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public ContactUsService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        public async Task SubmitRequest(CreateContactUsRequest request)
        {
            var contact = request.Adapt<ContactUsRequest>();
            contact.AddedDate = DateTime.UtcNow;
            _db.ContactUsRequests.Add(contact);
            await _db.SaveChangesAsync();
            await MailHelper.SendAsync(_config.Email, _config.ContactUs.Email, $"Contact request #{contact.Id}: {contact.Subject}",
                $"From: {contact.Name} <{contact.Email}> {contact.PhoneNumber}\n\n{contact.Message}");
        }
    }

    public class SimCardService : ISimCardService
    {
        private readonly IInventoryHuaweiService _inventory;

        public SimCardService(IInventoryHuaweiService inventory)
        {
            _inventory = inventory;
        }

        /// <summary>The card as the billing system's inventory holds it: unknown NotFound, on the given number Matched, else Mismatch.</summary>
        public async Task<SimCardStatus> IsExistSimCardInfo(SimCardInfoModel simCardInfo)
        {
            QuerySIMStatusDTO card;
            try
            {
                card = await _inventory.QuerySIMStatus(simCardInfo.IccId, 0, null);
            }
            catch (KSAException e) when (e.Code == "Huawei.SimNotFound")
            {
                return SimCardStatus.NotFound;
            }
            return card.Msisdn == simCardInfo.Msisdn.ToSaudiNationalNumber() ? SimCardStatus.Matched : SimCardStatus.Mismatch;
        }
    }

    public class AdjustService : IAdjustService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly IHttpContextAccessor _http;

        public AdjustService(TorroRexOperationsDB db, IHttpContextAccessor http)
        {
            _db = db;
            _http = http;
        }

        public async Task<BaseListResponse<AdjustEventDTO>> GetAllEvents(AdjustEventsParameters parameters)
        {
            var query = _db.AdjustEvents.AsNoTracking().FilterBy(parameters);
            var events = await query.OrderByDescending(e => e.Id).Page(parameters).ToListAsync();
            return new BaseListResponse<AdjustEventDTO> { Count = await query.CountAsync(), Data = events.Adapt<List<AdjustEventDTO>>() };
        }

        public async Task EventsCallback(AdjustEventCallbackRequest callback)
        {
            var adjustEvent = callback.Adapt<AdjustEvent>();
            adjustEvent.Data = _http.HttpContext?.Request.QueryString.Value;
            adjustEvent.CreatedAt = DateTime.UtcNow;
            _db.AdjustEvents.Add(adjustEvent);
            await _db.SaveChangesAsync();
        }
    }
}
