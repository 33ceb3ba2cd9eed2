// Stands in for the entitlement and purchase (billing) service: nothing can be bought here, so
// the product answers unpaid (trial); only a test's own call to MarkPaid changes that.
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Service.DeviceId;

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
        private bool myPaid;
        private readonly List<string> myPurchaseRequests = new List<string>();

        ///<summary>Gets the service.</summary>
        public static EntitlementService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets the edition the user is entitled to.</summary>
        public string EntitledEdition { get; private set; } = VariantConst.EditionNames.DesktopTurboTax;

        ///<summary>Gets the machine id the entitlement is bound to.</summary>
        public string MachineId { get; private set; }

        ///<summary>Gets the items the user was offered, in order.</summary>
        public IList<string> PurchaseRequests
        {
            get { return myPurchaseRequests; }
        }

        ///<summary>Tells whether the product runs as an unpaid trial.</summary>
        public bool IsTrial()
        {
            return !myPaid;
        }

        ///<summary>Marks the product paid; only tests call this.</summary>
        internal void MarkPaid()
        {
            myPaid = true;
        }

        ///<summary>Reports the edition to the entitlement handler.</summary>
        public void InitEntitlementService()
        {
            if (myEntitlementHandler != null)
            {
                myEntitlementHandler(EntitledEdition);
            }
        }

        ///<summary>Binds the entitlement to this machine.</summary>
        public void SetMachineId()
        {
            MachineId = DeviceIdGenerator.GenerateDeviceId();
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
