// Stand-in for the Plugin.InAppBilling package (billing: it answers unpaid — every purchase fails as billing unavailable; only a test's own IInAppBilling, set through CrossInAppBilling.Current, may answer otherwise).
namespace Plugin.InAppBilling;

public enum ItemType
{
    InAppPurchase,
    InAppPurchaseConsumable,
    Subscription
}

public enum PurchaseState
{
    Purchased,
    Canceled,
    Failed,
    Unknown
}

public enum PurchaseError
{
    BillingUnavailable,
    DeveloperError,
    ItemUnavailable,
    GeneralError,
    UserCancelled,
    AppStoreUnavailable,
    PaymentNotAllowed,
    PaymentInvalid
}

public partial class InAppBillingPurchase
{
    public string Id { get; set; }
    public string ProductId { get; set; }
    public string TransactionIdentifier { get; set; }
    public PurchaseState State { get; set; }
    public override string ToString() => $"ProductId:{ProductId} | State:{State} | Id:{Id}";
}

public partial class InAppBillingPurchaseException : Exception
{
    public InAppBillingPurchaseException(PurchaseError error, string message = null) : base(message ?? error.ToString()) => PurchaseError = error;
    public PurchaseError PurchaseError { get; }
}

public partial interface IInAppBilling
{
    Task<bool> ConnectAsync(bool enablePendingPurchases = true);
    Task DisconnectAsync();
    Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null, CancellationToken cancellationToken = default);
    Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier, CancellationToken cancellationToken = default);
}

public static partial class CrossInAppBilling
{
    static IInAppBilling current;

    /// <summary>
    /// Fixed at true here, while the package's IsSupported reports false where it has no platform
    /// implementation.
    /// </summary>
    public static bool IsSupported => true;

    /// <summary>The billing service: the unpaid stand-in unless a test sets its own.</summary>
    public static IInAppBilling Current
    {
        get => current ??= new UnpaidInAppBilling();
        set => current = value;
    }
}

/// <summary>No store is reachable here: connecting works, but nothing can be bought or consumed.</summary>
internal sealed partial class UnpaidInAppBilling : IInAppBilling
{
    public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

    public Task DisconnectAsync() => Task.CompletedTask;

    public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null, CancellationToken cancellationToken = default)
        => Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "No billing service is available."));

    public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier, CancellationToken cancellationToken = default) => Task.FromResult(false);
}
