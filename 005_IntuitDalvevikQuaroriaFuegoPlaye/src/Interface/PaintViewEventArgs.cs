namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    using System;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

    /// <summary>
    /// Provides event data for painting a view
    /// </summary>
    public class PaintViewEventArgs : EventArgs
    {

        /// <summary>
        /// Gets/Sets view to be loaded
        /// </summary>
        public IViewDefinition ViewDefinition { get; set; }
    }
}
