/*
 * View model for a text asset, which may also be a list item. The constructor stores the text
 * asset and the optional list asset, sets ItemNumber for list items, and fills the inherited
 * Inlines. TextStyle reads a style resource key from LayoutConfigManager on every access, using
 * the lowercased type and the parent stack, then resolves it from the application resources. Type
 * chooses, in priority order, an ordered or unordered list item, a bulleted text, an emphasized
 * text, or the plain text template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class TextAssetTemplateVM : TextAssetBaseVM,IAssetVisualTemplate
    {
        #region Private fields
        IListAsset listAsset;
        ITextAsset textAsset;
        int myItemNumber = 0;
        #endregion
        #region constructor
        /// <summary>
        /// Constructor for Text Template. As there are many other temaplte derived from Text Temaplte, put all possible values in Constructor
        /// </summary>
        public TextAssetTemplateVM(ITextAsset textAsset, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo, IListAsset listAsset = null, int listItemNumber = 0)
            : base(dataManager, navManager, null)
        {
            this.listAsset = listAsset;
            this.textAsset = textAsset;
            // ItemNumber is set only for list items whose list has non-null Values and a nonzero
            // number; otherwise it stays 0 and no notification is raised.
            if (listAsset != null && listAsset.Values  != null && listItemNumber != 0)
            {
                ItemNumber = listItemNumber;
            }
            if (textAsset != null)
            {
                FillInlines(textAsset, groupInfo);
            }

        }
        #endregion
        #region Property


        public Style TextStyle
        {
            get
            {
                return UpdateTextStyles();
            }
           
        }



        private Style UpdateTextStyles()
        {
            Style textStyle = null;
            if (textAsset != null)
            {
                // textAsset.Type must be non-null because of ToLower. A missing or non-string
                // result gives a null key, and then no style.
                var styleResourceKey = LayoutConfigManager.GetRenderingInformation(textAsset.Type.ToLower(), textAsset.ParentAssetStack, "any", "style", 0d) as String;
                if (styleResourceKey != null)
                {
                    try
                    {
                        if (Application.Current != null)
                        {
                            // A key not found in the resources gives null, and a non-Style
                            // resource also gives null through the as cast.
                            textStyle = Application.Current.Resources[styleResourceKey] as Style;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Core.Logger.Instance().Error("TextAssetTEmplateVM:UpdateTextStyles() - Not Able to fine the style", ex);
                    }

                }
            }

            // A null result leaves the view's default style in effect.
            return textStyle;
        }

        public int ItemNumber
        {
            get
            {
                return myItemNumber;
            }
            set
            {
                myItemNumber = value;
                OnPropertyChanged("ItemNumber");
            }
        }

        public AssetTemplateTypes Type
        {
            get
            {
                if (textAsset != null)
                {
                    // A list asset takes precedence over both the Bulleted flag and the modifiers.
                    if (listAsset != null)
                    {
                        // Any other list type, a null one, or missing list metadata counts as
                        // unordered.
                        if (listAsset.MetaData != null && listAsset.MetaData.ListType != null && listAsset.MetaData.ListType.ToLower() == "ordered")
                        {
                            return AssetTemplateTypes.OrderedListItemTextTemplate;
                        }

                        return AssetTemplateTypes.UnOrderedListItemTextTemplate;
                    }
                    else if (textAsset != null && textAsset.Bulleted == true)
                    {
                        return AssetTemplateTypes.ListTextTemplate;
                    }
                    else if (textAsset != null && textAsset.Modifiers != null && textAsset.Modifiers.Count > 0
                       && textAsset.Modifiers[0].Value != null && textAsset.Modifiers[0].Value.ToLower() == "fancy")
                    {
                        return AssetTemplateTypes.withTextEmphasisTemplate;
                    }
                }

                // This is reached for a null textAsset, or when no rule above matched.
                return AssetTemplateTypes.TextTemplate;
            }
        }
        #endregion

    }
}
