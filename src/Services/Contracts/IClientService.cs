using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.Models.ClientModels.Mobile;
using TorroRex.Entities.API.Models.ExtraSimModels;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    /// <summary>The clients: their accounts, lines and profiles.</summary>
    public interface IClientService
    {
        Task<TotalsWithData<ClientGridView>> GetTotalsWithData(ClientParameters parameters);
        /// <summary>The national id a number is registered to in the line registry.</summary>
        Task<string> GetNationalityId(string phoneNumber);
        /// <summary>Removes the extra-SIM orders, with their activations, of the client with the e-mail address.</summary>
        Task DeleteExtraSimOrders(string userEmail);
        Task<BaseListResponse<ClientGridView>> GetGridView(ClientParameters parameters);
        Task<ClientTotals> GetClientTotals(ClientParameters parameters);
        Task<ClientDetailView> GetDetails(int id);
        /// <summary>Mails the client a password reset code.</summary>
        Task SendChangePasswordEmail(ChangePasswordRequest request);
        /// <summary>Sets the nationality of the client of a number.</summary>
        Task ChangeNationality(ChangeNationalityRequest request);

        Task<ClientProfileMobile> GetMobileClientProfile(int? clientId, int? primaryClientId, ServiceLanguage language);
        Task<LightClientProfile> GetLightClientProfile(int? clientId, int? primaryClientId, ServiceLanguage language);
        Task<List<ExtraSimDto>> GetMyExtraSIMs(int? clientId, int? primaryClientId);
        Task<ClientDataDTO> GetDefaultPhoneNumber(int? clientId);
        /// <summary>Changes the client's password once its old one is confirmed.</summary>
        Task ChangePassword(ChangePasswordDTO changePassword, int clientId, ServiceLanguage language);
        /// <summary>Mails a password reset code to a client's address; an unknown address gets nothing.</summary>
        Task SendPasswordResetOTP(EmailModel email, ServiceLanguage language);
        /// <summary>Checks the reset code and gives a token that allows one reset.</summary>
        Task<PasswordResetToken> VerifyPasswordResetCode(VerifyPasswordResetModel request);
        Task ResetPassword(ResetPasswordModel request);
        /// <summary>How many extra SIMs one of the client's main lines may have and has.</summary>
        Task<MultiSimDTO> GetAllowedExtraSimInfo(int? clientId, string msisdn, ServiceLanguage language);
        /// <summary>The active extra SIM of one of the client's main lines.</summary>
        Task<SimDTO> GetActiveExtraSim(int? clientId, string msisdn);
        Task UpdateCustomerInformation(UpdateCustomerProfileRequest request, int clientId, ServiceLanguage language);

        Task<GuestStatusDTO> GetGuestStatus(GuestStatusRequest request, ServiceLanguage language, SessionTokenType deviceType);
        Task CancelSimReplacementOrder(string msisdn, string idNumber);
        Task<BaseListResponse<OrderListMobileView>> GetOrders(int? clientId, bool onlyPaid);
        Task ChangeNationalityOrNationalId(ChangeSematiNationalityRequest request, int clientId);

        /// <summary>The client's default line.</summary>
        Task<string> GetPhoneNumber(int? clientId);
        /// <summary>Whether the number is one of the client's lines or secondary lines.</summary>
        Task<bool> ValidateMsisdnWithClientId(int? clientId, string msisdn);
        Task<BasicProfileData> GetBasicProfileInfo(int clientId);
        /// <summary>The client given, else the client of the number, who is made a client if it is none yet.</summary>
        Task<int?> ValidateClient(int? clientId, string msisdn);
        Task<Client> Get(int id);
    }
}
