using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.Wpf
{
    /// <summary>
    /// Interaction logic for ChalkBoardUC.xaml
    /// </summary>
    public partial class ChalkBoardUC : UserControl
    {
        /// <summary>
        /// Returns the data context for the ChalkBoardUC user control
        /// </summary>
        public ChalkBoardViewModel MyDataContext
        {
            // return the typed DataContext
            get { return (ChalkBoardViewModel)this.DataContext; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChalkBoardUC" /> class
        /// </summary>
        public ChalkBoardUC()
        {
            // Log the initialization of the user control
            Logger.Instance().Info("ChalkBoardUC::Initialized ChalkBoard user control");

            // Intialize the User Control components
            InitializeComponent();

            // Initialize the DataContext of the User Control
            this.DataContext = new ChalkBoardViewModel();

            // Check if the DataContext is null, else subscribe to the event of overlay navigation
            if (null != MyDataContext)
            {
                // Each overlay step forces a repaint, because OnRender carves out the hole for the
                // currently visible overlay.
                MyDataContext.NavigateToNextOverlay += NavigateToNextOverlay;
            }
        }

        /// <summary>
        /// Called when the next overlay needs to be rendered
        /// </summary>
        /// <param name="overlay">Name of the overlay that needs to rendered</param>
        private void NavigateToNextOverlay(string overlay)
        {
            Logger.Instance().Info("ChalkBoardUC::NavigateToNextOverlay - Render the user control again");
            this.InvalidateVisual();
        }

        /// <summary>
        /// Called when the User Control is rendered
        /// </summary>
        /// <param name="drawingContext">Context of the UserControl's Drawing Context</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Log the event of recieving the on render
            Logger.Instance().Info("ChalkBoardUC::OnRender - Render the user control");

            // Call the base-class implementation
            base.OnRender(drawingContext);

            // Check if the DataContext is null, if so return
            if (null == MyDataContext) return;

            // Create an empty excluded geometry object
            var excludedGeometry = new RectangleGeometry(new Rect(0, 0, 0, 0));

            // Check if the flags overlay is visible
            if (MyDataContext.IsFlagsOverlayVisible)
            {
                // Create an rect object with the specified dimensions and withdraw the drawing space
                var flagsRect = new Rect { Width = 65, Height = 65, Y = 26, X = ActualWidth - 85 };
                excludedGeometry = new RectangleGeometry(flagsRect);
            }
                // Else if the search overlay is visible
            else if (MyDataContext.IsSearchOverlayVisible)
            {
                // Create an rect object with the specified dimensions and withdraw the drawing space
                var searchRect = new Rect { Width = 327, Height = 26, Y = 97, X = ActualWidth - 345.5 };
                excludedGeometry = new RectangleGeometry(searchRect);
                excludedGeometry.RadiusX = 4.0;
                excludedGeometry.RadiusY = 4.0;
            }
                // Else if the help overlay is visible
            else if (MyDataContext.IsHelpOthersOverlayVisible)
            {
                // Create an rect object with the specified dimensions and withdraw the drawing space
                var helpOthersRect = new Rect { Width = 131, Height = 30, Y = ActualHeight - 30, X = ActualWidth - 238 };
                excludedGeometry = new RectangleGeometry(helpOthersRect);
            }

            // Create a rectangle object to cover the entire area of the user control
            var mainAreaGeometry = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));

            // Set the clip of the drawing context to the limits of the main area and withdraw the excluded area
            drawingContext.PushClip(Geometry.Combine(mainAreaGeometry, excludedGeometry,
                                                                            GeometryCombineMode.Exclude, Transform.Identity));

            // Set the opacity of the drawing context to 0.8
            drawingContext.PushOpacity(0.8);

            // Draw the black rectangle in the drawing context
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromRgb(0, 0, 0)), null,
                                         new Rect(0, 0, ActualWidth, ActualHeight));

            // Pop the opacity
            drawingContext.Pop();

            // Log the end of on render
            Logger.Instance().Info("ChalkBoardUC::OnRender - Render the user control with excluded rectangle");
        }
    }
}
