namespace Intuit.Dalvevik.Quaroria.Service.Forms
{
    /// <summary>
    /// The results an EasyStep view hands back to its host.
    /// </summary>
    public interface IEasyStepResults
    {
    }
}
