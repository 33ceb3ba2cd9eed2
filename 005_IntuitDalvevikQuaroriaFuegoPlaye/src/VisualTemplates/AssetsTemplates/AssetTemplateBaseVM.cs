/*
 * Exposes a bindable Visibility flag for one applicability asset. It starts from the data
 * manager's applicability and is updated later by broadcast events. Subscription happens only when
 * the asset carries non-empty applicability text. Both handlers are removed once a
 * DisposeAndUnsubscribe broadcast arrives.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System;
using System.Windows;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class AssetTemplateBaseVM : ViewModelBase
    {
        bool myVisibility = true;


        public AssetTemplateBaseVM(IDataManager dataManager, INavigationManager navManager, IApplicabilityAsset asset)
            : base(dataManager, navManager)
        {
            if (asset != null)
            {
                ID = asset.Id;
                // GetVisibility yields true unless an applicability entry named ID has a value
                // that parses as a boolean.
                Visibility = GetVisibility(ID);
                if (!String.IsNullOrEmpty(asset.Applicability))
                {
                    // Assets without applicability text never subscribe, so their Visibility keeps
                    // this initial value.
                    EventBroadcaster.Instance.Subscribe(BroadcasterConstants.Applicability, HandleApplicability);
                    EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
                }
            }

        }

        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // Removes both handlers, including this one, so neither runs on later broadcasts.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.Applicability, HandleApplicability);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);

        }

        private void HandleApplicability(object sender, EventArgs args)
        {
            Nullable<bool> result = ViewModelHelper.GetVisibilityOnBrodcast(ID, args);

            // A null result leaves the current Visibility unchanged.
            if (result.HasValue)
                Visibility = result.Value;
        }

        public Boolean Visibility
        {
            get
            {
                return myVisibility;
            }
            set
            {
                // Change notification is raised on every set, even when the value is unchanged.
                this.myVisibility = value;
                base.OnPropertyChanged("Visibility");

            }
        }

    }
}
