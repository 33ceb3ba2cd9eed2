namespace Intuit.Dalvevik.Quaroria.Service.Forms
{
    /// <summary>
    /// Describes a field on a form; a new one describes no field.
    /// </summary>
    public class FieldDescriptor
    {
    }
}
