namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    /// <summary>
    /// The kinds of personal returns
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// Shares its name with the SmallBiz ReturnType; the namespace decides which one is meant.
        /// </summary>
        US1040PER = 0,
        W21099 = 1
    }
}
