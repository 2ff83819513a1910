using System;
using System.Linq;
using AspNetCoreRateLimit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Common.Helpers.Microsoft.Extensions.Configuration;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Adjust;
using TorroRex.Services.Services.Contracts.Semati;
using TorroRex.Services.Strategies.Email;

namespace TorroRex.Services.Base
{
    /// <summary>
    /// Registers the services and gives them out by name. A getter returns null for a service that
    /// is not registered.
    /// </summary>
    public static class ServiceExtensions
    {
        public static IServiceCollection ConfigureServices(this IServiceCollection services, IConfigurationRoot config)
        {
            services.AddDbContext<TorroRexOperationsDB>(o => o.UseNpgsql(config.GetDefaultConnection()));

            // Each service and repository under the class name of its contract, I<Name>.
            foreach (var type in typeof(ServiceExtensions).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract
                && (t.Namespace == "TorroRex.Services.Services.Implementations" || t.Namespace == "TorroRex.Repositories.Repositories.Implementation")))
                foreach (var contract in type.GetInterfaces().Where(i => i.Name == "I" + type.Name))
                    services.AddScoped(contract, type);

            services.AddScoped<IEmailSendingStrategy<Entities.API.Models.EmailModels.EContractPdfEmailData>, Services.Implementations.EContractPdfEmailStrategy>();
            services.AddSingleton(TimeProvider.System);
            services.AddHttpContextAccessor();
            services.AddScoped<API.Attributes.PortalEventKeyAttribute>();
            services.AddScoped<API.Attributes.AdjustEventKeyAttribute>();

            services.Configure<IpRateLimitOptions>(config.GetSection("IpRateLimiting"));
            services.AddInMemoryRateLimiting();
            services.AddSingleton<IRateLimitConfiguration, RateLimitConfiguration>();
            return services;
        }

        /// <summary>One named client per outside system, its base address from the settings.</summary>
        public static IServiceCollection AddNamedHttpClients(this IServiceCollection services, IConfigurationRoot config)
        {
            services.AddHttpClient("Huawei", c => c.BaseAddress = new Uri(config["Huawei:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("Semati", c => c.BaseAddress = new Uri(config["Semati:BaseUrl"].TrimEnd('/') + "/"));
            services.AddHttpClient("EtisalTroubleTickets", c => c.BaseAddress = new Uri(config["EtisalTroubleTickets:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("Oto", c => c.BaseAddress = new Uri(config["Oto:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("Iam", c => c.BaseAddress = new Uri(config["Iam:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("Absher", c => c.BaseAddress = new Uri(config["Absher:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("HyperPay", c => c.BaseAddress = new Uri(config["HyperPayConfig:BaseUrl"].TrimEnd('/') + "/"));
            foreach (var partner in new[] { "Notes", "Ding", "DTone", "Webook", "Vimeo", "Alhilal" })
                services.AddHttpClient(partner, c => c.BaseAddress = new Uri(config[partner + ":URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("T2", c => c.BaseAddress = new Uri(config["T2:URL"].TrimEnd('/') + "/"));
            return services;
        }

        /// <summary>Applies the SMPP client library's licence, read from the Smpp:License setting.</summary>
        public static IServiceCollection AddSmppLicense(this IServiceCollection services)
        {
            using var provider = services.BuildServiceProvider();
            Smpp.SmppLicense.SetLicense(provider.GetConfig().Smpp.License);
            return services;
        }

        public static ConfigurationSettings GetConfig(this IServiceProvider services) => services.GetRequiredService<ConfigurationSettings>();

        public static IHealthService GetHealthService(this IServiceProvider services) => services.GetService<IHealthService>();

        public static IAuthService GetAuthService(this IServiceProvider services) => services.GetService<IAuthService>();

        public static ISessionTokenService GetSessionTokenService(this IServiceProvider services) => services.GetService<ISessionTokenService>();

        public static IAdjustService GetAdjustService(this IServiceProvider services) => services.GetService<IAdjustService>();

        public static IUserRepository GetUserRepository(this IServiceProvider services) => services.GetService<IUserRepository>();

        public static IUserService GetUserService(this IServiceProvider services) => services.GetService<IUserService>();

        public static IGlobalSettingsService GetGlobalSettingsService(this IServiceProvider services) => services.GetService<IGlobalSettingsService>();

        public static IAppVersionService GetAppVersionService(this IServiceProvider services) => services.GetService<IAppVersionService>();

        public static ICareerVacancyService GetCareerVacancyService(this IServiceProvider services) => services.GetService<ICareerVacancyService>();

        public static ICarouselEntityService GetCarouselEntityService(this IServiceProvider services) => services.GetService<ICarouselEntityService>();

        public static ICountryService GetCountryService(this IServiceProvider services) => services.GetService<ICountryService>();

        public static IOperatorService GetOperatorService(this IServiceProvider services) => services.GetService<IOperatorService>();

        public static IESimInstallationInstructionService GetESimInstallationInstructionService(this IServiceProvider services) => services.GetService<IESimInstallationInstructionService>();

        public static IEntertainmentService GetEntertainmentService(this IServiceProvider services) => services.GetService<IEntertainmentService>();

        public static IFAQService GetFAQService(this IServiceProvider services) => services.GetService<IFAQService>();

        public static IFAQTagService GetFAQTagService(this IServiceProvider services) => services.GetService<IFAQTagService>();

        public static IFreeUnitService GetFreeUnitService(this IServiceProvider services) => services.GetService<IFreeUnitService>();

        public static IMeasureUnitService GetMeasureUnitService(this IServiceProvider services) => services.GetService<IMeasureUnitService>();

        public static IHeroPackageService GetHeroPackageService(this IServiceProvider services) => services.GetService<IHeroPackageService>();

        public static IThirdPartyErrorService GetThirdPartyErrorService(this IServiceProvider services) => services.GetService<IThirdPartyErrorService>();

        public static IWebsiteMetadataService GetWebsiteMetadataService(this IServiceProvider services) => services.GetService<IWebsiteMetadataService>();

        public static ISocialMediaLookupService GetSocialMediaLookupService(this IServiceProvider services) => services.GetService<ISocialMediaLookupService>();

        public static IPopUpService GetPopUpService(this IServiceProvider services) => services.GetService<IPopUpService>();

        public static IDeepLinkingService GetDeepLinkingService(this IServiceProvider services) => services.GetService<IDeepLinkingService>();

        public static INationalityService GetNationalityService(this IServiceProvider services) => services.GetService<INationalityService>();

        public static IStoreService GetStoreService(this IServiceProvider services) => services.GetService<IStoreService>();

        public static IStoreTypeService GetStoreTypeService(this IServiceProvider services) => services.GetService<IStoreTypeService>();

        public static ITagService GetTagService(this IServiceProvider services) => services.GetService<ITagService>();

        public static IPlanTagService GetPlanTagService(this IServiceProvider services) => services.GetService<IPlanTagService>();

        public static IPlanCategoryService GetPlanCategoryService(this IServiceProvider services) => services.GetService<IPlanCategoryService>();

        public static IRechargeDenominationService GetRechargeDenominationService(this IServiceProvider services) => services.GetService<IRechargeDenominationService>();

        public static ITransferDenominationService GetTransferDenominationService(this IServiceProvider services) => services.GetService<ITransferDenominationService>();

        public static IRoamingTariffService GetRoamingTariffService(this IServiceProvider services) => services.GetService<IRoamingTariffService>();

        public static IRoamingDetailsService GetRoamingDetailsService(this IServiceProvider services) => services.GetService<IRoamingDetailsService>();

        public static IBlacklistedNationalIDService GetBlacklistedNationalIDService(this IServiceProvider services) => services.GetService<IBlacklistedNationalIDService>();

        public static IMappingService GetMappingService(this IServiceProvider services) => services.GetService<IMappingService>();

        public static IInterestService GetInterestService(this IServiceProvider services) => services.GetService<IInterestService>();

        public static IOfferService GetOfferService(this IServiceProvider services) => services.GetService<IOfferService>();

        public static ICommitmentService GetCommitmentService(this IServiceProvider services) => services.GetService<ICommitmentService>();

        /// <summary>The value-added services (the callers name it so).</summary>
        public static IValueAddedService GetValueAddedService(this IServiceProvider services) => services.GetService<IValueAddedService>();

        public static IInterestRepository GetInterestRepository(this IServiceProvider services) => services.GetService<IInterestRepository>();

        public static ISmsService GetSmsService(this IServiceProvider services) => services.GetService<ISmsService>();

        public static IEmailVerficationService GetEmailVerficationService(this IServiceProvider services) => services.GetService<IEmailVerficationService>();

        public static IEarlyAccessCodeService GetEarlyAccessCodeService(this IServiceProvider services) => services.GetService<IEarlyAccessCodeService>();

        public static IClientAddressService GetClientAddressService(this IServiceProvider services) => services.GetService<IClientAddressService>();

        public static IClientDeviceDetailsService GetClientDeviceDetailsService(this IServiceProvider services) => services.GetService<IClientDeviceDetailsService>();

        public static ISecurityPINService GetSecurityPINService(this IServiceProvider services) => services.GetService<ISecurityPINService>();

        public static ISecondaryLineService GetSecondaryLineService(this IServiceProvider services) => services.GetService<ISecondaryLineService>();

        public static IContactUsService GetContactUsService(this IServiceProvider services) => services.GetService<IContactUsService>();

        public static ISimCardService GetSimCardService(this IServiceProvider services) => services.GetService<ISimCardService>();

        public static IOnboardingService GetOnboardingService(this IServiceProvider services) => services.GetService<IOnboardingService>();

        public static IChangeCustomerProfileService GetChangeCustomerProfileService(this IServiceProvider services) => services.GetService<IChangeCustomerProfileService>();

        public static ILineTerminationService GetLineTerminationService(this IServiceProvider services) => services.GetService<ILineTerminationService>();

        public static ILineTerminationReasonService GetLineTerminationReasonService(this IServiceProvider services) => services.GetService<ILineTerminationReasonService>();

        public static IOTPCodeService GetOTPCodeService(this IServiceProvider services) => services.GetService<IOTPCodeService>();

        public static ILineTempSuspensionService GetTempSuspensionService(this IServiceProvider services) => services.GetService<ILineTempSuspensionService>();

        public static IOTPCodeRepository GetOTPCodeRepository(this IServiceProvider services) => services.GetService<IOTPCodeRepository>();

        public static IAccountHuaweiService GetAccountHuaweiService(this IServiceProvider services) => services.GetService<IAccountHuaweiService>();

        public static IAccountsReceivablesHuaweiService GetAccountsReceivablesHuaweiService(this IServiceProvider services) => services.GetService<IAccountsReceivablesHuaweiService>();

        public static IBillingHuaweiService GetBillingHuaweiService(this IServiceProvider services) => services.GetService<IBillingHuaweiService>();

        public static ICustomerHuaweiService GetCustomerHuaweiService(this IServiceProvider services) => services.GetService<ICustomerHuaweiService>();

        public static IInventoryHuaweiService GetInventoryHuaweiService(this IServiceProvider services) => services.GetService<IInventoryHuaweiService>();

        public static ISubscriberHuaweiService GetSubscriberHuaweiService(this IServiceProvider services) => services.GetService<ISubscriberHuaweiService>();

        public static IUtilityHuaweiService GetUtilityHuaweiService(this IServiceProvider services) => services.GetService<IUtilityHuaweiService>();

        public static IHuaweiOrderService GetOrderHuaweiService(this IServiceProvider services) => services.GetService<IHuaweiOrderService>();

        public static IClientService GetClientService(this IServiceProvider services) => services.GetService<IClientService>();

        public static IOtoOrderService GetOtoOrderService(this IServiceProvider services) => services.GetService<IOtoOrderService>();

        public static IDeliveryOTOService GetDeliveryOTOService(this IServiceProvider services) => services.GetService<IDeliveryOTOService>();

        public static IClientActivationService GetClientActivationService(this IServiceProvider services) => services.GetService<IClientActivationService>();

        public static ITroubleTicketsHuaweiService GetTroubleTicketsHuaweiService(this IServiceProvider services) => services.GetService<ITroubleTicketsHuaweiService>();

        public static IEtisalTroubleTicketsHuaweiService GetEtisalTroubleTicketsHuaweiService(this IServiceProvider services) => services.GetService<IEtisalTroubleTicketsHuaweiService>();

        public static ICallScreenService GetCallScreenService(this IServiceProvider services) => services.GetService<ICallScreenService>();

        public static ISharedBenefitsService GetSharedBenefitsService(this IServiceProvider services) => services.GetService<ISharedBenefitsService>();

        public static IEsimInformationService GetEsimInformationService(this IServiceProvider services) => services.GetService<IEsimInformationService>();

        public static IT2Service GetT2Service(this IServiceProvider services) => services.GetService<IT2Service>();

        public static IOrderFactory GetOrderFactory(this IServiceProvider services) => services.GetService<IOrderFactory>();

        public static IPickedNumberValidatorService GetPickedNumberValidatorService(this IServiceProvider services) => services.GetService<IPickedNumberValidatorService>();

        public static IProductService GetProductService(this IServiceProvider services) => services.GetService<IProductService>();

        public static INumberPortabilityService GetNumberPortabilityService(this IServiceProvider services) => services.GetService<INumberPortabilityService>();

        public static IBenefitGameService GetBenefitGameService(this IServiceProvider services) => services.GetService<IBenefitGameService>();

        public static IWBKService GetWBKService(this IServiceProvider services) => services.GetService<IWBKService>();

        public static IBlueIDsTicketsRepository GetBlueIDsTicketsRepository(this IServiceProvider services) => services.GetService<IBlueIDsTicketsRepository>();

        public static IVideoAPIService GetVideoAPIService(this IServiceProvider services) => services.GetService<IVideoAPIService>();

        public static IAlhilalService GetAlhilalService(this IServiceProvider services) => services.GetService<IAlhilalService>();

        public static IBlueHuaweiService GetBlueHuaweiService(this IServiceProvider services) => services.GetService<IBlueHuaweiService>();

        public static IHyperPayService GetHyperPayService(this IServiceProvider services) => services.GetService<IHyperPayService>();

        public static IEInvoiceService GetInvoiceService(this IServiceProvider services) => services.GetService<IEInvoiceService>();

        public static IPromissoryNoteService GetPromissoryNoteService(this IServiceProvider services) => services.GetService<IPromissoryNoteService>();

        public static IDingInternationalTransferService GetDingInternationalTransferService(this IServiceProvider services) => services.GetService<IDingInternationalTransferService>();

        public static IInternationalTransferService GetInternationalTransferService(this IServiceProvider services) => services.GetService<IInternationalTransferService>();

        public static IPromoCodeService GetPromoCodeService(this IServiceProvider services) => services.GetService<IPromoCodeService>();

        public static Exporting.Contracts.IExcelExportService GetExcelExportService(this IServiceProvider services) => services.GetService<Exporting.Contracts.IExcelExportService>();

        public static IPromoOffersService GetPromoOffersService(this IServiceProvider services) => services.GetService<IPromoOffersService>();

        public static IAcquisitionPromoCodeService GetAcquisitionPromoCodeService(this IServiceProvider services) => services.GetService<IAcquisitionPromoCodeService>();

        public static IReferralCodeLogService GetReferralCodeLogService(this IServiceProvider services) => services.GetService<IReferralCodeLogService>();

        public static IReferralCodeTermsService GetReferralCodeTermsService(this IServiceProvider services) => services.GetService<IReferralCodeTermsService>();

        public static IClientReferralCodeInfoService GetClientReferralCodeInfoService(this IServiceProvider services) => services.GetService<IClientReferralCodeInfoService>();

        public static IPrimaryPlanService GetPrimaryPlanService(this IServiceProvider services) => services.GetService<IPrimaryPlanService>();

        public static ISecondaryPlanService GetSecondaryPlanService(this IServiceProvider services) => services.GetService<ISecondaryPlanService>();

        public static IEligibilityService GetEligibilitySematiService(this IServiceProvider services) => services.GetService<IEligibilityService>();

        public static IMobileVerificationService GetMobileVerificationService(this IServiceProvider services) => services.GetService<IMobileVerificationService>();

        public static IIndividualService GetIndividualSematiService(this IServiceProvider services) => services.GetService<IIndividualService>();

        public static ISematiTokenRepository GetSematiTokenRepository(this IServiceProvider services) => services.GetService<ISematiTokenRepository>();

        public static IAbsherService GetAbsherService(this IServiceProvider services) => services.GetService<IAbsherService>();

        public static IAbsherTokenProcessRepository GetAbsherTokenProcessRepository(this IServiceProvider services) => services.GetService<IAbsherTokenProcessRepository>();

        public static IClientRepository GetClientRepository(this IServiceProvider services) => services.GetService<IClientRepository>();

        public static IOtoOrderRepository GetOtoOrderRepository(this IServiceProvider services) => services.GetService<IOtoOrderRepository>();

        public static INationalityRepository GetNationalityRepository(this IServiceProvider services) => services.GetService<INationalityRepository>();

        public static IEContractService GetEContractService(this IServiceProvider services) => services.GetService<IEContractService>();

        public static IEmailSendingStrategy<Entities.API.Models.EmailModels.EContractPdfEmailData> GetEContractPdfEmailStrategy(this IServiceProvider services) =>
            services.GetService<IEmailSendingStrategy<Entities.API.Models.EmailModels.EContractPdfEmailData>>();
    }
}
