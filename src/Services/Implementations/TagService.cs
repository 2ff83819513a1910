using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.PlanModels.Categories;
using TorroRex.Entities.API.Models.PlanModels.Tags;
using TorroRex.Entities.API.Models.TagGroup;
using TorroRex.Entities.API.Models.TagModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class TagService : BaseService<Tag, TagDetailsView, TagDTO, TagDetailsView, TagParameters>, ITagService
    {
        public TagService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<IEnumerable<TagGridView>> GetGridView(TagParameters parameters)
        {
            var tags = await Query(parameters).OrderBy(t => t.Group).ThenBy(t => t.Position).Page(parameters).ToListAsync();
            return tags.Adapt<List<TagGridView>>();
        }

        Task<Tag> ITagService.Get(int id) => Find(id);

        public Task<TagDetailsView> AddTag(TagDTO details, int? userId) => Create(details, userId);

        public Task<TagDetailsView> EditDetails(int id, TagDTO details, int? userId)
        {
            var edit = details.Adapt<TagDetailsView>();
            edit.Id = id;
            return Update(edit, userId);
        }

        public async Task<IEnumerable<TagDetailsView>> UpdateOrder(IEnumerable<TagOrderDTO> positions, int? userId)
        {
            var tags = new List<Tag>();
            foreach (var position in positions)
            {
                var tag = await Find(position.Id);
                tag.Position = position.Position;
                tag.UpdatedBy = userId;
                tag.UpdatedDate = System.DateTime.UtcNow;
                tags.Add(tag);
            }
            await _db.SaveChangesAsync();
            return tags.OrderBy(t => t.Position).Adapt<List<TagDetailsView>>();
        }

        public async Task<IEnumerable<TagTotals>> GetTagTotals(TagParameters parameters) =>
            await Query(parameters).GroupBy(t => t.Group).Select(g => new TagTotals { Group = g.Key, Count = g.Count() }).ToListAsync();
    }

    public class PlanTagService : BaseService<PlanTag, PlanTagDTO, CreatePlanTagRequest, UpdatePlanTagRequest, PlanTagParameters>, IPlanTagService
    {
        public PlanTagService(TorroRexOperationsDB db) : base(db)
        {
        }
    }

    public class PlanCategoryService : BaseService<PlanCategory, PlanCategoryDTO, CreatePlanCategoryRequest, UpdatePlanCategoryRequest, PlanCategoryParameters>, IPlanCategoryService
    {
        public PlanCategoryService(TorroRexOperationsDB db) : base(db)
        {
        }
    }
}
