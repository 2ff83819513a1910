namespace TorroRex.Entities.Base.Models
{
    /// <summary>A row, or a request about a row, with an integer key.</summary>
    public interface IEntity
    {
        int Id { get; set; }
    }
}
