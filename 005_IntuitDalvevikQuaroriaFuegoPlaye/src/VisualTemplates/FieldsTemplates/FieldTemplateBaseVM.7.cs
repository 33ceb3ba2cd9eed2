using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;


using FModel = Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using FTemplates = Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
    }
}
