namespace TorroRex.Entities.API.WebParams.Base
{
    /// <summary>Paging and sorting of a list request.</summary>
    public class WebParameters
    {
        public int Page { get; set; } = 1;
        public int PerPage { get; set; } = 20;
        /// <summary>The property to sort by, descending with a leading '-'.</summary>
        public string Sort { get; set; }

        /// <summary>Asks for every row at once.</summary>
        public void StripPaging()
        {
            Page = 1;
            PerPage = int.MaxValue;
        }
    }
}
