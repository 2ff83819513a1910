using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.Models.ClientModels.Mobile;
using TorroRex.Entities.API.Models.ExtraSimModels;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Semati;

namespace TorroRex.Services.Services.Implementations
{
    public class ClientService : IClientService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly IServiceProvider _services;
        private readonly ConfigurationSettings _config;

        public ClientService(TorroRexOperationsDB db, IServiceProvider services, ConfigurationSettings config)
        {
            _db = db;
            _services = services;
            _config = config;
        }

        private async Task<Client> Find(int? id) =>
            await _db.Clients.Include(c => c.Nationality).FirstOrDefaultAsync(c => c.Id == id) ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);

        private Task<List<ClientLine>> Lines(int clientId) => _db.ClientLines.AsNoTracking().Where(l => l.ClientId == clientId).OrderBy(l => l.Id).ToListAsync();

        /// <summary>The clients the parameters filter, a phone number looked for in the national form the clients are kept in.</summary>
        private IQueryable<Client> Filtered(ClientParameters parameters)
        {
            parameters.PhoneNumber = parameters.PhoneNumber?.ToSaudiNationalNumber();
            return _db.Clients.AsNoTracking().FilterBy(parameters);
        }

        public async Task<TotalsWithData<ClientGridView>> GetTotalsWithData(ClientParameters parameters)
        {
            var clients = await Filtered(parameters).SortBy(parameters).Page(parameters).ToListAsync();
            return new TotalsWithData<ClientGridView> { Count = await Filtered(parameters).CountAsync(), Data = clients.Adapt<List<ClientGridView>>() };
        }

        public async Task<BaseListResponse<ClientGridView>> GetGridView(ClientParameters parameters)
        {
            var totals = await GetTotalsWithData(parameters);
            return new BaseListResponse<ClientGridView> { Count = totals.Count, Data = totals.Data };
        }

        public async Task<ClientTotals> GetClientTotals(ClientParameters parameters) => new ClientTotals { Count = await Filtered(parameters).CountAsync() };

        public async Task<ClientDetailView> GetDetails(int id)
        {
            var client = await _db.Clients.AsNoTracking().Include(c => c.Nationality).FirstOrDefaultAsync(c => c.Id == id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var details = client.Adapt<ClientDetailView>();
            details.Lines = (await Lines(id)).Adapt<List<ClientLineDTO>>();
            return details;
        }

        public async Task SendChangePasswordEmail(ChangePasswordRequest request)
        {
            var client = await _db.Clients.FindAsync(request.ClientId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (string.IsNullOrEmpty(client.Email))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            await SendPasswordResetOTP(new EmailModel { Email = client.Email }, client.Language);
        }

        public async Task ChangeNationality(ChangeNationalityRequest request)
        {
            var client = await _db.Clients.FirstOrDefaultAsync(c => c.PhoneNumber == request.PhoneNumber) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (!await _db.Nationalities.AnyAsync(n => n.Id == request.NationalityId))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            client.NationalityId = request.NationalityId;
            await _db.SaveChangesAsync();
        }

        public async Task<ClientProfileMobile> GetMobileClientProfile(int? clientId, int? primaryClientId, ServiceLanguage language)
        {
            var client = await Find(clientId);
            var profile = client.Adapt<ClientProfileMobile>();
            profile.Nationality = client.Nationality == null ? null : language.Localize(client.Nationality.NameEn, client.Nationality.NameAr);
            profile.Lines = (await Lines(client.Id)).Adapt<List<ClientLineDTO>>();
            return profile;
        }

        public async Task<LightClientProfile> GetLightClientProfile(int? clientId, int? primaryClientId, ServiceLanguage language) =>
            (await Find(clientId)).Adapt<LightClientProfile>();

        public async Task<List<ExtraSimDto>> GetMyExtraSIMs(int? clientId, int? primaryClientId) =>
            (await Lines((await Find(clientId)).Id)).Where(l => l.Type == LineType.ExtraSim).Adapt<List<ExtraSimDto>>();

        public async Task<ClientDataDTO> GetDefaultPhoneNumber(int? clientId)
        {
            var client = await Find(clientId);
            return new ClientDataDTO { ClientId = client.Id, PhoneNumber = client.PhoneNumber };
        }

        public async Task ChangePassword(ChangePasswordDTO changePassword, int clientId, ServiceLanguage language)
        {
            var client = await Find(clientId);
            if (!PasswordHelper.Verify(client.PasswordHash, changePassword.OldPassword))
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            client.PasswordHash = PasswordHelper.Hash(changePassword.Password);
            await _db.SaveChangesAsync();
        }

        public async Task SendPasswordResetOTP(EmailModel email, ServiceLanguage language)
        {
            if (await _db.Clients.AnyAsync(c => c.Email == email.Email))
                await _services.GetRequiredService<IOTPCodeService>().Send(email.Email, OTPType.PasswordReset, language);
        }

        public async Task<PasswordResetToken> VerifyPasswordResetCode(VerifyPasswordResetModel request)
        {
            await _services.GetRequiredService<IOTPCodeService>().ValidateConfirmationCode(request.Email, request.Code, OTPType.PasswordReset);
            var client = await _db.Clients.FirstAsync(c => c.Email == request.Email);
            var reset = new PasswordReset { ClientId = client.Id, Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)), ExpiresAt = DateTime.UtcNow.AddMinutes(_config.Otp.ExpiryMinutes) };
            _db.PasswordResets.Add(reset);
            await _db.SaveChangesAsync();
            return new PasswordResetToken { Token = reset.Token, ExpiresAt = reset.ExpiresAt };
        }

        public async Task ResetPassword(ResetPasswordModel request)
        {
            var reset = await _db.PasswordResets.FirstOrDefaultAsync(r => r.Token == request.Token && !r.IsUsed && r.ExpiresAt > DateTime.UtcNow)
                ?? throw new KSAException(KSAExceptionCode.Otp.InvalidCode);
            reset.IsUsed = true;
            (await _db.Clients.FindAsync(reset.ClientId)).PasswordHash = PasswordHelper.Hash(request.Password);
            await _db.SaveChangesAsync();
        }

        public async Task<MultiSimDTO> GetAllowedExtraSimInfo(int? clientId, string msisdn, ServiceLanguage language)
        {
            var lines = await Lines((await Find(clientId)).Id);
            if (!lines.Any(l => l.Msisdn == msisdn && l.Type == LineType.Primary))
                throw new KSAException(KSAExceptionCode.Client.InvalidClientMsisdn);
            var active = lines.Count(l => l.Type == LineType.ExtraSim && l.MainMsisdn == msisdn && l.IsActive);
            var allowed = _config.General.AllowedExtraSims;
            return new MultiSimDTO
            {
                Msisdn = msisdn,
                AllowedExtraSims = allowed,
                ActiveExtraSims = active,
                CanAddExtraSim = active < allowed,
                Message = active < allowed
                    ? language.Localize($"You can add {allowed - active} more extra SIM(s).", $"يمكنك إضافة {allowed - active} شريحة إضافية.")
                    : language.Localize("You have all the extra SIMs this line allows.", "لديك كل الشرائح الإضافية المسموح بها لهذا الخط.")
            };
        }

        public async Task<SimDTO> GetActiveExtraSim(int? clientId, string msisdn)
        {
            var line = (await Lines((await Find(clientId)).Id)).FirstOrDefault(l => l.Type == LineType.ExtraSim && l.MainMsisdn == msisdn && l.IsActive)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return line.Adapt<SimDTO>();
        }

        public async Task UpdateCustomerInformation(UpdateCustomerProfileRequest request, int clientId, ServiceLanguage language)
        {
            request.Adapt(await Find(clientId));
            await _db.SaveChangesAsync();
        }

        public Task<GuestStatusDTO> GetGuestStatus(GuestStatusRequest request, ServiceLanguage language, SessionTokenType deviceType) =>
            _services.GetOtoOrderService().GetGuestStatus(request, language, deviceType);

        public Task CancelSimReplacementOrder(string msisdn, string idNumber) => _services.GetOtoOrderService().CancelSimReplacementOrder(msisdn, idNumber);

        public Task<BaseListResponse<OrderListMobileView>> GetOrders(int? clientId, bool onlyPaid) => _services.GetOtoOrderService().GetClientOrders(clientId, onlyPaid);

        public Task ChangeNationalityOrNationalId(ChangeSematiNationalityRequest request, int clientId) =>
            _services.GetClientActivationService().ChangeNationalityOrNationalId(request, clientId);

        public async Task<string> GetPhoneNumber(int? clientId) => (await _db.Clients.FindAsync(clientId ?? 0))?.PhoneNumber;

        public Task<bool> ValidateMsisdnWithClientId(int? clientId, string msisdn) => _db.Owns(clientId, msisdn);

        public async Task<BasicProfileData> GetBasicProfileInfo(int clientId)
        {
            var client = await _db.Clients.AsNoTracking().FirstOrDefaultAsync(c => c.Id == clientId);
            if (client == null)
                return null;
            var profile = client.Adapt<BasicProfileData>();
            profile.ClientId = client.Id;
            profile.PaymentType = (await _db.ClientLines.AsNoTracking().FirstOrDefaultAsync(l => l.ClientId == clientId && l.Msisdn == client.PhoneNumber))?.PaymentType;
            return profile;
        }

        public async Task<int?> ValidateClient(int? clientId, string msisdn)
        {
            if (clientId != null)
                return clientId;
            var number = msisdn.ToSaudiNationalNumber();
            var client = await _db.Clients.FirstOrDefaultAsync(c => c.PhoneNumber == number);
            if (client == null)
            {
                client = new Client { Guid = Guid.NewGuid(), PhoneNumber = number, RegistrationDate = DateTime.UtcNow };
                _db.Clients.Add(client);
                await _db.SaveChangesAsync();
            }
            return client.Id;
        }

        public async Task<Client> Get(int id) => await _db.Clients.FindAsync(id);

        public async Task<string> GetNationalityId(string phoneNumber) =>
            (await _services.GetRequiredService<IHttpClientFactory>().CreateClient("Semati").Call<Entities.API.Models.SematiModels.IndividualService.PersonInfoDTO>("Semati", HttpMethod.Get,
                "numbers/" + Uri.EscapeDataString(phoneNumber.ToSaudiNationalNumber()))).IdNumber;

        public async Task DeleteExtraSimOrders(string userEmail)
        {
            var client = await _db.Clients.FirstOrDefaultAsync(c => c.Email == userEmail) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var orders = _db.OtoOrders.Where(o => o.ClientId == client.Id && o.BoughtItemName == OrderKinds.ExtraSim);
            await _db.ExtraSimActivations.Where(a => orders.Select(o => o.Id).Contains(a.OrderId)).ExecuteDeleteAsync();
            await orders.ExecuteDeleteAsync();
        }
    }

    public static class ClientLineExtensions
    {
        /// <summary>Whether a number, in any of its forms, is the client's: its own, one of its lines, or a secondary line it added.</summary>
        public static async Task<bool> Owns(this TorroRexOperationsDB db, int? clientId, string msisdn)
        {
            msisdn = msisdn?.ToSaudiNationalNumber();
            return await db.Clients.AnyAsync(c => c.Id == clientId && c.PhoneNumber == msisdn)
                || await db.ClientLines.AnyAsync(l => l.ClientId == clientId && l.Msisdn == msisdn)
                || await db.SecondaryLines.AnyAsync(l => l.OwnerClientId == clientId && l.Msisdn == msisdn);
        }

        /// <summary>The number asked about: as given, or the client's own when none is given.</summary>
        public static async Task<string> NumberOf(this TorroRexOperationsDB db, int? clientId, string msisdn) =>
            string.IsNullOrWhiteSpace(msisdn) ? await db.LineOf(clientId, null) : msisdn.ToSaudiNationalNumber();

        /// <summary>
        /// The number a client acts on: its own when none is given; otherwise the number, which must be
        /// the client's (Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo). A guest's number is taken as sent.
        /// </summary>
        public static async Task<string> LineOf(this TorroRexOperationsDB db, int? clientId, string msisdn)
        {
            if (string.IsNullOrWhiteSpace(msisdn))
                return await db.Clients.Where(c => c.Id == clientId).Select(c => c.PhoneNumber).FirstOrDefaultAsync()
                    ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            if (clientId != null && !await db.Owns(clientId, msisdn))
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            return msisdn.ToSaudiNationalNumber();
        }
    }
}
