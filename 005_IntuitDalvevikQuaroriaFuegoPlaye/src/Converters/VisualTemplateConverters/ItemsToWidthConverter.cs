/*
 * Computes the width left for the inputs of a composite element. It takes an available width and
 * subtracts one and a half times the width of each image template in the bound collection. Images
 * are measured through the shell's image loader when one is set, and otherwise loaded from the
 * player's embedded image resources. Errors while measuring an image are logged, and that image is
 * skipped.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using VisualTemplate = Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    /// <summary>
    /// Calculate the width for multiple inputs
    /// </summary>
    public class ItemsToWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return 680;
            }

            // values[0] is expected to hold the templates and values[1] the available width; any
            // other collection type skips the image loop.
            var templateElements = values[0] as ObservableCollection<IAssetVisualTemplate>;
            var width = 0.0;
            if (values.Length > 1 && values[1] != null)
            {
                double.TryParse(values[1].ToString(), out width);
            }

            // A missing, unparsable or zero width falls back to 680. For example, 680 with two
            // images 40 wide gives 680 - 60 - 60 = 560; nothing clamps the result, so enough wide
            // images can take it below zero.
            if (width == 0)
            {
                width = 680.0;
            }

            if (templateElements != null)
            {
                foreach (var template in templateElements)
                {
                    var imageTemplate = template as VisualTemplate.ImageAssetTemplateVM;
                    // Only image templates reduce the width; other templates are ignored.
                    if (imageTemplate != null)
                    {
                        // When a loader exists, every path through this block ends in continue, so
                        // the resource fallback below is used only when no loader is set, even if
                        // FindImage returns null.
                        var loader = FuegoPlayerShell.ImageLoader;
                        if (loader != null)
                        {
                            try
                            {
                                // Templates without a reference are skipped without changing the
                                // width.
                                if (imageTemplate.MetaData != null && !string.IsNullOrEmpty(imageTemplate.MetaData.Ref))
                                {
                                    var image = loader.FindImage(imageTemplate.MetaData.Ref);

                                    if (image != null)
                                    {
                                        width = width - (1.5 * image.Width);
                                    }
                                }

                                continue;
                            }
                            catch (Exception e)
                            {
                                Logger.Instance().Error("Can't able to get image inside compositeElement. \n" + e);
                                continue;
                            }
                        }

                        try
                        {
                            // Resolves the reference against the Resources/Images folder of the
                            // player assembly; a null MetaData or an image that cannot load
                            // throws, and the catch logs it and leaves width unchanged.
                            var image = new BitmapImage(new Uri("pack://application:,,,/Intuit.Dalvevik.Quaroria.Fuego.Player;Component/Resources/Images/" + imageTemplate.MetaData.Ref, UriKind.Absolute));

                            width = width - (1.5 * image.Width);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance().Error("ImageFieldTemaplteVM->ImageSource --- Failed to find/load local image", ex);
                        }
                    }
                }
            }

            return width;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
