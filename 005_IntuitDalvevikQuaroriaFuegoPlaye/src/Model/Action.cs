/*
 * Action model with a value, a label, metadata and row details.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class Action : IAction
    {
        public string Value { get; set; }

        public ISimpleLabel Label { get; set; }

        public IAcitonMetaData MetaData { get; set; }

        public int RowNumber { get; set; }
        public Dictionary<string, string> RowNumActionList { get; set; }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. The clone shares Label, MetaData and
            // RowNumActionList with the original, so editing a label's asset changes both.
            return this.MemberwiseClone();
        }
    }
}
