using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Painter
{
    /// <summary>
    /// This class presents a Utility Method to Resolve a Group VM Selector
    /// </summary>
    public class GroupVMSelectorFactory
    {
        /// <summary>
        /// This is a Static Method to Return a GroupVM based on Group VM Type.
        /// </summary>
        /// <param name="templateType"></param>
        /// <param name="groupInfo"></param>
        /// <param name="navManager"></param>
        /// <param name="dataManager"></param>
        /// <returns></returns>
        public static IGroupVisualTemplate GetGroupVM(GroupPainters.GroupVMType templateType, IGroupInfo groupInfo, INavigationManager navManager, IDataManager dataManager)
        {
            // QANDA and QUESTIONANSWER are two names for the same model type.
            switch (templateType)
            {
                case GroupPainters.GroupVMType.QANDA:
                case GroupPainters.GroupVMType.QUESTIONANSWER:
                    {
                        return new QAndAVisualTemplateVM(navManager, dataManager, groupInfo);
                    }
                case GroupPainters.GroupVMType.SUMMARY:
                    {
                        return new SummaryVisualTemplateVM(navManager, dataManager, groupInfo);
                    }
                case GroupPainters.GroupVMType.GATEWAY:
                    {
                        return new GatewayTemplateVM(navManager, dataManager, groupInfo);                        
                    }
                case GroupPainters.GroupVMType.INFO:
                    {
                        return new InfoTemplateVM(navManager, dataManager, groupInfo);                        
                    }
                // NONE and any unlisted value give null, so callers must check the result before
                // using it.
                default: return null;
            }
        }
    }
}

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.GroupPainters
{
    /// <summary>
    /// This enum holds the possible Group VM Types
    /// </summary>
    public enum GroupVMType
    {            
        /// <summary>
        /// Spelled out in two ways; the factory treats both the same.
        /// </summary>
        QANDA,
        QUESTIONANSWER,
        SUMMARY,
        INFO,
        GATEWAY,
        /// <summary>
        /// Has no model; the factory returns null for it.
        /// </summary>
        NONE
    }
}
