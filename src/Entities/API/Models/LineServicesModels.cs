using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Base
{
    /// <summary>A trouble ticket in the billing system, or a 330330 report (CaseType: the report type, CaseSubType: the report).</summary>
    public class CreateTroubleTicketRequest
    {
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string CaseType { get; set; }
        public string CaseSubType { get; set; }
        public string CaseSubSubType { get; set; }
        public string CorporateName { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.HuaweiModels
{
    public class TroubleTicketDetailsDTO
    {
        public string SerialNumber { get; set; }
        public string Msisdn { get; set; }
        public string Description { get; set; }
        public string CaseType { get; set; }
        public string CaseSubType { get; set; }
        public string CaseSubSubType { get; set; }
        public string CorporateName { get; set; }
        public string Status { get; set; }
        public int Priority { get; set; }
        public string Type { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>Filters of a number's tickets; StatusList and TypeList may hold several values, comma-separated.</summary>
    public class QueryTroubleTicketListRequest
    {
        public string StatusList { get; set; }
        public string TypeList { get; set; }
        public string PhoneNumber { get; set; }
        public int Priority { get; set; }
        public string CaseType { get; set; }
        public string CaseSubType { get; set; }
        public DateTime? CreatedAtStart { get; set; }
        public DateTime? CreatedAtEnd { get; set; }
    }

    public class QueryTroubleTicketListDTO
    {
        public int Total { get; set; }
        public List<TroubleTicketDetailsDTO> Tickets { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EtisalModels
{
    /// <summary>A ticket along a path of the ticket system: request type, line type, main request and two sub-requests.</summary>
    public class CreateEtisalTroubleTicketRequest
    {
        public string PhoneNumber { get; set; }
        [Required]
        public string RequestType { get; set; }
        public int LineTypeId { get; set; }
        public int MainRequestId { get; set; }
        public int SubRequest1Id { get; set; }
        public int SubRequest2Id { get; set; }
        public string Description { get; set; }
    }

    public class CreateRefundTroubleTicket
    {
        public string PhoneNumber { get; set; }
        public decimal Amount { get; set; }
        public string Iban { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A ticket as the ticket system keeps it.</summary>
    public class EtisalTicket : CreateEtisalTroubleTicketRequest
    {
        public long Id { get; set; }
        public string Kind { get; set; }
        public string Msisdn { get; set; }
        public decimal? Amount { get; set; }
        public string Iban { get; set; }
        public string ReportType { get; set; }
        public string Report { get; set; }
        public string DeviceType { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class EtisalTicketList
    {
        public int Count { get; set; }
        public List<EtisalTicket> Tickets { get; set; }
    }

    public class EtisalPathNode
    {
        public int Id { get; set; }
        public string En { get; set; }
        public string Ar { get; set; }
    }

    public class EtisalTicketPath
    {
        public string RequestType { get; set; }
        public EtisalPathNode LineType { get; set; }
        public EtisalPathNode MainRequest { get; set; }
        public EtisalPathNode SubRequest1 { get; set; }
        public EtisalPathNode SubRequest2 { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EtisalModels.CreateTT
{
    public class MobileCreateTTDTO
    {
        public long Id { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EtisalModels.GetAllTTByNumber
{
    public class MobileGetAllTTByNumberDTO
    {
        public long Id { get; set; }
        public string Kind { get; set; }
        public string Msisdn { get; set; }
        public string RequestType { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EtisalModels.GetTTByID
{
    public class MobileGetTTByIDDTO : GetAllTTByNumber.MobileGetAllTTByNumberDTO
    {
        public string LineType { get; set; }
        public string MainRequest { get; set; }
        public string SubRequest1 { get; set; }
        public string SubRequest2 { get; set; }
        public string Description { get; set; }
        public decimal? Amount { get; set; }
        public string ReportType { get; set; }
        public string Report { get; set; }
        public string DeviceType { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EtisalModels.GetAllTTPaths
{
    public class LineTypeDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class MainRequestDTO : LineTypeDTO
    {
    }

    public class SubRequest1DTO : LineTypeDTO
    {
    }

    public class SubRequest2DTO : LineTypeDTO
    {
    }
}

namespace TorroRex.Entities.API.Models.TCC
{
    /// <summary>A report that can be made to 330330 under a report type.</summary>
    public class AllReports
    {
        public string Key { get; set; }
        public string Name { get; set; }
    }

    public class ReportTypes : AllReports
    {
    }
}

namespace TorroRex.Entities.API.WebParams.Mobile
{
    public class MobileTroubleTicketsParameters : WebParameters
    {
        /// <summary>One of the client's numbers; its own by default.</summary>
        public string PhoneNumber { get; set; }
    }

    /// <summary>The steps of a ticket path chosen so far.</summary>
    public class MobileTroubleTicketPathsParameters : WebParameters
    {
        public string RequestType { get; set; }
        public int? LineTypeId { get; set; }
        public int? MainRequestId { get; set; }
        public int? SubRequest1Id { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.CallScreenOptionDto
{
    public class CallScreenOptionDto
    {
        public string ScreeningType { get; set; }
        public string Name { get; set; }
        public string OfferId { get; set; }
        public bool IsSubscribed { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.CallScreen
{
    public class BlackListDto
    {
        public string Msisdn { get; set; }
        [Required]
        public string BlockedNumber { get; set; }
        public bool IsBlockedPermanently { get; set; }
        public DateTime? BlockedUntil { get; set; }
    }

    public class SubscribeRequest
    {
        [Required]
        public string ScreeningType { get; set; }
        public string Msisdn { get; set; }
    }

    public class BlockCountryRequest
    {
        [Required]
        public string CountryOfferId { get; set; }
        public string Msisdn { get; set; }
    }

    public class BlockRequest
    {
        [Required]
        public string BlockedNumber { get; set; }
        public string Msisdn { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.CountryModels
{
    public class ScreeningCountryDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string OfferId { get; set; }
    }
}

namespace TorroRex.Entities.Database.Models.CallScreenServices
{
    public class CallScreenDetailsDto
    {
        public int clientId { get; set; }
        public string msisdn { get; set; }
        public TorroRex.Entities.API.Models.CallScreen.BlackListDto BlackList { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.BenefitsSharing
{
    public class SharedBenefitRequest
    {
        public int FreeUnitId { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MaxAmount { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateSharedBenefitRequest : SharedBenefitRequest, TorroRex.Entities.Base.Models.IEntity
    {
        public int Id { get; set; }
    }

    public class SharedBenefitResponse : UpdateSharedBenefitRequest
    {
        public string FreeUnitCode { get; set; }
        public string FreeUnitNameEn { get; set; }
        public string FreeUnitNameAr { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class ValidationRequest
    {
        [Required]
        public string TransfereeMsisdn { get; set; }
    }

    public class SharedBenefitValidationDTO
    {
        public string TransfereeMsisdn { get; set; }
        public bool IsValid { get; set; }
    }

    /// <summary>A benefit the client can share now: how much of it is left, and the least and most per share.</summary>
    public class CurrentShareDTO
    {
        public int BenefitId { get; set; }
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public decimal Available { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MaxAmount { get; set; }
    }

    public class ShareRequest
    {
        [Required]
        public string TransfereeMsisdn { get; set; }
        public int BenefitId { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>The numbers the client shared with or received from, with how often and when last.</summary>
    public class ShareBenefitsHistoryDTO
    {
        public int Count { get; set; }
        public List<SharedBenefitsHistoryItem> Data { get; set; }
    }

    public class SharedBenefitsHistoryItem
    {
        public string PhoneNumber { get; set; }
        public ActionStatus Action { get; set; }
        public int Shares { get; set; }
        public DateTime LastDate { get; set; }
    }

    public class BenefitsHistoryRequest
    {
        [Required]
        public string PhoneNumber { get; set; }
        public ActionStatus? Action { get; set; }
    }

    public class BenefitDetails
    {
        public string PhoneNumber { get; set; }
        public ActionStatus Action { get; set; }
        public string Name { get; set; }
        public string MeasureUnit { get; set; }
        public decimal Amount { get; set; }
        public DateTime? Date { get; set; }
    }

    /// <summary>What was shared one way with a number, summed by benefit.</summary>
    public class BenefitDetailsResponse
    {
        public string PhoneNumber { get; set; }
        public ActionStatus Action { get; set; }
        public List<BenefitDetails> Benefits { get; set; }
    }
}

namespace TorroRex.Entities.API.WebParams
{
    public class SharedBenefitsParameters : WebParameters
    {
        public int? FreeUnitId { get; set; }
        public bool? IsActive { get; set; }
    }

    public class SharedBenefitsHistoryParameters : WebParameters
    {
        public ActionStatus? Action { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.EsimInformation
{
    public class EsimInformationResponse
    {
        public string Msisdn { get; set; }
        public string IccId { get; set; }
        public bool IsEsim { get; set; }
        public string Status { get; set; }
        public string ActivationCode { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.T2Models
{
    public class EnableAdsRequest
    {
        public string PhoneNumber { get; set; }
    }

    public class EnableAdsResponse
    {
        public string Msisdn { get; set; }
        public bool Enabled { get; set; }
        public string ReferenceId { get; set; }
    }
}
