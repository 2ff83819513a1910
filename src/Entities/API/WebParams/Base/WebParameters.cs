namespace TorroRex.Entities.API.WebParams.Base
{
    /// <summary>Paging and sorting of a list request.</summary>
    public class WebParameters
    {
        public int Page { get; set; } = 1;
        public int PerPage { get; set; } = 20;
        public string Sort { get; set; }
    }
}
