using TorroRex.Common.Extensions;

namespace TorroRex.Entities.Enums.AbsherSettings
{
    /// <summary>Who a person is to Absher.</summary>
    public enum AbsherPersonType
    {
        [EnumDescription("Citizen", "مواطن")]
        Citizen = 1,
        [EnumDescription("Resident or national ID holder", "مقيم أو حامل هوية وطنية")]
        ResidentOrNationalId = 2,
        [EnumDescription("Visitor", "زائر")]
        Visitor = 3
    }
}
