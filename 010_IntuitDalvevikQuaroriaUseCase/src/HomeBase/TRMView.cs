/*
 * Lists the views the home base can move between. Normal is zero, each later member counts up by
 * one, and only PopToPreviousView is negative.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase
{
    public enum TRMView
    {
        PopToPreviousView = -1,
        Normal = 0,
        Amend,
        Extend,
        GroupSelect,
        ScheduleC,
        GuideMe,
        BizWelcome,
        PrepareW21099,
        ConfirmNewUser,
        TransferNoPYFileFound,
        TransferOnePYFileFound,
        TransferManyPYFilesFound,
        StartLeadByQB,
        ImportBizInfo,
        NoQBFileFound,
        OneQBFileFound,
        ManyQBFilesFound,
        ConfirmEntityType,
        Registration
    }
}
