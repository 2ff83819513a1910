using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.TagGroup;
using TorroRex.Entities.API.Models.TagModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Services.Services.Contracts
{
    public interface ITagService
    {
        /// <summary>The tags that match the filters, by group and position, paged.</summary>
        Task<IEnumerable<TagGridView>> GetGridView(TagParameters parameters);
        Task<Tag> Get(int id);
        Task<TagDetailsView> AddTag(TagDTO details, int? userId);
        Task<TagDetailsView> EditDetails(int id, TagDTO details, int? userId);
        /// <summary>Moves each listed tag to its new position; returns those tags by position.</summary>
        Task<IEnumerable<TagDetailsView>> UpdateOrder(IEnumerable<TagOrderDTO> positions, int? userId);
        /// <summary>The number of tags of each group that match the filters.</summary>
        Task<IEnumerable<TagTotals>> GetTagTotals(TagParameters parameters);
        Task Delete(int id);
    }
}
