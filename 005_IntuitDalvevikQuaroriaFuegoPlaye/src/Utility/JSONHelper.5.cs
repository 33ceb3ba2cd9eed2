using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.Deployment;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Operations;
using Intuit.Dalvevik.Quaroria.Service.Fuego.DocDataService.POCO;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.ViewModels.Distribution.Asset.ImageShapes;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.ViewModels.Distribution;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.ViewModels.Distribution.Asset;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.ViewModels.Distribution.Group;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Utility.Interface;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
    }
}
