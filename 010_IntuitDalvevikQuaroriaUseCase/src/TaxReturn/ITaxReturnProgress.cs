/*
 * Declares an internal contract with one readable and writable PDFTransfer flag.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn
{
    internal interface ITaxReturnProgress 
    {
        bool PDFTransfer { get; set; }

    }
}
