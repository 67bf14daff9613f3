/*
 * Passes pack purchases from the token shop screen to the billing service. A static flag makes the
 * service initialize only once per run, even though each shop screen creates its own controller.
 * Store errors and missing billing support are only logged.
 */
using UnityEngine;

namespace Monetization
{
  class BuyTokensController
  {

    private static bool isInitialized = false;

    public BuyTokensController(BuyTokensScreen view)
    {
      if (!isInitialized)
        init();
    }

    /// <summary>
    /// Sets up the billing service with this controller's callbacks.
    /// </summary>
    private void init()
    {
      Billing.BillingService.initialize(onSoomlaStoreInitialized, OnUnexpectedErrorInStore, onBillingNotSupported);
      isInitialized = true;
    }

    public void onSoomlaStoreInitialized()
    {
    }

    public void OnUnexpectedErrorInStore(string message)
    {
      Debug.LogError("Error in Store: " + message);
    }

    public void onBillingNotSupported()
    {
      Debug.LogError("Billing not supported");
    }

    internal void packSelected(int packNumber)
    {
      Billing.BillingService.buy(packNumber);
    }
  }
}
