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
        PortIn
    }
}
