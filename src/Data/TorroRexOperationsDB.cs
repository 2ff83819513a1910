using Microsoft.EntityFrameworkCore;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Entities.Database.TorroRexOperationsDB
{
    /// <summary>
    /// The operations database. Its tables are made by the FluentMigrator migrations in
    /// TorroRex.Data.Migrations; enums are stored by name.
    /// </summary>
    public class TorroRexOperationsDB : DbContext
    {
        public TorroRexOperationsDB(DbContextOptions<TorroRexOperationsDB> options) : base(options)
        {
        }

        public DbSet<User> Users { get; set; }
        public DbSet<SessionToken> SessionTokens { get; set; }
        public DbSet<GlobalSettings> GlobalSettings { get; set; }
        public DbSet<AppVersion> AppVersions { get; set; }
        public DbSet<CareerVacancy> CareerVacancies { get; set; }
        public DbSet<CareerApplication> CareerApplications { get; set; }
        public DbSet<CarouselEntity> CarouselEntities { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Operator> Operators { get; set; }
        public DbSet<ESimInstallationInstruction> ESimInstallationInstructions { get; set; }
        public DbSet<Entertainment> Entertainments { get; set; }
        public DbSet<FAQ> FAQs { get; set; }
        public DbSet<FAQTag> FAQTags { get; set; }
        public DbSet<FreeUnit> FreeUnits { get; set; }
        public DbSet<MeasureUnit> MeasureUnits { get; set; }
        public DbSet<HeroPackage> HeroPackages { get; set; }
        public DbSet<ThirdPartyError> ThirdPartyErrors { get; set; }
        public DbSet<WebsiteMetadata> WebsiteMetadata { get; set; }
        public DbSet<SocialMediaLookup> SocialMediaLookups { get; set; }
        public DbSet<PopUp> PopUps { get; set; }
        public DbSet<DeepLink> DeepLinks { get; set; }
        public DbSet<DeepLinkingLog> DeepLinkingLogs { get; set; }
        public DbSet<Nationality> Nationalities { get; set; }
        public DbSet<StoreType> StoreTypes { get; set; }
        public DbSet<Store> Stores { get; set; }
        public DbSet<Tag> Tags { get; set; }
        public DbSet<PlanTag> PlanTags { get; set; }
        public DbSet<PlanCategory> PlanCategories { get; set; }
        public DbSet<RechargeDenomination> RechargeDenominations { get; set; }
        public DbSet<TransferDenomination> TransferDenominations { get; set; }
        public DbSet<RoamingTariff> RoamingTariffs { get; set; }
        public DbSet<RoamingDetails> RoamingDetails { get; set; }
        public DbSet<BlacklistedNationalID> BlacklistedNationalIDs { get; set; }
        public DbSet<NumberCategoryMapping> NumberCategoryMappings { get; set; }
        public DbSet<ValueAdded> ValueAddeds { get; set; }
        public DbSet<Interest> Interests { get; set; }
        public DbSet<ClientInterest> ClientInterests { get; set; }
        public DbSet<Client> Clients { get; set; }
        public DbSet<Offer> Offers { get; set; }
        public DbSet<Commitment> Commitments { get; set; }
        public DbSet<ClientLine> ClientLines { get; set; }
        public DbSet<OTPCode> OTPCodes { get; set; }
        public DbSet<PasswordReset> PasswordResets { get; set; }
        public DbSet<EarlyAccessCode> EarlyAccessCodes { get; set; }
        public DbSet<SecurityPIN> SecurityPINs { get; set; }
        public DbSet<SecondaryLine> SecondaryLines { get; set; }
        public DbSet<ClientAddress> ClientAddresses { get; set; }
        public DbSet<ClientDeviceDetails> ClientDeviceDetails { get; set; }
        public DbSet<ContactUsRequest> ContactUsRequests { get; set; }
        public DbSet<AdjustEvent> AdjustEvents { get; set; }
        public DbSet<CreditLimitChange> CreditLimitChanges { get; set; }
        public DbSet<CallScreenBlacklist> CallScreenBlacklists { get; set; }
        public DbSet<ScreeningOption> ScreeningOptions { get; set; }
        public DbSet<SharedBenefit> SharedBenefits { get; set; }
        public DbSet<SharedBenefitHistory> SharedBenefitHistories { get; set; }
        public DbSet<LineTerminationReason> LineTerminationReasons { get; set; }
        public DbSet<LineTermination> LineTerminations { get; set; }
        public DbSet<JuniorPackageRequest> JuniorPackageRequests { get; set; }
        public DbSet<OtoOrder> OtoOrders { get; set; }
        public DbSet<Models.OTO.Product> Products { get; set; }
        public DbSet<PortInApplication> PortInApplications { get; set; }
        public DbSet<ClientActivation> ClientActivations { get; set; }
        public DbSet<SematiToken> SematiTokens { get; set; }
        public DbSet<AbsherTokenProcess> AbsherTokenProcesses { get; set; }
        public DbSet<ExtraSimActivation> ExtraSimActivations { get; set; }
        public DbSet<PrimaryPlan> PrimaryPlans { get; set; }
        public DbSet<SecondaryPlan> SecondaryPlans { get; set; }
        public DbSet<BTLOffer> BTLOffers { get; set; }
        public DbSet<PromoCodeBatch> PromoCodeBatches { get; set; }
        public DbSet<PromoCodePlan> PromoCodePlans { get; set; }
        public DbSet<PromoCodePool> PromoCodePools { get; set; }
        public DbSet<GeneratedPromoCode> GeneratedPromoCodes { get; set; }
        public DbSet<Promotion> Promotions { get; set; }
        public DbSet<PromotionRedemption> PromotionRedemptions { get; set; }
        public DbSet<AcquisitionPromoCode> AcquisitionPromoCodes { get; set; }
        public DbSet<ClientReferralCode> ClientReferralCodes { get; set; }
        public DbSet<ReferralCodeLog> ReferralCodeLogs { get; set; }
        public DbSet<ReferralCodeTerms> ReferralCodeTerms { get; set; }
        public DbSet<Payment> Payments { get; set; }
        public DbSet<Refund> Refunds { get; set; }
        public DbSet<RecurringPayment> RecurringPayments { get; set; }
        public DbSet<EInvoice> EInvoices { get; set; }
        public DbSet<EContract> EContracts { get; set; }
        public DbSet<PromissoryNote> PromissoryNotes { get; set; }
        public DbSet<TopUpTransaction> TopUpTransactions { get; set; }
        public DbSet<GameConfiguration> GameConfigurations { get; set; }
        public DbSet<GameTransaction> GameTransactions { get; set; }
        public DbSet<BlueIDsTickets> BlueIDsTickets { get; set; }
        public DbSet<WebookTicket> WebookTickets { get; set; }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<System.Enum>().HaveConversion<string>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<User>().PrimitiveCollection(x => x.Claims).ElementType().HasConversion<string>();
            modelBuilder.Entity<SessionToken>().PrimitiveCollection(x => x.Claims).ElementType().HasConversion<string>();
            modelBuilder.Entity<ClientInterest>().HasKey(x => new { x.ClientId, x.InterestId });
        }
    }
}
