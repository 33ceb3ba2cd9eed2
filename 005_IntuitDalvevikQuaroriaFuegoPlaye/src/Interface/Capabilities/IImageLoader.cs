/*
 * Declares a lookup that turns an image name into a WPF `BitmapImage`.
 */
using System.Windows.Media.Imaging;
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities
{
   
    public interface IImageLoader
    {
        BitmapImage FindImage(string imageName);
    }
}
