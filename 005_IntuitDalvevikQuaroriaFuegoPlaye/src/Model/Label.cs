/*
 * Label that holds one asset of any type, which readers cast to what they expect.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class Label : ILabel
    {
        #region Implementation of ILabel

        public object Asset { get; set; }

        #endregion
    }
}
