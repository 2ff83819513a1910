using TorroRex.Common.Extensions;

namespace TorroRex.Entities.Enums
{
    /// <summary>The client's language (X-Language). The first commit's Ar is Arabic.</summary>
    public enum ServiceLanguage
    {
        [EnumDescription("English", "الإنجليزية")]
        English,
        [EnumDescription("Arabic", "العربية")]
        Arabic
    }

    /// <summary>
    /// The client's device. The first commit's two mappers name the same devices two ways: Web is
    /// PublicWeb, AndroidMobile is AndroidBattlefy, IOSMobile is iPhone, NotInitialized is Unknown.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        PublicWeb,
        AndroidBattlefy,
        AndroidHuawei,
        iPhone
    }

    /// <summary>The app's operating system (X-OperatingSystem). The first commit's IOS is iOS.</summary>
    public enum ClientOperatingSystem
    {
        Android = 1,
        iOS = 2
    }

    /// <summary>The Android app's store build (X-AndroidType). The first commit's Normal is Battlefy.</summary>
    public enum AndroidType
    {
        NotInitialized,
        Battlefy,
        Huawei
    }

    public enum EntertainmentType
    {
        [EnumDescription("Music", "موسيقى")]
        Music = 1,
        [EnumDescription("Video", "فيديو")]
        Video = 2,
        [EnumDescription("Gaming", "ألعاب")]
        Gaming = 3,
        [EnumDescription("Reading", "قراءة")]
        Reading = 4
    }

    /// <summary>The price tier of a phone number.</summary>
    public enum NumberTiers
    {
        [EnumDescription("Free", "مجاني")]
        Free,
        [EnumDescription("Silver", "فضي")]
        Silver,
        [EnumDescription("Gold", "ذهبي")]
        Gold,
        [EnumDescription("Platinum", "بلاتيني")]
        Platinum
    }

    /// <summary>The value-added services: m is Manla, g is Mgzon.</summary>
    public enum ValueAddedType
    {
        [EnumDescription("Manla", "منلا")]
        m = 1,
        [EnumDescription("Mgzon", "مجزون")]
        g = 2
    }

    /// <summary>What a one-time code confirms.</summary>
    public enum OTPType
    {
        Email,
        PasswordReset,
        EarlyAccess,
        SecondaryLine
    }

    /// <summary>What a client's line is: its main line, an extra SIM sharing a main line's plan, or a Blue junior line.</summary>
    public enum LineType
    {
        Primary,
        ExtraSim,
        BlueJunior
    }

    /// <summary>How SIM card data compares with the card on record.</summary>
    public enum SimCardStatus
    {
        NotFound,
        Mismatch,
        Matched
    }

    public enum PaymentType
    {
        [EnumDescription("Prepaid", "مسبق الدفع")]
        Prepaid,
        [EnumDescription("Postpaid", "آجل الدفع")]
        Postpaid
    }

    /// <summary>The kind of SIM a number is for.</summary>
    public enum BrireroSimType
    {
        Unknown,
        Physical,
        ESim
    }

    public enum MsisdnOperationType
    {
        Pick,
        Unpick
    }
}
