namespace TorroRex.Common.Constants
{
    public static class General
    {
        /// <summary>Absher visitors can't register: their person types are left out of the lookup.</summary>
        public const bool DisableAbsherVisitors = true;

        /// <summary>How referral codes begin; any other code on an order is an acquisition code.</summary>
        public const string ReferralCodePrefix = "REF";
    }
}
