namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// Constant values for persistent store keys.
    /// </summary>
    public class PersistentStoreKeyConst
    {
    }
}
