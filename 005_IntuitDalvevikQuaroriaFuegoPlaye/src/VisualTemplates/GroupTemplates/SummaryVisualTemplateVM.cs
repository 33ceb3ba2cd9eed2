/*
 * View model for a summary group. `GroupVMSelectorFactory` creates it for `GroupVMType.SUMMARY`,
 * and it reports `GroupTemplateTypes.Summary`, with state held by `GroupVM`.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates
{
   public class SummaryVisualTemplateVM : GroupVM, IGroupVisualTemplate
   {
      public SummaryVisualTemplateVM(INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
         : base(groupInfo, navManager, dataManager)
      {
      }

      public GroupTemplateTypes Type
      {
         get
         {
            return GroupTemplateTypes.Summary;
         }
      }
   }
}
