namespace TorroRex.Entities.Enums
{
    /// <summary>Which side of a shared benefit a number was on.</summary>
    public enum ActionStatus
    {
        Sent,
        Received
    }

    public enum JuniorPackageOperation
    {
        Subscribe,
        Unsubscribe
    }

    public enum JuniorPackageStatus
    {
        Pending,
        Done,
        Failed
    }
}
