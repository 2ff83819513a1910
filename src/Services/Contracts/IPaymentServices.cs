using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.EContractModels;
using TorroRex.Entities.API.Models.HyperPayModels;
using TorroRex.Entities.API.Models.PaymentModels.DTO;
using TorroRex.Entities.API.Models.PaymentModels.Requests;
using TorroRex.Entities.API.Models.PaymentModels.Responses;
using TorroRex.Entities.API.Models.SalesAppModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using Ding = TorroRex.Entities.API.Models.DingModels;
using DTone = TorroRex.Entities.API.Models.DToneModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface IHyperPayService
    {
        Task<CheckOutResponse> CreatePayment(CreateHyperPayRequest request, int? clientId, ServiceLanguage language, DeviceType deviceType);
        Task<ConfirmHyperPayResponse> GetStatus(ConfirmHyperPayRequest request, int clientId, ServiceLanguage language);
        Task DecryptStatus(CheckStatusRequest request, string iv, string tag, ServiceLanguage language);
        Task<BaseListResponse<PaymentDTO>> GetAllByClient(int? clientId);
        Task<InitialPaymentResponse> InitializeRecurringPayment(RecurringPaymentRequest request, int clientId);
        Task<ConfirmHyperPayResponse> CompleteInitializeRecurringPayment(CompleteInitialPaymentRequest request, int clientId);
        Task<IEnumerable<RecurringPaymentSummaryResponse>> GetAllRecurringPayments(int clientId, ServiceLanguage language);
        Task<RecurringPaymentSummaryResponse> UpdateRecurringPaymentStaus(UpdateRecurringPaymentStatus request, int clientId, ServiceLanguage language);
        Task SoftDeleteRecurringPayment(int id, int clientId);
        Task MakeRecurringPayment();
        Task RetryRefund();
        Task UpdateStatusForAllPending();
        Task<DateTime> GetMonthlyDateOfNextPayment(DateTime? startDate, DateTime? endDate, string msisdn, bool setForNextPayment, DateTime? now);
    }

    public interface IEInvoiceService
    {
        Task<InvoiceResponse> GenerateInvoice(InvoiceRequest request, int clientId, int orderType);
        Task<IEnumerable<InvoiceHistoryDto>> GetInvoiceHistory(InvoiceHistoryParameters parameters, int clientId, ServiceLanguage language);
    }

    public interface IEContractService
    {
        Task<EContractDTO> FormEContract(int clientId, ServiceLanguage language, FormEContractRequest request);
        Task<EContractDTO> GetContract(int orderId, int? clientId, ServiceLanguage language);
        Task GeneratePdf(int orderId, int? clientId, ServiceLanguage language);
        Task<byte[]> DownloadContract(string contractId, int? clientId, ServiceLanguage language);
    }

    public interface IPromissoryNoteService
    {
        Task<PromissoryNoteResponse> CreatePromissoryNote(PromissoryNoteDTO request, int clientId);
        Task<CheckStatusResponse> CheckPromissoryNoteStatus(PromissoryNoteStatusRequest request, int clientId);
        Task<ResultStatusDTO> CancelPromissoryNote(PromissoryNoteStatusRequest request, int clientId);
    }

    public interface IDingInternationalTransferService
    {
        Task<Ding.TransactionResponseDto> SendTransfer(Ding.CreateTransactionRequestDto request, int clientId, ServiceLanguage language);
        Task<Ding.ProductResponseDto> GetAllProducts(string accountNumber, string countryIsos, string providerCodes, string benefits, ServiceLanguage language);
        Task<Ding.RegionDto> GetRegions(string countryCode);
        Task<Ding.LookupResponseDTO> Lookup(string accountNumber);
        Task<Ding.DingTransactionStatus> CheckTransactionStatus(long transactionId, int clientId);
        Task<Ding.VouchersResponseDto> GetVouchersList(string countryCode, string selectedProvider, ServiceLanguage language);
    }

    public interface IInternationalTransferService
    {
        Task<DTone.LookupResponseDTO> Lookup(DTone.LookupRequestDTO request);
        Task<DTone.ProductResponseDto> GetAllProducts(DTone.ProductsRequest request);
        Task<DTone.TransactionResponseDto> CreateTransaction(DTone.CreateTransactionRequest request, int clientId, ServiceLanguage language);
        Task<DTone.ConfirmationTransactionDTO> ConfirmTansaction(long transactionId, int clientId);
        Task<DTone.TransactionStatus> CheckTransactionStatus(long transactionId, int clientId);
    }
}
