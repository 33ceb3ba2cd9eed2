/*
 * View model for an info group. `GroupVMSelectorFactory` creates it for `GroupVMType.INFO`, and it
 * reports `GroupTemplateTypes.Info`.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates
{
   public class InfoTemplateVM : GroupVM, IGroupVisualTemplate
   {
      public InfoTemplateVM(INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
         : base(groupInfo, navManager, dataManager)
      {
         // Assigns `groupInfo` to `GroupInfo` again after the base constructor has received it.
         GroupInfo = groupInfo;
      }

      public GroupTemplateTypes Type
      {
         get
         {
            return GroupTemplateTypes.Info;
         }
      }
   }
}
