namespace TorroRex.Entities.Enums
{
    public enum PickupType
    {
        Delivery
    }

    public enum OrderOtoStatus
    {
        PendingForHuawei,
        Finished
    }

    public enum SimType
    {
        eSim
    }

    public enum OrderType
    {
        PortIn,
        Aggregator
    }

    /// <summary>Which channel an individual (identity) service call is made for.</summary>
    public enum IndividualServiceExceptionFlag
    {
        Mobile,
        OSSFlag
    }
}
