using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Entitlement
{
    ///<summary>
    /// Names of the product editions an entitlement can grant.
    ///</summary>
    public static class VariantConst
    {
        ///<summary>
        /// The edition names.
        ///</summary>
        public static class EditionNames
        {
            public const string DesktopTurboTax = "Desktop";
            public const string Business = "Business";
            public const string BizOnline = "BizOnline";
        }
    }

    ///<summary>
    /// Something the user can buy.
    ///</summary>
    public class CommerceItem
    {
        ///<summary>Gets or sets the stock-keeping id of the item.</summary>
        public string Sku { get; set; }
    }

    ///<summary>
    /// The upgrade from the trial to the paid product.
    ///</summary>
    public class TrialItem : CommerceItem
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="TrialItem"/> class.
        ///</summary>
        public TrialItem()
        {
            Sku = "TRIAL-UPGRADE";
        }
    }

    ///<summary>
    /// Asks for items to be bought.
    ///</summary>
    public class PurchaseEventArgs : EventArgs
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="PurchaseEventArgs"/> class.
        ///</summary>
        public PurchaseEventArgs(IList<CommerceItem> items)
        {
            CommerceItems = items;
        }

        ///<summary>Gets the items.</summary>
        public IList<CommerceItem> CommerceItems { get; private set; }
    }

    ///<summary>
    /// What the user is entitled to.
    ///</summary>
    public interface IEntitlementService
    {
        ///<summary>Gets the edition the user is entitled to.</summary>
        string EntitledEdition { get; }

        ///<summary>Tells whether the product runs as an unpaid trial.</summary>
        bool IsTrial();

        ///<summary>Tells the service a return was created or opened.</summary>
        void TaxReturnProjectCreated();
    }

    ///<summary>
    /// Buying.
    ///</summary>
    public interface IEntitlementPurchase
    {
        ///<summary>Offers an item for sale; true when it was bought.</summary>
        bool InvokePurchaseDialog(CommerceItem item);
    }

    /// <summary>Called when the entitled edition changes.</summary>
    public delegate void EntitlementHandler(string edition);

    /// <summary>Offers items for sale; true when they were bought.</summary>
    public delegate bool PurchaseHandler(IList<CommerceItem> items);

    /// <summary>Offers states for sale; true when they were bought.</summary>
    public delegate bool PurchaseStatesHandler(IList<string> states);

    /// <summary>Gives the price of an item.</summary>
    public delegate string PriceHandler(string sku);

    /// <summary>Called when a return was created or opened.</summary>
    public delegate void TaxReturnProjectCreatedHandler();

    /// <summary>Asks the user to save the entitlements; true when saved.</summary>
    public delegate bool SaveEntitlementsDialogHandler();

    /// <summary>Gives the number of states included at no charge.</summary>
    public delegate int AvailableFreeStatesHandler();

    /// <summary>Tells whether a state is entitled.</summary>
    public delegate bool IsStateEntitledHandler(string state);

    ///<summary>
    /// The user-facing side of entitlement: the handlers the entitlement service calls.
    ///</summary>
    public static class EntitlementPresenter
    {
        private static readonly List<string> myEntitledStates = new List<string>();

        ///<summary>Called with the entitled edition.</summary>
        public static void EntitlmentHandler(string edition)
        {
        }

        ///<summary>Offers the items through the purchase service; true only when the store reports them bought.</summary>
        public static bool InvokePurchaseDialog(IList<CommerceItem> items)
        {
            IEntitlementPurchase purchase = EntitlementService.Instance;
            bool bought = items != null && items.Count > 0;
            if (items != null)
            {
                foreach (CommerceItem item in items)
                {
                    bought &= purchase.InvokePurchaseDialog(item);
                }
            }

            return bought;
        }

        ///<summary>Offers states for sale; bought states become entitled.</summary>
        public static bool PurchaseStatesHandler(IList<string> states)
        {
            List<CommerceItem> items = new List<CommerceItem>();
            foreach (string state in states)
            {
                items.Add(new CommerceItem { Sku = "STATE-" + state });
            }

            bool bought = InvokePurchaseDialog(items);
            if (bought)
            {
                myEntitledStates.AddRange(states);
            }

            return bought;
        }

        ///<summary>Gives the price of an item; none is known without the store.</summary>
        public static string PriceHandler(string sku)
        {
            return string.Empty;
        }

        ///<summary>Called when a return was created or opened.</summary>
        public static void TaxReturnProjectCreatedHandler()
        {
        }

        ///<summary>Asks to save the entitlements; nothing was bought, so nothing is saved.</summary>
        public static bool InvokeSaveEntitlementsDialogHandler()
        {
            return !EntitlementService.Instance.IsTrial();
        }

        ///<summary>Gives the number of free states: none in the trial, one when paid.</summary>
        public static int GetAvailableFreeStatesHandler()
        {
            return EntitlementService.Instance.IsTrial() ? 0 : 1;
        }

        ///<summary>Tells whether a state was bought.</summary>
        public static bool IsStateEntitled(string state)
        {
            return myEntitledStates.Contains(state);
        }
    }
}
