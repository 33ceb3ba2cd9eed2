/*
 * One-way converter that keeps only the back and forward actions of a list and renames them for a
 * summary detail view. "prev" becomes CancelFromSummaryDetail with the label Cancel, and "next"
 * becomes SaveFromSummaryDetail with the label Save. Every other action is dropped, and the order
 * of the list is kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    public class SummaryActionsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var actionList = value as List<IAction>;
            var newActionsList = new List<IAction>();
            if (actionList != null)
            {
                foreach (var action in actionList)
                {
                    // newAction is the same object as action, so the source actions are changed in
                    // place. Converting the same list again matches the renamed values as well, so
                    // the same actions are kept.
                    var newAction = action;
                    // Matching ignores case and also accepts the already renamed values. For
                    // example, [Prev, Help, Next] gives two actions with the values
                    // CancelFromSummaryDetail and SaveFromSummaryDetail, in that order, and Help
                    // is left out.
                    if (action.Value.ToLower() == "prev" || action.Value.ToLower() == "cancelfromsummarydetail")
                    {
                        newAction.Value = "CancelFromSummaryDetail";
                        // The label text is rewritten only when both the label and its asset
                        // exist. Otherwise the action keeps its old label but still gets the new
                        // value.
                        if (newAction.Label != null && newAction.Label.Asset != null)
                        {
                            newAction.Label.Asset.Value = "Cancel";
                            
                        }
                        newActionsList.Add(newAction);
                    } 
                    else if (action.Value.ToLower() == "next" || action.Value.ToLower() == "savefromsummarydetail")
                    {
                        newAction.Value = "SaveFromSummaryDetail";
                        if (newAction.Label != null && newAction.Label.Asset != null)
                        {
                            newAction.Label.Asset.Value = "Save";
                         
                        }
                        newActionsList.Add(newAction);
                    }
                }
            }
            return newActionsList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
       
    }
}
