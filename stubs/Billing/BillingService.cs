// Stands in for the store's billing service, which is not part of this build: it answers every
// purchase as unpaid, through the "billing not supported" callback, and never adds tokens.
using System;

namespace Billing
{
  public static class BillingService
  {
    private static Action billingNotSupported;

    /// <summary>
    /// Reports the store as initialised at once. There is no store behind it to fail, so the
    /// unexpected error callback is never called.
    /// </summary>
    public static void initialize(Action onStoreInitialized, Action<string> onUnexpectedError, Action onBillingNotSupported)
    {
      billingNotSupported = onBillingNotSupported;
      onStoreInitialized();
    }

    public static void buy(int packNumber)
    {
      billingNotSupported();
    }
  }
}
