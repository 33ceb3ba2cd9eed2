/*
 * Declares an empty public class with no fields, properties or methods.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.Forms
{
    public class FormsConst
    {
    }
}
