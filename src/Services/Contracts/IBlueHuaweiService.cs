using System.Threading.Tasks;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBlueHuaweiService
    {
        Task SubscribeToJunior();
        Task UnSubscribeFromJunior();
        Task<string> AddOrModifySharedBenifits(string parentMsisdn, string jouniorMsisdn, string freeUnitOfferId, string freeUnitType, string measureUnit);
        Task<string> DeleteSharedBenifits(string parentMsisdn, string jouniorMsisdn, string freeUnitType);
        Task<string> AddFNFNum(string parentMsisdn, string jouniorMsisdn, Entities.Enums.BlueGroupOperationType operationType);
        Task<string> ManagePaymentRelation(string parentMsisdn, string jouniorMsisdn, Entities.Enums.BluePaymentRelationOperationType actionType);
    }
}
