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

    /// <summary>The state of a queued request that a job carries out and retries.</summary>
    public enum QueueStatus
    {
        Pending,
        Done,
        Failed
    }

    public enum ClientActivationStatus
    {
        Waiting,
        Completed,
        Rejected
    }

    /// <summary>What a promo code is for: a new line's plan, a change of plan, or an add-on.</summary>
    public enum PromoCodeUsageContext
    {
        Onboarding,
        PlanChange,
        Addon
    }

    public enum PromoCodeStatus
    {
        Available,
        Applied,
        Redeemed,
        Deleted
    }

    public enum Gender
    {
        Male,
        Female
    }

    public enum BlueGroupOperationType
    {
        Add,
        Remove
    }

    public enum BluePaymentRelationOperationType
    {
        Add,
        Remove
    }
}
