namespace TorroRex.Common.Constants
{
    public static class General
    {
        /// <summary>Absher visitors can't register: their person types are left out of the lookup.</summary>
        public const bool DisableAbsherVisitors = true;
    }
}
