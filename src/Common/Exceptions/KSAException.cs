using System;

namespace TorroRex.Common.Exceptions
{
    /// <summary>
    /// A refusal by the service layer: ApiExceptionMiddleware answers it with 400 and the code's
    /// text in the client's language.
    /// </summary>
    public class KSAException : Exception
    {
        public string Code { get; }

        public KSAException(string code) : base(code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// The error codes, grouped as the callers write them. Each code is also the key of its Arabic
    /// and English texts in Resources/ErrorMessages.json.
    /// </summary>
    public static class KSAExceptionCode
    {
        public static class General
        {
            public const string ERR = "General.ERR";
            public const string InvalidRequest = "General.InvalidRequest";
            public const string RequiredField = "General.RequiredField";
            public const string NotFound = "General.NotFound";
            public const string InvalidData = "General.InvalidData";
            public const string ItemInUse = "General.ItemInUse";
            public const string AlreadyExists = "General.AlreadyExists";
            /// <summary>The caller is not a signed-in client.</summary>
            public const string ERR10401 = "General.ERR10401";
            public const string UserNotFound = "General.UserNotFound";
            public const string LoginAlreadyExists = "General.LoginAlreadyExists";
            public const string Unauthorized = "General.Unauthorized";
            public const string SessionExpired = "General.SessionExpired";
            public const string ClientNotLogIn = "General.ClientNotLogIn";
            public const string BadRequest = "General.BadRequest";
            public const string UnauthorizedAccess = "General.UnauthorizedAccess";
            public const string UnAuthorized = "General.UnAuthorized";
            public const string AdminNotFound = "General.AdminNotFound";
            public const string TbiIntgFailedCheckHomeAddressCoverage = "General.TbiIntgFailedCheckHomeAddressCoverage";
            public const string Auth_GuestUserNotAllowedException = "General.Auth_GuestUserNotAllowedException";
            public const string DevelopmentOnlyServicesException = "General.DevelopmentOnlyServicesException";
        }

        /// <summary>The acting user's id is missing from the session.</summary>
        public const string InvalidUiid = "InvalidUiid";
        public const string ClientNotSignedIn = "ClientNotSignedIn";
        public const string General_InformationException_WebPortalServicesDisable = "General_InformationException_WebPortalServicesDisable";
        public const string General_InformationException_UnauthorizedAccess = "General_InformationException_UnauthorizedAccess";
        public const string General_InformationException_UnauthorizedMissingParameters = "General_InformationException_UnauthorizedMissingParameters";
        public const string SimReplacementVerificationFailed = "SimReplacementVerificationFailed";
        public const string OperationNotAllowed = "OperationNotAllowed";
        public const string PhoneNumberInvalid = "PhoneNumberInvalid";

        public static class Otp
        {
            public const string InvalidCode = "Otp.InvalidCode";
        }

        public static class SecurityPIN
        {
            public const string NotSet = "SecurityPIN.NotSet";
            public const string InvalidPIN = "SecurityPIN.InvalidPIN";
        }

        public static class Upload
        {
            public const string XlxsFileExtentionError = "Upload.XlxsFileExtentionError";
            public const string InvalidFileFormat = "Upload.InvalidFileFormat";
            public const string ExcelFormatMismatch = "Upload.ExcelFormatMismatch";
        }

        public static class Client
        {
            public const string InvalidUsernameOrPassword = "Client.InvalidUsernameOrPassword";
            public const string InvalidClientMsisdn = "Client.InvalidClientMsisdn";
            public const string ClientDoesNotOwnMsisdnUnableToGetPlanInfo = "Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo";
            public const string CompleteBasicProfileDataFirst = "Client.CompleteBasicProfileDataFirst";
            public const string ThisAccountIsNotAuthorizedForActivation = "Client.ThisAccountIsNotAuthorizedForActivation";
            public const string Msisdn_doesnt_match_the_client_profile_owner = "Client.Msisdn_doesnt_match_the_client_profile_owner";
        }

        public static class Activation
        {
            public const string IdentityNotVerified = "Activation.IdentityNotVerified";
            public const string NoOrderToActivate = "Activation.NoOrderToActivate";
            public const string NationalIdMismatch = "Activation.NationalIdMismatch";
        }

        public static class Payment
        {
            public const string OrderNotPayable = "Payment.OrderNotPayable";
            public const string OrderNotPaid = "Payment.OrderNotPaid";
            public const string InvalidNotification = "Payment.InvalidNotification";
        }

        public static class PromoCode
        {
            public const string Invalid = "PromoCode.Invalid";
            public const string Used = "PromoCode.Used";
            public const string NotApplicable = "PromoCode.NotApplicable";
            public const string BatchInactive = "PromoCode.BatchInactive";
            public const string NoOpenOrder = "PromoCode.NoOpenOrder";
        }

        public static class SharedBenefits
        {
            public const string InvalidTransferee = "SharedBenefits.InvalidTransferee";
        }
    }
}
