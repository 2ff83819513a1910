using TorroRex.Common.Extensions;

namespace TorroRex.Entities.Enums
{
    public enum PickupType
    {
        Delivery
    }

    /// <summary>
    /// An order's status: new (unpaid, or waiting for the courier), on its way, delivered, waiting
    /// for the line to be activated in the billing system, finished, or cancelled.
    /// </summary>
    public enum OrderOtoStatus
    {
        [EnumDescription("New", "جديد")]
        New,
        [EnumDescription("Out for delivery", "قيد التوصيل")]
        OutForDelivery,
        [EnumDescription("Delivered", "تم التوصيل")]
        Delivered,
        [EnumDescription("Waiting for activation", "بانتظار التفعيل")]
        PendingForHuawei,
        [EnumDescription("Finished", "مكتمل")]
        Finished,
        [EnumDescription("Cancelled", "ملغي")]
        Cancelled
    }

    public enum SimType
    {
        Physical,
        eSim
    }

    public enum PortInStatus
    {
        [EnumDescription("Submitted", "تم التقديم")]
        Submitted,
        [EnumDescription("Requested", "تم الطلب")]
        Requested,
        [EnumDescription("Completed", "مكتمل")]
        Completed,
        [EnumDescription("Rejected", "مرفوض")]
        Rejected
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
