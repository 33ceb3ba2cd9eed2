// Stands in for the refund bonus partner service: registered when the product offers the bonus;
// nothing of it is called yet.
namespace Intuit.Dalvevik.Quaroria.Service.Filing
{
    ///<summary>
    /// The refund bonus service.
    ///</summary>
    public class AmazonRefundBonusService : IAmazonRefundBonusService
    {
    }
}
