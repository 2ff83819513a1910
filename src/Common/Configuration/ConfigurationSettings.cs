using System;

namespace TorroRex.Common.Configuration
{
    /// <summary>
    /// The application settings, bound from the configuration root: each property is a top-level section.
    /// </summary>
    public class ConfigurationSettings
    {
        public GeneralSettings General { get; set; }
        public ConnectionStringsSettings ConnectionStrings { get; set; }
        public CorsSettings Cors { get; set; }
        public PrometheusSettings PrometheusConfig { get; set; }
        public LogsDirectorySettings LogsDirectory { get; set; }
        public BillDirectorySettings BillDirectory { get; set; }
        public HyperPaySettings HyperPayConfig { get; set; }
        public BlueSettings BlueConfig { get; set; }
        public DisabledServicesSettings DisabledServices { get; set; }
        public UrlSettings Huawei { get; set; }
        public UrlSettings EtisalTroubleTickets { get; set; }
        public OtoSettings Oto { get; set; }
        public IamSettings Iam { get; set; }
        public PartnerSettings Absher { get; set; }
        public InvoiceSettings Invoice { get; set; }
        public SematiSettings Semati { get; set; }
        public EmailSettings Email { get; set; }
        public SmppSettings Smpp { get; set; }
        public VimeoSettings VimeoConfig { get; set; }
        public FileStorageSettings FileStorage { get; set; }
        public DeepLinkingSettings DeepLinking { get; set; }
        public OtpSettings Otp { get; set; }
        public ApiKeySettings PortalEvent { get; set; }
        public ApiKeySettings Adjust { get; set; }
        public ContactUsSettings ContactUs { get; set; }
    }

    public class OtpSettings
    {
        public int Length { get; set; }
        /// <summary>How long a code, and a verified password reset, stays good.</summary>
        public int ExpiryMinutes { get; set; }
    }

    /// <summary>The key a partner sends in the X-Api-Key header.</summary>
    public class ApiKeySettings
    {
        public string Key { get; set; }
    }

    public class ContactUsSettings
    {
        /// <summary>Where contact requests are mailed.</summary>
        public string Email { get; set; }
    }

    /// <summary>The folders where uploaded files are kept.</summary>
    public class FileStorageSettings
    {
        public string CareerApplications { get; set; }
    }

    public class DeepLinkingSettings
    {
        /// <summary>Where the app's web view pages are served; deep links are paths under it.</summary>
        public string WebviewBaseUrl { get; set; }
    }

    public class GeneralSettings
    {
        public string Environment { get; set; }
        public bool EnableAPILogger { get; set; }
        public bool EnableHangfireJobs { get; set; }
        public bool EnableActivation { get; set; }
        public bool IsSwaggerEnabled { get; set; }
        public bool EnableWebPortalServices { get; set; }
        public bool UseSmppLicense { get; set; }
        /// <summary>The user:password text that Basic credentials must decode to.</summary>
        public string BasicAuth { get; set; }
        public int SessionTokenLifetimeHours { get; set; }
        /// <summary>How many extra SIMs a main line may have.</summary>
        public int AllowedExtraSims { get; set; }

        public bool IsProduction() => string.Equals(Environment, "Production", StringComparison.OrdinalIgnoreCase);

        public bool IsLocal() => string.Equals(Environment, "Local", StringComparison.OrdinalIgnoreCase);
    }

    public class ConnectionStringsSettings
    {
        public string DefaultConnection { get; set; }
    }

    public class CorsSettings
    {
        public string[] Origins { get; set; }
    }

    public class PrometheusSettings
    {
        public bool EnableHealthCheck { get; set; }
        public string HealthCheckReportInterval { get; set; }
        public TimeSpan ScheduleInterval { get; set; }
        public int OrdersChackHours { get; set; }
        public int OrdersChackNumbers { get; set; }
        public int OtpChackNumbers { get; set; }
        public double DiskSpaceCriticalPercentage { get; set; }
        public double MemoryCriticalPercentage { get; set; }
    }

    public class LogsDirectorySettings
    {
        public string AppLog { get; set; }
        public string AllLog { get; set; }
        public string PeriodType { get; set; }
        public int Period { get; set; }
    }

    public class BillDirectorySettings
    {
        public string Path { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
    }

    public class HyperPaySettings
    {
        public string BaseUrl { get; set; }
        /// <summary>The hex key the gateway seals its webhook with (AES-256-GCM).</summary>
        public string WebhookKey { get; set; }
        /// <summary>Where the gateway sends its webhook (the app's hyperPay/checkStatus).</summary>
        public string NotificationUrl { get; set; }
        /// <summary>The gateway entity of each device type, and "Default".</summary>
        public System.Collections.Generic.Dictionary<string, string> EntityIds { get; set; }
        public bool EnableRecurringJob { get; set; }
        public string RecurringJobInterval { get; set; }
    }

    public class BlueSettings
    {
        public string CronJobInterval { get; set; }
        public string BenifitId { get; set; }
        public string BenifitText { get; set; }
        public string BenifitText_Ar { get; set; }
        public string BenifitBackgroundImage { get; set; }
    }

    public class DisabledServicesSettings
    {
        public bool IsSimReplacementDisabled { get; set; }
        public bool IsWebookTicketsDisabled { get; set; }
    }

    public class UrlSettings
    {
        public string URL { get; set; }
    }

    /// <summary>The seller on tax invoices, and the VAT rate the prices include.</summary>
    public class InvoiceSettings
    {
        public string SellerName { get; set; }
        public string VatNumber { get; set; }
        public decimal VatRate { get; set; }
    }

    /// <summary>A partner system and the credentials we sign in to it with.</summary>
    public class PartnerSettings : UrlSettings
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    /// <summary>The IAM token endpoint the identity requests are made with, and where the identity app calls back.</summary>
    public class IamSettings : PartnerSettings
    {
        public string CallbackUrl { get; set; }
        /// <summary>The key (hex) the identity app signs its callback's token with.</summary>
        public string CallbackKey { get; set; }
    }

    public class OtoSettings : UrlSettings
    {
        /// <summary>Where the delivery partner reports an order's new status (the app's delivery/updateOrder).</summary>
        public string CallbackUrl { get; set; }
    }

    public class SematiSettings
    {
        public string BaseUrl { get; set; }
    }

    public class EmailSettings
    {
        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        public string From { get; set; }
        /// <summary>Where health reports are mailed.</summary>
        public string HealthReportTo { get; set; }
        /// <summary>Where the SIM order report is mailed.</summary>
        public string ReportTo { get; set; }
    }

    public class SmppSettings
    {
        public string IP { get; set; }
        public int Port { get; set; }
        /// <summary>The SMPP client library's licence key, applied when General:UseSmppLicense is set.</summary>
        public string License { get; set; }
        public string SystemId { get; set; }
        public string Password { get; set; }
        /// <summary>The sender of the program's SMS.</summary>
        public string SourceAddress { get; set; }
    }

    public class VimeoSettings
    {
        public string videoHeaderId { get; set; }
        public string videoText { get; set; }
        public string videoTextAr { get; set; }
        public string videoBackgroundImage { get; set; }
    }
}
