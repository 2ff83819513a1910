using System.Collections.Generic;

namespace TorroRex.Entities.API.Models.Base
{
    public class BaseListResponse<T>
    {
        public IEnumerable<T> Data { get; set; }
        public int Count { get; set; }
    }

    public class TotalsBase
    {
        public int Count { get; set; }
    }

    /// <summary>Totals with the rows they count.</summary>
    public class TotalsWithData<T> : TotalsBase
    {
        public IEnumerable<T> Data { get; set; }
    }
}
