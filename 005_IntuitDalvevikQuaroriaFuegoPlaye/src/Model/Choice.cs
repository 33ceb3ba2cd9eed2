/*
 * Choice model with an id, label, value, extra info, and string applicability and binding
 * expressions. ChoiceDetail is an untyped slot that callers cast back to whatever they stored.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.EventArguments;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class Choice : IChoice
    {
        public string ID { get; set; }
        public ILabel Label { get; set; }
        public string Value { get; set; }

        public System.Collections.Generic.List<IAdditionalInfo> AdditionalInfo
        {
            get; set;
        }

        public string Applicability { get; set; }
        public string ActionBinding { get; set; }
        public string Binding { get; set; }

        public object ChoiceDetail { get; set; }
    }
}
