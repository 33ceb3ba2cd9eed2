/*
 * Gives a compact choice asset's view-model a width and a combo-box style, each looked up in
 * layout configuration by the asset's type and parent stack whenever the property is read. The
 * constructor keeps the asset for these lookups and passes it, with the managers and group info,
 * to the base class.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public class CompactChoiceTemplateVM : ChoiceBaseTemplate, IAssetVisualTemplate
    {
        private IChoiceAsset choiceAsset;
        /// <summary>
        /// The asset is also stored here because the width and style lookups read its Columns, Type
        /// and ParentAssetStack.
        /// </summary>
        public CompactChoiceTemplateVM(IChoiceAsset choiceAsset, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupinfo = null)
            : base(choiceAsset, dataManager, navManager, groupinfo)
        {
            this.choiceAsset = choiceAsset;
        }
        private Style myOverrideWidth;
     


        public double CompactChoiceWidth
        {
            get { return GetWidthFromConfig(); }
        }

        /// <summary>
        /// Returns NaN when there is no asset, Columns is zero or less, or the config value is
        /// missing, unparsable or zero; otherwise the value is scaled as a percentage of 670, so a
        /// configured 50 gives 335.
        /// </summary>
        private Double GetWidthFromConfig()
        {
            if (this.choiceAsset == null || (this.choiceAsset != null && this.choiceAsset.Columns <= 0))
            {
                return Double.NaN;
            }
            Double widthFromConfig = 0;
            var obj = LayoutConfigManager.GetRenderingInformation(choiceAsset.Type, choiceAsset.ParentAssetStack, "any", "width", choiceAsset.Columns);
            if (obj != null)
            {
                // TryParse leaves 0 on failure, which the next check turns into NaN.
                Double.TryParse(obj.ToString(), out widthFromConfig);
            }
            if (widthFromConfig == 0)
            {
                return Double.NaN;
            }

            return (widthFromConfig * 670 / 100);
        }
      

        public Style ComboBoxStyle
        {
            get { return GetStyle(); }
        }

        /// <summary>
        /// A missing or empty configured style name falls back to ComboBoxStyle; the result stays
        /// null without an asset, without a running application, or when the resource isn't a
        /// Style, and lookup errors are logged, not thrown.
        /// </summary>
        private Style GetStyle()
        {
            Style style = null;
            if (choiceAsset != null)
            {
                string stylestr = LayoutConfigManager.GetRenderingInformation(choiceAsset.Type, choiceAsset.ParentAssetStack, "any", "style", 0d) as string;
                if (string.IsNullOrEmpty(stylestr))
                {
                    stylestr = "ComboBoxStyle"; //Default Style
                }
                try
                {

                    if (Application.Current != null)
                    {
                        style = Application.Current.Resources[stylestr] as Style;
                    }

                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("TextAssetTEmplateVM:UpdateTextStyles() - Not Able to fine the style", ex);
                }
            }
            return style;
        }


        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.CompactChoiceTemplate;
            }
        }
    }
}
