using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel
{
    /// <summary>
    /// The possible search states a customer can be in
    /// </summary>
    public enum SearchOperationState
    {
        /// <summary>
        /// Searching customer state
        /// </summary>
        Searching,

        /// <summary>
        /// End of search state
        /// </summary>
        Ended
    };

    /// <summary>
    /// Enumeration to represent possible interactions for the TaxReturnSelectFileView at this time
    /// using data binding.
    /// </summary>
    public enum TaxFileSearchResults
    {
        /// <summary>
        /// Shown onscreen while searching among files
        /// </summary>
        SearchingNoFilesFound,

        /// <summary>
        /// Shown onscreen after the search has terminated & one or more file candidates were found
        /// </summary>
        FilesFound,

        /// <summary>
        /// Shown onscreen after the search has terminated & no file candidates were found
        /// </summary>
        SearchEndedNoFilesFound,
    }
}
