/*
 * Chooses the XAML DataTemplate for an asset view model. It maps the model's
 * IAssetVisualTemplate.Type to a fixed resource key and looks that key up in the application-wide
 * resource dictionary. WPF calls SelectTemplate for each item it renders with this selector, and a
 * null result means this selector supplies no template for that item.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Utility.VisualTemplateUtility
{
    public class FuegoPlayerAssetTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Returns null when there is no running Application, when the item is null, or when the
        /// item does not implement IAssetVisualTemplate. Lookups go only to
        /// Application.Current.Resources, so resources defined on the container or its ancestors
        /// are not consulted.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (Application.Current == null || item == null)
            { return null; }
            var assetToRender = item as IAssetVisualTemplate;
            if (assetToRender != null)
            {
                // Each case maps to one fixed string key. The as cast yields null when the
                // resource is missing or is not a DataTemplate, so a mistyped key shows up as an
                // item with no template rather than as an exception.
                switch (assetToRender.Type)
                {
                    case AssetTemplateTypes.Text:
                        return Application.Current.Resources["TextAssetTemplate"] as DataTemplate;
                    // BulletedText shares its template with RoundedBullet below.
                    case AssetTemplateTypes.BulletedText:
                        return Application.Current.Resources["RoundedBulletTextPartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Composite:
                        return Application.Current.Resources["CompositeTemplate"] as DataTemplate;
                    case AssetTemplateTypes.BulletedCompositeText:
                        return Application.Current.Resources["BulletedCompositeTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Collection:
                        return Application.Current.Resources["CollectionTemplate"] as DataTemplate;
                    // Bullets and BulletedCollection render with the same template.
                    case AssetTemplateTypes.Bullets:
                    case AssetTemplateTypes.BulletedCollection:
                        return Application.Current.Resources["BulletedCollectionTemplate"] as DataTemplate;
                    case AssetTemplateTypes.SplashCollection:
                        return Application.Current.Resources["SplashCollectionTemplate"] as DataTemplate;
                    case AssetTemplateTypes.RelationalCollection:
                        return Application.Current.Resources["RelationalCollectionTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Distinction:
                        return Application.Current.Resources["DistinctionTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Image:
                        return Application.Current.Resources["ImagePartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.LineBullet:
                        return Application.Current.Resources["LineBulletTextPartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.RoundedBullet:
                        return Application.Current.Resources["RoundedBulletTextPartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.List:
                        return Application.Current.Resources["ListTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Seperator:
                        return Application.Current.Resources["SeperatorTemplate"] as DataTemplate;
                    case AssetTemplateTypes.ResultText:
                        return Application.Current.Resources["ResultTextAssetTemplate"] as DataTemplate;
                    // Single-select and multi-select fields share one choice template, so the
                    // template key does not tell the two apart.
                    case AssetTemplateTypes.SingleSelectField:
                    case AssetTemplateTypes.MultiSelectField:
                        return Application.Current.Resources["ChoiceFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.CompactChoiceField:
                        return Application.Current.Resources["CompactChoiceFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.MultiInput:
                        return Application.Current.Resources["MultiInputTemplate"] as DataTemplate;
                    case AssetTemplateTypes.MultiInputCardLayout:
                        return Application.Current.Resources["MultiInputTemplateCardLayout"] as DataTemplate;
                    case AssetTemplateTypes.BulletedImage:
                        return Application.Current.Resources["BulletedImagePartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.OrderedImage:
                        return Application.Current.Resources["OrderedImagePartTemplate"] as DataTemplate;
                    // SinglePageMultiChoiceField maps to MultiSelectFieldTemplate, not to the
                    // ChoiceFieldTemplate used for MultiSelectField.
                    case AssetTemplateTypes.SinglePageMultiChoiceField:
                        return Application.Current.Resources["MultiSelectFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.NavigationChoiceField:
                        return Application.Current.Resources["NavigationChoiceFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.SecretField:
                        return Application.Current.Resources["SecretFieldTemplate"] as DataTemplate;
                    // InputFieldTemplateVM reports SecretField or MultiLineInputField instead of
                    // InputField when its modifiers ask for them, so those cases are reached
                    // through their own keys.
                    case AssetTemplateTypes.InputField:
                        return Application.Current.Resources["VerticalInputFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.MultiLineInputField:
                        return Application.Current.Resources["MultiLineInputFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Field:
                        return Application.Current.Resources["FieldCollectionTemplate"] as DataTemplate;
                    // This key is VideoAsset, without the Template suffix the other keys carry.
                    case AssetTemplateTypes.Video:
                        return Application.Current.Resources["VideoAsset"] as DataTemplate;
                    case AssetTemplateTypes.CalenderSelect:
                        return Application.Current.Resources["MultiSelectCalenderFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.TabularData:
                        return Application.Current.Resources["TabularDataTemplate"] as DataTemplate;
                    case AssetTemplateTypes.SummaryGridTabularData:
                        return Application.Current.Resources["SummaryGridTabularDataTemplate"] as DataTemplate;
                    // The key is spelled with a lowercase t in ShowtheMath, and string resource
                    // keys must match exactly.
                    case AssetTemplateTypes.ShowTheMathTabularData:
                        return Application.Current.Resources["ShowtheMathTabularDataTemplate"] as DataTemplate;
                    case AssetTemplateTypes.FancyText:
                        return Application.Current.Resources["FancyTextAssetTemplate"] as DataTemplate;
                    case AssetTemplateTypes.SummaryField:
                        return Application.Current.Resources["SummaryFieldTemplate"] as DataTemplate;
                    case AssetTemplateTypes.NumberedList:
                        return Application.Current.Resources["NumberedTextPartTemplate"] as DataTemplate;
                    case AssetTemplateTypes.Action:
                        return Application.Current.Resources["ActionFieldTemplate"] as DataTemplate;
                    // Any type without a case here yields no template.
                    default:
                        return null;
                }

            }
            // Reached when the item is not an IAssetVisualTemplate.
            return null;

        }
    }
}
