namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// The kind of customer starting the program
    /// </summary>
    public enum CustomerType
    {
        /// <summary>
        /// Values start at 1, so default(CustomerType) of 0 is not a named member.
        /// </summary>
        NewCustomer = 1,
        ReturningCustomer = 2,
        SkipCustomer = 3
    }
}
