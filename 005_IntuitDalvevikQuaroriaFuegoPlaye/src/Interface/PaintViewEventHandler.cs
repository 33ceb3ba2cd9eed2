namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// Handles the request to paint a view.
    /// </summary>
    public delegate void PaintViewEventHandler(object sender, PaintViewEventArgs e);
}
