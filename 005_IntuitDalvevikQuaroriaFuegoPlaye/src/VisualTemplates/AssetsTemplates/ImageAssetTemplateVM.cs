/*
 * Presents an image asset to a view. ImageSource loads the bitmap by the asset's Ref, through the
 * shell's image loader when one exists, or otherwise from the player assembly's Resources/Images
 * folder. ImageWidth and ImageHeight prefer metadata dimensions over the bitmap's pixel size. The
 * size getters record whether metadata supplied a value, and ImageSource reads those flags, so
 * what it copies depends on whether the size getters ran first. Type picks an ordered-list,
 * unordered-list or plain image template, and ActionCommand shows details of a link modifier in a
 * message box.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class ImageAssetTemplateVM : ViewModelBase, IAssetVisualTemplate
    {
        #region Private fields
        private IImageAsset imageAsset;
        /// <summary>
        /// These flags are true only when the last read of the matching size getter found a
        /// metadata value. They start false.
        /// </summary>
        private bool imageWidthSet = false;
        private bool imageHeightSet = false;
        /// <summary>
        /// The fallback size of 60 by 60 applies until metadata or a loaded bitmap supplies one.
        /// </summary>
        private double myImageWidth = 60;
        private double myImageHeight = 60;
        IListAsset listAsset;
        /// <summary>
        /// The item's position in a list; it stays 0 unless the constructor gets a nonzero number.
        /// </summary>
        int myItemNumber = 0;
        RelayCommand<object> myActionCommand;
        #endregion
        #region constructor

        public IImageMetadata MetaData
         {
             get
             {
                 if (imageAsset != null)
                 {
                     return imageAsset.MetaData;
                 }
                 return null;
             }
         }

        public ImageAssetTemplateVM(IImageAsset imageAsset, IDataManager dataManager, IListAsset listAsset = null, int itemNumber = 0)
            : base(dataManager)
        {
            this.imageAsset = imageAsset;
            this.listAsset = listAsset;
            // An itemNumber of 0 skips the setter, so no change notification is raised.
            if (itemNumber != 0)
            {
                ItemNumber = itemNumber;
            }
        }

        #endregion
        #region Property

        public int ItemNumber
        {
            get
            {
                return myItemNumber;
            }
            set
            {
                myItemNumber = value;


                OnPropertyChanged("ItemNumber");
            }
        }

        public BitmapImage ImageSource
        {
            get
            {
                // The loader is fetched from the shell on every read, and the bitmap is looked up
                // again on each read of ImageSource.
                IImageLoader imageLoader = FuegoPlayerShell.ImageLoader;

                BitmapImage imageSource = null;
                if (imageLoader != null)
                {
                    try
                    {
                        if (imageAsset != null && imageAsset.MetaData != null)
                        {
                            // Any exception from the loader is logged and leaves imageSource null,
                            // so the binding gets null rather than an exception.
                            imageSource = imageLoader.FindImage(imageAsset.MetaData.Ref);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Instance().Error("ImageFieldTemaplteVM->ImageSource --- Failed to find/load image", ex);
                    }

                }
                else
                {
                    try
                    {
                        if (imageAsset != null && imageAsset.MetaData != null)
                        {
                            // Ref is appended to a pack URI into the player assembly; for example,
                            // Ref "logo.png" ends the URI with "Resources/Images/logo.png".
                            imageSource = new BitmapImage(new Uri(@"pack://application:,,,/Intuit.Dalvevik.Quaroria.Fuego.Player;Component/Resources/Images/" + imageAsset.MetaData.Ref, UriKind.Absolute));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Instance().Error("ImageFieldTemaplteVM->ImageSource --- Failed to find/load local image", ex);
                    }
                }
              
                // The pixel size is copied into the backing fields only when no metadata size was
                // seen. The setters raise change notifications, so bound views read the size
                // again. Even if this copy runs, the getters still return the metadata value
                // whenever one exists.
                if (imageSource != null && !imageHeightSet)
                {
                    ImageHeight = imageSource.PixelHeight;
                }

                if (imageSource != null && !imageWidthSet)
                {
                    ImageWidth = imageSource.PixelWidth;
                }

                return imageSource;

            }
        }

        public double ImageWidth
        {
            get
            {
                // The metadata width wins whenever it is present. The flag is updated on every
                // read, so ImageSource knows whether to copy the pixel width.
                if ((imageAsset != null) && (imageAsset.MetaData != null) && imageAsset.MetaData.Width != null)
                {
                    imageWidthSet = true;
                    return (double)imageAsset.MetaData.Width;
                }
                imageWidthSet = false;
                // This returns either the default 60 or a pixel width copied in by ImageSource.
                return myImageWidth;
            }
            set
            {
                myImageWidth = value;
                OnPropertyChanged("ImageWidth");
            }
        }

        public double ImageHeight
        {
            get
            {
                if ((imageAsset != null) && (imageAsset.MetaData != null) && imageAsset.MetaData.Height != null)
                {
                    imageHeightSet = true;
                    return (double)imageAsset.MetaData.Height;
                }
                imageHeightSet = false;
                return myImageHeight;
            }
            set
            {
                myImageHeight = value;
                OnPropertyChanged("ImageHeight");
            }
        }

        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    // The command is created once and then reused, and its parameter is ignored.
                    myActionCommand = new RelayCommand<object>(o => this.ExecuteAction());
                }
                return myActionCommand;
            }
        }

        void ExecuteAction()
        {
            // Only the first modifier is checked. It must have Type exactly "link", matched
            // case-sensitively, and non-null metadata; otherwise the command does nothing.
            if (imageAsset != null && imageAsset.Modifiers != null && imageAsset.Modifiers.Count > 0 && imageAsset.Modifiers[0].Type == "link" && imageAsset.Modifiers[0].MetaData != null)
            {
                MessageBox.Show("mimeTyep : " + imageAsset.Modifiers[0].MetaData.MimeType
                    + "  ref : " + imageAsset.Modifiers[0].MetaData.Ref
                    + "  Source : " + imageAsset.Modifiers[0].MetaData.Source);
            }
        }


        public AssetTemplateTypes Type
        {
            get
            {
                if (listAsset != null)
                {
                    // The list type is compared without regard to case. Any value other than
                    // "ordered", or missing list metadata, falls back to the unordered template. A
                    // null ListType also falls back to the unordered template.
                    if (listAsset.MetaData != null && listAsset.MetaData.ListType != null && listAsset.MetaData.ListType.ToLower() == "ordered")
                    {
                        return AssetTemplateTypes.OrderedListItemImageTemplate;
                    }
                    return AssetTemplateTypes.UnOrderedListItemImageTemplate;
                }

                // With no list asset, the plain image template is used.
                return AssetTemplateTypes.ImageTemplate;

            }
        }
        #endregion




    }
}
