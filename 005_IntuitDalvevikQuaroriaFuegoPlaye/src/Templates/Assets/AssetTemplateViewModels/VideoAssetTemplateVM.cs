/*
 * Wraps a video asset for display, reporting its template type, the label view models drawn from
 * its label data, and a readable duration. The constructor keeps the asset and hands the data and
 * navigation managers to the base class. The label builder passes those same managers on to each
 * child view model it creates.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets.AssetTemplateViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

    public class VideoAssetTemplateVM : ViewModelBase, IAssetVisualTemplate
    {
        #region Private Fields

        private IVideoAsset videoAsset;

        #endregion Private Fields

        #region Ctors

        public VideoAssetTemplateVM(IVideoAsset videoAsset, IDataManager dataManager, INavigationManager navManager)
            : base(dataManager, navManager)
        {
            this.videoAsset = videoAsset;
        }

        #endregion Ctors

        #region IAssetViewModel Members

        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.VIDEO;
            }
        }

        public ObservableCollection<IAssetVisualTemplate> LabelTextItems
        {
            get
            {
                // The collection is rebuilt on every read, so each access yields new label view
                // models.
                return SetLabelText();
            }
        }

        private ObservableCollection<IAssetVisualTemplate> SetLabelText()
        {
            if (this.videoAsset == null)
            {
                return null;
            }

            // When the first modifier's value is "titleoverride" in any letter case, null is
            // returned instead of an empty collection.
            if (this.videoAsset.Modifiers != null && this.videoAsset.Modifiers.Count > 0 && this.videoAsset.Modifiers[0].Value.ToLower() == "titleoverride")
            {
                return null;
            }

            ObservableCollection<IAssetVisualTemplate> result = new ObservableCollection<IAssetVisualTemplate>();

            if (this.videoAsset.Label != null)
            {
                if ((this.videoAsset.Label.Asset != null))
                {
                    IJsonSerializer s = Ioc.Resolve<IJsonSerializer>();
                    // The label asset is turned back into text and deserialized into a dynamic
                    // object, so its "type" and "ParentAssetStack" entries can be reached by key.
                    dynamic jsonLabel = s.DeserializeInto(null, this.videoAsset.Label.Asset.ToString());

                    if ((jsonLabel != null))
                    {
                        if ((jsonLabel["type"] != null))
                        {
                            AssetTemplateTypes found;
                            // A label whose type does not parse is skipped, leaving the collection
                            // empty.
                            if (Enum.TryParse(jsonLabel["type"].ToString().ToLower(), out found))
                            {
                                // Extends the path of parent assets for the child; with a parent
                                // stack of "page", this gives "page.label." followed by this
                                // asset's Type.
                                jsonLabel["ParentAssetStack"] = this.videoAsset.ParentAssetStack + ".label." + this.videoAsset.Type;

                                dynamic c = AssetVMSelectorFactory.GetAssetVM(found, jsonLabel, this.DataManager, this.NavigationManager);

                                result.Add(c);
                            }
                        }
                    }
                }
            }

            return result;
        }

        public string Duration
        {
            get
            {
                if (this.videoAsset != null && this.videoAsset.MetaData != null)
                {
                    int seconds;
                    int minutes = 0;
                    // Duration is read as a count of seconds, and the loop splits it into minutes;
                    // "125" gives 2 minutes and 5 seconds. Text that does not parse leaves seconds
                    // at 0.
                    if (Int32.TryParse(this.videoAsset.MetaData.Duration, out seconds))
                    {
                        while (seconds >= 60)
                        {
                            seconds -= 60;
                            minutes++;
                        }
                    }

                    if (minutes > 0)
                    {
                        if (seconds != 0)
                        {
                            return minutes + " min " + seconds + " sec";
                        }
                        else
                        {
                            // A whole number of minutes, such as "120", gives "2 min " with a
                            // trailing space.
                            return minutes + " min ";
                        }
                    }
                    else
                    {
                        if (seconds > 0)
                        {
                            return seconds + " sec";
                        }
                    }
                }

                // Reached when the asset or its metadata is null, or when the total is zero,
                // negative or not a number.
                return String.Empty;
            }
        }

        #endregion IAssetViewModel Members
    }
}
