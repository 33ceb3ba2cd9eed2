using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
    }
}
