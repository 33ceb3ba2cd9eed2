/*
 * A view model base for field templates: it stores a field asset, its modifiers and optional group
 * info, and wires the instance to the singleton EventBroadcaster for screen validation,
 * applicability and teardown broadcasts. The constructor subscribes the handlers, and a
 * DisposeAndUnsubscribe broadcast removes all three subscriptions, so the instance only reacts to
 * broadcasts between construction and that teardown event.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using FModel = Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using FTemplates = Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// The base class of all the fields templates in the Field tab renderer. This class will hold all the common fields and functionality for all the fields.
    /// </summary>
    public partial class FieldTemplateBaseVM : Utility.ViewModel.ViewModelBase
    {
        private IFieldAsset fieldAsset;
        private IList<IModifier> modifiers;
        private string myErrorMessage;
        private bool myVisibility;

        ObservableCollection<IAssetVisualTemplate> myPrimaryInfoItems = new ObservableCollection<IAssetVisualTemplate>();

        /// <summary>
        /// Holds the optional information that is bounded to the field.
        /// </summary>
        public IGroupInfo GroupInfo { get; set; }

        /// <summary>
        /// fieldAsset may be null; then ID and Visibility keep their defaults and no applicability
        /// subscription is made.
        /// </summary>
        public FieldTemplateBaseVM(IFieldAsset fieldAsset, IDataManager dataManager, INavigationManager navManager, IList<IModifier> modifiers, IGroupInfo groupInfo=null) 
            : base(dataManager, navManager)
        {
            this.fieldAsset = fieldAsset;
            this.modifiers = modifiers;
            this.GroupInfo = groupInfo;
            LabelTextItemsVisibility = true;

            // Validation is subscribed before the null check, so even an instance with no asset
            // receives ScreenValidation broadcasts.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.ScreenValidation, this.DisplayValidationError);

            if (fieldAsset != null)
            {
                this.ID = fieldAsset.Id;

                Visibility = GetVisibility(fieldAsset.Id);

                // Only assets with a non-empty Applicability string listen for Applicability
                // broadcasts.
                if(!String.IsNullOrEmpty(fieldAsset.Applicability))
                {
                    EventBroadcaster.Instance.Subscribe(BroadcasterConstants.Applicability, this.HandleApplicability);
                }
            }

            // Every instance registers for teardown, whatever its asset, so the broadcaster can
            // release it.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, this.DisposeAndUnsbscribe);
        }

        /// <summary>
        /// Dispose of the singleton EventBroadcast references
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // The singleton keeps these handler references while they are subscribed, so skipping
            // this keeps the view model reachable and still reacting to broadcasts.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, this.DisposeAndUnsbscribe);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.ScreenValidation, this.DisplayValidationError);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.Applicability, this.HandleApplicability);
        }
    }
}
