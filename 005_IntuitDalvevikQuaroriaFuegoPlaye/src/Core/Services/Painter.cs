/*
 * Turns a view definition into a WPF ContentControl that hosts a group view model. Paint maps the
 * definition's group type string to a GroupVMType and asks GroupVMSelectorFactory for the matching
 * view model, handing it the navigation and data managers given at construction. A group template
 * selector set before Paint chooses the control's template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.GroupPainters;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Painter;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services
{
    public class Painter : IPainter
    {
        /// <summary>
        /// Read once per Paint call, so changing it later does not retemplate controls already
        /// returned.
        /// </summary>
        private DataTemplateSelector myGroupTemplateSelector;
        private DataTemplateSelector myFieldTemplateSelector;
        private INavigationManager myNavManager;
        private IDataManager myDataManager;

        public Painter(INavigationManager navManager, IDataManager dataManager)
        {
            myNavManager = navManager;
            myDataManager = dataManager;
        }

        public void SetGroupTemplateSelector(DataTemplateSelector selector)
        {
            myGroupTemplateSelector = selector;
        }

        public void SetFieldTemplateSelector(DataTemplateSelector selector)
        {
            myFieldTemplateSelector = selector;
        }

        public object Paint(IViewDefinition viewDefinition)
        {
            GroupVMType groupType = GroupVMType.NONE;
            
            if (viewDefinition != null &&
                viewDefinition.Data != null &&
                viewDefinition.Data.GroupInfo != null)
            {
                string groupString = viewDefinition.Data.GroupInfo.Type;
                // An ampersand becomes "And" before parsing, so "Q&A" turns into "QAndA" and then
                // "QANDA" after ToUpper.
                if (groupString.Contains("&"))
                {
                    groupString = groupString.Replace("&", "And");
                }
                // If no enum member matches, TryParse leaves groupType at the enum's default
                // value, and the factory is still called with it.
                Enum.TryParse(groupString.ToUpper(), out groupType);
                IGroupVisualTemplate groupView = GroupVMSelectorFactory.GetGroupVM(groupType, viewDefinition.Data.GroupInfo, myNavManager, myDataManager);
                // The wrapper takes no keyboard focus or tab stop of its own.
                ContentControl contentControl = new ContentControl() { Focusable = false, IsTabStop = false, Name = "UXJobGroupViewContainer" };
                contentControl.Content = groupView;
                if (myGroupTemplateSelector != null)
                {
                    contentControl.ContentTemplate = myGroupTemplateSelector.SelectTemplate(groupView, contentControl);
                }
                return contentControl;
            }

            // Reached when the definition, its data or its group info is null.
            return null;
        }        
    }
}
