namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    /// <summary>
    /// Lets the user browse for and select a file.
    /// </summary>
    public interface BrowseAndSelectFile
    {
        /// <summary>
        /// startWith defaults to the empty string when no value is given.
        /// </summary>
        string GetUserSelectedFile(string startWith = "");
    }
}
