namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Config
{
    using System.Collections.Generic;

    /// <summary>
    /// The control style sheet: per control type, id and parent asset, a value per screen size.
    /// </summary>
    public interface IGenericLayoutConfig
    {
        List<IControlLayout> Controls { get; set; }
    }

    public interface IControlLayout
    {
        string Type { get; set; }

        string Id { get; set; }

        string Parentasset { get; set; }

        List<IScreenSizeValue> ScreenSize { get; set; }
    }

    public interface IScreenSizeValue
    {
        string Type { get; set; }

        string Value { get; set; }
    }
}
