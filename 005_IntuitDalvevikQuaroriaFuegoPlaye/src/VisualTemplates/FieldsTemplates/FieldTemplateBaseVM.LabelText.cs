/*
 * Builds the label content, visibility, binding and margin that a field view model exposes to its
 * view. SetLabelText returns null when there is no field asset or the first modifier is
 * "titleoverride". Otherwise it returns a list holding at most one view model, built from the
 * asset embedded in the field's label. The margin is read from layout configuration each time
 * FieldMargin is read.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
        private ObservableCollection<IAssetVisualTemplate> SetLabelText()
        {

            if (this.fieldAsset == null)
            {
                return null;
            }

            // Only the first modifier is checked, and the comparison ignores case because the
            // value is lowercased.
            if (modifiers != null && modifiers.Count > 0 && modifiers[0].Value.ToLower() == "titleoverride")
            {
                return null;
            }



            // An empty list rather than null is returned when the label, its asset or a parseable
            // type is missing.
            ObservableCollection<IAssetVisualTemplate> mylist = new ObservableCollection<IAssetVisualTemplate>();

            if (this.fieldAsset.Label != null)
            {
                //check for RTF Asset
                if (this.fieldAsset.Label.Asset != null)
                {
                    // deserialize the source asset and convert it into instance of RTF asset
                    IJsonSerializer jSerializer = Ioc.Resolve<IJsonSerializer>();
                    var rtFAsset = jSerializer.DeserializeInto(null, this.fieldAsset.Label.Asset.ToString());
                    AssetTemplateTypes assetType = AssetTemplateTypes.Default;
                    // The lowercased type text must parse to an AssetTemplateTypes value, or
                    // nothing is added.
                    if (rtFAsset != null && rtFAsset["type"] != null && Enum.TryParse(rtFAsset["type"].ToString().ToLower(), out assetType))
                    {
                        //Need to keep parentstack to show edit icon for the field.label
                        rtFAsset["ParentAssetStack"] = this.fieldAsset.ParentAssetStack + "." + this.fieldAsset.Type + ".label";

                        // The label view model shares this field's data manager, navigation
                        // manager and group info.
                        var vm = AssetVMSelectorFactory.GetAssetVM(assetType, rtFAsset, DataManager, NavigationManager, GroupInfo);

                        mylist.Add(vm);
                    }
                }

            }



            return mylist;




        }

        public bool Visibility
        {
            get
            {
                return this.myVisibility;
            }

            set
            {
                this.myVisibility = value;
                this.OnPropertyChanged("Visibility");
            }

        }

        public string FieldAssetBinding
        {
            get
            {
                if (this.fieldAsset != null)
                    return this.fieldAsset.Binding;
                else
                    return null;
            }
            set
            {
                if (this.fieldAsset != null)
                    this.fieldAsset.Binding = value;

                // The notification fires even when there is no field asset and the value was
                // dropped.
                this.OnPropertyChanged("FieldAssetBinding");
            }
        }

        public Thickness FieldMargin
        {


            get
            {

                // FieldMargin has no backing field and raises no change notification, so views see
                // a new margin only when they read it again.
                return GetMarginfromConfig();
            }


        }

        private Thickness GetMarginfromConfig()
        {
            // A zero margin is kept when there is no asset or no configured value.
            Thickness t = new Thickness(0, 0, 0, 0);
            if (this.fieldAsset != null)
            {
                // A config value that is not a string becomes null through the "as" cast, leaving
                // the zero margin.
                var margin = LayoutConfigManager.GetRenderingInformation(this.fieldAsset.Type.ToLower(), this.fieldAsset.ParentAssetStack, "any", "margin") as string ;
               

                if (!string.IsNullOrEmpty(margin))
                {
                    var tc = new ThicknessConverter();
                    // WPF's ThicknessConverter accepts one uniform value, or comma-separated
                    // values in left, top, right, bottom order.
                    t = (Thickness)tc.ConvertFromString(margin);
                }

            }

            return t;
        }



    }
}
