namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    /// <summary>
    /// The kinds of business returns
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// Zero means nothing is chosen, so a default value reads as no selection.
        /// </summary>
        NO_SELECTION = 0,
        FORM_1065LLC = 1,
        FORM_1065PT = 2,
        FORM_1120S = 3,
        FORM_1120 = 4,
        FORM_1041 = 5,
        FORM_SCHEDULE_C = 6
    }
}
