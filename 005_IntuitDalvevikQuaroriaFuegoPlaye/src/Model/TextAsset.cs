/*
 * Text asset model with the text, a bullet flag, modifiers, applicability and identity fields.
 * Modifiers is a List<IModifier>, the type PenaltyToBooleanConverter accepts as its second bound
 * value.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class TextAsset : ITextAsset
    {
        #region Implementation of ITextAsset

        public string Value { get; set; }

        public bool Bulleted { get; set; }

        #endregion

        #region Implementation of IModifiers

        public List<IModifier> Modifiers { get; set; }

        public string Applicability { get; set; }

        #endregion

        public string Id { get; set; }
        public string Type { get; set; }
        public string Accessibility { get; set; }
        public string ParentAssetStack { get; set; }
    }
}
