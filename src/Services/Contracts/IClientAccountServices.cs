using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.AddressModels;
using TorroRex.Entities.API.Models.Adjust;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientDeviceDetailsModels;
using TorroRex.Entities.API.Models.ContactUsModels.Requests;
using TorroRex.Entities.API.Models.SecondaryLineModels;
using TorroRex.Entities.API.Models.SecurityPINModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    /// <summary>A client's saved addresses; each id is looked up among the calling client's own.</summary>
    public interface IClientAddressService
    {
        /// <summary>Saves an address; the first one, or one marked so, becomes the shipping address.</summary>
        Task<ClientAddressDTO> Create(int? clientId, CreateClientAddressRequest request);
        Task<ClientAddressDTO> Update(int? clientId, UpdateClientAddressRequest request);
        Task<ClientAddressDTO> Get(int? clientId, int id);
        Task<ClientAddressDTO> GetShippingAddress(int? clientId);
        Task<IEnumerable<ClientAddressDTO>> GetAll(int? clientId);
        Task Delete(int? clientId, int id);
    }

    public interface IClientDeviceDetailsService
    {
        /// <summary>Registers a device by its push token, for the client that now uses it.</summary>
        Task<ClientDeviceDetailsDto> Create(ClientDeviceDetailsRequest request);
        Task<BaseListResponse<ClientDeviceDetailsDto>> GetAll();
        Task<BaseListResponse<ClientDeviceDetailsDto>> GetByClientId(int? clientId);
        /// <summary>Deletes the client's device with the push token.</summary>
        Task Delete(string token, int? clientId);
    }

    public interface ISecurityPINService
    {
        Task SetPIN(SecurityPINRequestModel request, int clientId);
        /// <summary>A PIN that is not the client's is refused with SecurityPIN.InvalidPIN.</summary>
        Task ValidatePIN(SecurityPINRequestModel request, int clientId, ServiceLanguage language);
        Task ValidatePIN(GuestSecurityPINRequest request, ServiceLanguage language);
    }

    /// <summary>
    /// The other numbers a client follows in its account. The owner is the primary client of a
    /// linked session, else the client.
    /// </summary>
    public interface ISecondaryLineService
    {
        /// <summary>Adds a number whose code (sent by ValidateSecondaryLine) is confirmed.</summary>
        Task<SecondaryLineResponse> AddSecondaryLine(int? clientId, int? primaryClientId, SecondaryLineRequest request);
        /// <summary>Sends a code to a number the client may add.</summary>
        Task ValidateSecondaryLine(int? clientId, BaseSecondaryLineRequest request);
        Task<List<SecondaryLineResponse>> GetMySecondaryLines(int? clientId, int? primaryClientId);
        /// <summary>The accounts that follow the client's number.</summary>
        Task<List<PrimaryLineResponse>> GetMyPrimaryLines(int? clientId);
        Task SetSecondaryLineAsDefault(int? clientId, int id, int? primaryClientId);
        Task UpdateSecondaryLine(int? clientId, int? primaryClientId, int id, SecondaryLineRequest request);
        Task DeleteSecondaryLine(int? clientId, int? primaryClientId, int id);
        /// <summary>Takes the client's number off another account's secondary lines.</summary>
        Task DeleteMyLineFromSecondaryList(int? clientId, int id);
    }

    public interface IContactUsService
    {
        /// <summary>Keeps a request and mails it to the address the settings name.</summary>
        Task SubmitRequest(CreateContactUsRequest request);
    }

    public interface ISimCardService
    {
        Task<SimCardStatus> IsExistSimCardInfo(SimCardInfoModel simCardInfo);
    }
}

namespace TorroRex.Services.Services.Contracts.Adjust
{
    public interface IAdjustService
    {
        Task<BaseListResponse<AdjustEventDTO>> GetAllEvents(AdjustEventsParameters parameters);
        /// <summary>Keeps what the ad network sent back about an event.</summary>
        Task EventsCallback(AdjustEventCallbackRequest callback);
    }
}
