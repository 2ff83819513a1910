using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.API.Models.OrderSummaryModels;
using TorroRex.Entities.API.Models.SimUsageModels;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.Models.XMLResponses.AccountServices;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    /// <summary>Balances, free units and subscriptions of a number, from the billing system.</summary>
    public interface IAccountHuaweiService
    {
        /// <summary>The balance and the free units, named and measured as the free unit catalog says, in the client's language.</summary>
        Task<AccountBalanceAndFreeUnitDTO> QueryBalanceAndFreeUnit(string msisdn, ServiceLanguage language);
        Task<List<PurchasedOfferingDTO>> QueryPurchasedSupplementaryOfferings(string msisdn, ServiceLanguage language, int? clientId);
        Task<AllSubscriptions> GetSubscriptionsList(string msisdn, ServiceLanguage language, int? clientId);
        Task<QueryAcctInfoRspMsg> QueryAccountInformation(string msisdn);
        Task<Entities.API.Models.DeveloperToolModels.AccountDetailsDTO> QueryClientBalanceDetails(string msisdn);
        /// <summary>The Blue giga coins left: the remaining GIGA_COIN free units.</summary>
        Task<decimal> queryBlueGigaCoin(QueryBalanceRequest request, ServiceLanguage language);
    }

    public interface IAccountsReceivablesHuaweiService
    {
        /// <summary>Refuses a transfer from this number that the billing system would not make, or of an amount that is not a transfer denomination.</summary>
        Task ValidateBalanceTransfer(string msisdn, TransferBalanceRequest request);
        /// <summary>Moves the amount from the client's number to the receiver's.</summary>
        Task TransferBalance(TransferBalanceRequest request, int clientId);
    }

    public interface IBillingHuaweiService
    {
        Task<DueBalanceDTO> QueryDueBalance(UnbilledAmountRequest request);
        Task<BillHistoryResponseDTO> QueryBillHistory(QueryInvoiceRequest request);
        Task<BillDetailsResponseDTO> QueryBillDetails(QueryCDRRequest request, ServiceLanguage language);
        /// <summary>The usage records of a number (the client's own when none is given) between two times.</summary>
        Task<SimUsageResponse> GetSimUsage(SimUsageFilterRequest request, int clientId, int? primaryClientId);
        Task<List<QueryCDRResponseDTO>> QueryCDR(SimUsageFilterRequest request);
        /// <summary>Writes a bill as a CSV file in the bill folder and gives it back.</summary>
        Task<BillFileResponse> QueryBillHistoryFile(BillFileRequest request);
    }

    public interface ICustomerHuaweiService
    {
        Task<CustomerInformationDTO> QueryCustomerInformation(string msisdn);
    }

    public interface IInventoryHuaweiService
    {
        /// <summary>A SIM card's status; a PUK, when given, must match.</summary>
        Task<QuerySIMStatusDTO> QuerySIMStatus(string iccid, int clientId, string puk);
        /// <summary>Numbers of a tier free to pick, priced as the number category mappings say.</summary>
        Task<QueryAvailableNumbersDTO> QueryAvailableNumbers(BrireroSimType simType, string pattern, NumberTiers tier, int count, int clientId);
        /// <summary>The tiers mapped for a plan (or for every plan), with their prices.</summary>
        Task<NumberCategoryMobileResponseDTO> AvailableNumberTiers(int planId, ServiceLanguage language, int? clientId);
        /// <summary>Gives back numbers picked by anyone, each answered with what became of it.</summary>
        Task<List<Entities.API.Models.DeveloperToolModels.UnpickMsisdnDTO>> UnpickMsisdnList(List<string> msisdns);
        /// <summary>Picks a free number for the client, or gives back one it picked.</summary>
        Task<QueryOperateMsisdnDTO> QueryOperateMsisdn(MsisdnOperationType operation, string msisdn, int clientId, BrireroSimType simType);
    }

    public interface IRechargeHuaweiService
    {
        Task<RechargeDTO> QueryRechargeByCash(RechargeModel model);
        /// <summary>Recharges with a voucher; an unknown or used voucher is refused.</summary>
        Task<RechargeVoucherDTO> QueryRechargeByVoucher(RechargeVoucherModel model, int clientId);
        Task<IEnumerable<RechargeLogEntryDTO>> QueryRechargeLog(RechargeLogModel model);
    }

    public interface ISubscriberHuaweiService
    {
        Task<ChangeSubInfoRspMsg> ChangeSubscriberInformation(ChangeSubscriberInformation request);
        Task<QueryEntityIdsRspMsg> QueryEntityIds(string msisdn);
        Task<QuerySubInfoRspMsg> QuerySubInfo(string msisdn);
        Task<QuerySubAllInfoRspMsg> QuerySubscriberAllInfo(QuerySubscriberAllInformationRequest request);
        Task<QueryMNPOrderRspMsg> QueryMNPOrder(string msisdn);
    }

    public interface IUtilityHuaweiService
    {
        /// <summary>The one-off fees of an order's items with VAT, as the billing system prices them.</summary>
        Task<OrderSummaryResponse> OrderSummary(CalOneOffFeeRequest request, ServiceLanguage language, int? clientId);
    }

    public interface IHuaweiOrderService
    {
        Task<RetrieveOrderRspMsg> RetrieveOrder(string orderId);
    }

    /// <summary>The offerings of a number in the billing system.</summary>
    public interface IOfferingHuaweiService
    {
        /// <summary>Sets each postpaid line's credit limit to twice its primary offering's fee, once a month.</summary>
        Task ChangeCreditLimit();
        Task<PurchasedOfferingDTO> QueryPurchasedPrimaryOffering(string msisdn);
        /// <summary>The primary offerings of the number's payment type other than its own.</summary>
        Task<IEnumerable<AvailableOfferingDTO>> QueryAvailablePrimaryOfferings(string msisdn);
        Task<List<PurchasedOfferingDTO>> QueryPurchasedSupplementaryOfferings(string msisdn);
        /// <summary>The add-ons the number has not taken that go with the primary offering (its own when none is given).</summary>
        Task<IEnumerable<AvailableOfferingDTO>> QueryAvailableSupplementaryOfferings(string msisdn, string primaryOffer);
        Task<IEnumerable<SupplementaryOfferingDTO>> QueryAllSupplementaryOfferings();
        /// <summary>Cancels an add-on; returns the billing system's order id.</summary>
        Task<string> CancelSupplementaryOffering(CancelOffering cancelOffering, string mode);
        Task<RetrieveOrderRspMsg> ChangePrimaryOffering(string msisdn, string offeringId);
        Task<RetrieveOrderRspMsg> AddSupplementaryOffering(string msisdn, string offeringId);
        Task<RetrieveOrderRspMsg> ChangePaymentType(string msisdn, PaymentType paymentType, string offeringId);
        Task<QuerySubAllInfoRspMsg> QuerySubscriber(string msisdn);
    }
}
