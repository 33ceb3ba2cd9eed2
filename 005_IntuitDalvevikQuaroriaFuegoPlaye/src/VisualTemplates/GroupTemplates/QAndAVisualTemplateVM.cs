/*
 * View model for a question-and-answer group. `GroupVMSelectorFactory` creates it for both `QANDA`
 * and `QUESTIONANSWER`; all state comes from `GroupVM`.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates
{
   public class QAndAVisualTemplateVM : GroupVM, IGroupVisualTemplate
   {
      public QAndAVisualTemplateVM(INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
         : base(groupInfo, navManager, dataManager)
      {
      }

      public GroupTemplateTypes Type
      {
         get
         {
            return GroupTemplateTypes.QuestionAndAnswer;
         }
      }
   }
}
