using System;
using System.Collections.Generic;
using TorroRex.Entities.API.Models.CarouselModels;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.Database.Models
{
    /// <summary>A row that records which admin user made and last changed it, and when.</summary>
    public interface IAudited
    {
        int? CreatedBy { get; set; }
        DateTime? CreatedDate { get; set; }
        int? UpdatedBy { get; set; }
        DateTime? UpdatedDate { get; set; }
    }

    public abstract class AuditedEntity : IEntity, IAudited
    {
        public int Id { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    public class CareerVacancy : AuditedEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Country { get; set; }
        public bool Visible { get; set; }
        public List<CareerApplication> Applications { get; set; }
    }

    /// <summary>An application to a vacancy; its file is kept in the folder FileStorage:CareerApplications names.</summary>
    public class CareerApplication : IEntity
    {
        public int Id { get; set; }
        public int CareerVacancyId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public DateTime AddedDate { get; set; }
    }

    /// <summary>An item of a carousel; what its ReferencedObjectId points at depends on its type.</summary>
    public class CarouselEntity : AuditedEntity
    {
        public CarouselType Type { get; set; }
        public int ReferencedObjectId { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string ImageUrl { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
    }

    public class Country : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    public class Operator : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Type { get; set; }
        public string InfoUrl { get; set; }
        public string ShortCode { get; set; }
        public decimal DefaultPrice { get; set; }
    }

    public class ESimInstallationInstruction : AuditedEntity
    {
        public DeviceType DeviceType { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string StepsEn { get; set; }
        public string StepsAr { get; set; }
        public string VideoUrl { get; set; }
    }

    public class Entertainment : IEntity
    {
        public int Id { get; set; }
        public EntertainmentType Type { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public string Url { get; set; }
        public bool IsActive { get; set; }
        /// <summary>The admin user who last saved it.</summary>
        public int? UserId { get; set; }
    }

    public class FAQ : IEntity
    {
        public int Id { get; set; }
        public int? FAQTagId { get; set; }
        public string QuestionEn { get; set; }
        public string QuestionAr { get; set; }
        public string AnswerEn { get; set; }
        public string AnswerAr { get; set; }
        public int Order { get; set; }
        public FAQTag FAQTag { get; set; }
    }

    public class FAQTag : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }

    /// <summary>A kind of free unit of the billing system (data, minutes, ...), shown in its measure unit.</summary>
    public class FreeUnit : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public int? MeasureUnitId { get; set; }
        public MeasureUnit MeasureUnit { get; set; }
    }

    public class MeasureUnit : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class HeroPackage : IEntity
    {
        public int Id { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Price { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>The text shown for an error code of an outside system.</summary>
    public class ThirdPartyError : AuditedEntity
    {
        public string Source { get; set; }
        public string Code { get; set; }
        public string MessageEn { get; set; }
        public string MessageAr { get; set; }
    }

    /// <summary>The title, description and keywords of a page of the website.</summary>
    public class WebsiteMetadata : IEntity
    {
        public int Id { get; set; }
        public string Page { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DescriptionAr { get; set; }
        public string KeywordsEn { get; set; }
        public string KeywordsAr { get; set; }
    }

    public class SocialMediaLookup : IEntity
    {
        public int Id { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string Url { get; set; }
        public string IconUrl { get; set; }
        public int Order { get; set; }
    }

    public class PopUp : IEntity
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string TitleEn { get; set; }
        public string TitleAr { get; set; }
        public string BodyEn { get; set; }
        public string BodyAr { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>A page of the app's web views, at Path under DeepLinking:WebviewBaseUrl.</summary>
    public class DeepLink : IEntity
    {
        public int Id { get; set; }
        public string Page { get; set; }
        public string Path { get; set; }
    }

    public class DeepLinkingLog : IEntity
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public string Page { get; set; }
        public string Source { get; set; }
        public DateTime AddedDate { get; set; }
    }

    public class Nationality : IEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
    }
}
