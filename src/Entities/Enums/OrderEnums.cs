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

    public enum PaymentStatus
    {
        Pending,
        Paid,
        Failed,
        Refunded
    }

    /// <summary>The days of the month a recurring payment is made on: the 1st to 3rd, 15th to 17th, or 28th to 30th.</summary>
    public enum RecurringWindow
    {
        Day1 = 1,
        Day15 = 15,
        Day28 = 28
    }

    public enum RecurringPaymentStatus
    {
        [EnumDescription("Waiting for the first payment", "بانتظار الدفعة الأولى")]
        Pending,
        [EnumDescription("Active", "فعال")]
        Active,
        [EnumDescription("Paused", "متوقف")]
        Paused
    }

    public enum ContractStatus
    {
        Draft,
        Generated
    }
}
