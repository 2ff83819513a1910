using System.Threading.Tasks;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Repositories.Repositories.Contracts
{
    public interface ISematiTokenRepository
    {
        Task Add(SematiToken token);
    }

    /// <summary>Resolved by the Absher controller, which calls none of its members.</summary>
    public interface IAbsherTokenProcessRepository
    {
    }

    /// <summary>Resolved by the Absher controller, which calls none of its members.</summary>
    public interface IClientRepository
    {
    }

    /// <summary>Resolved by the Absher controller, which calls none of its members.</summary>
    public interface IOtoOrderRepository
    {
    }

    /// <summary>Resolved by the Absher controller, which calls none of its members.</summary>
    public interface INationalityRepository
    {
    }

    public interface IBlueIDsTicketsRepository
    {
        Task Add(BlueIDsTickets ticket);
    }
}
