// Stands in for the entitlement and purchase (billing) service: nothing can be bought here, so
// the product always answers unpaid (trial).
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Entitlement
{
    ///<summary>
    /// The entitlement and purchase service.
    ///</summary>
    public class EntitlementService : IEntitlementService, IEntitlementPurchase
    {
        private static readonly EntitlementService myInstance = new EntitlementService();

        private EntitlementHandler myEntitlementHandler;
        private PurchaseHandler myPurchaseHandler;
        private PurchaseStatesHandler myPurchaseStatesHandler;
        private PriceHandler myPriceHandler;
        private TaxReturnProjectCreatedHandler myTaxReturnProjectCreatedHandler;
        private SaveEntitlementsDialogHandler mySaveEntitlementsHandler;
        private AvailableFreeStatesHandler myFreeStatesHandler;
        private IsStateEntitledHandler myIsStateEntitledHandler;
        private readonly List<string> myPurchaseRequests = new List<string>();

        ///<summary>Gets the service.</summary>
        public static EntitlementService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets the edition the user is entitled to.</summary>
        public string EntitledEdition { get; private set; } = VariantConst.EditionNames.DesktopTurboTax;

        ///<summary>Gets the items the user was offered, in order.</summary>
        public IList<string> PurchaseRequests
        {
            get { return myPurchaseRequests; }
        }

        ///<summary>Tells whether the product runs as an unpaid trial.</summary>
        public bool IsTrial()
        {
            return true;
        }

        ///<summary>Reports the edition to the entitlement handler.</summary>
        public void InitEntitlementService()
        {
            if (myEntitlementHandler != null)
            {
                myEntitlementHandler(EntitledEdition);
            }
        }

        ///<summary>Binds the entitlement to this machine; with nothing bought there is nothing to bind.</summary>
        public void SetMachineId()
        {
        }

        ///<summary>Tells the handler a return was created or opened.</summary>
        public void TaxReturnProjectCreated()
        {
            if (myTaxReturnProjectCreatedHandler != null)
            {
                myTaxReturnProjectCreatedHandler();
            }
        }

        ///<summary>The store is out of reach: the offer is noted and nothing is bought.</summary>
        public bool InvokePurchaseDialog(CommerceItem item)
        {
            if (item != null)
            {
                myPurchaseRequests.Add(item.Sku);
            }

            return false;
        }

        public void RegisterEntitlementHandler(EntitlementHandler handler) { myEntitlementHandler = handler; }
        public void RegisterPurchaseHandler(PurchaseHandler handler) { myPurchaseHandler = handler; }
        public void RegisterPurchaseStatesHandler(PurchaseStatesHandler handler) { myPurchaseStatesHandler = handler; }
        public void RegisterPriceHandler(PriceHandler handler) { myPriceHandler = handler; }
        public void RegisterTaxReturnProjectCreatedHandler(TaxReturnProjectCreatedHandler handler) { myTaxReturnProjectCreatedHandler = handler; }
        public void RegisterInvokeSaveEntitlementsDialogHandler(SaveEntitlementsDialogHandler handler) { mySaveEntitlementsHandler = handler; }
        public void RegisterGetAvailableFreeStatesHandler(AvailableFreeStatesHandler handler) { myFreeStatesHandler = handler; }
        public void RegisterIsStateEntitledHandler(IsStateEntitledHandler handler) { myIsStateEntitledHandler = handler; }
    }
}
