using System.Windows.Forms;
using Intuit.Dalvevik.Quaroria.Service.Forms;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   /// <summary>
   /// Base for interview step views; the view that hosts it sets EasyStepResults, which starts
   /// null.
   /// </summary>
   public class EasyStepUserControl : UserControl
   {
      /// <summary>
      /// Gets or sets the easy step results.
      /// </summary>
      /// <value>The easy step results.</value>
      public IEasyStepResults EasyStepResults { get; set; }
   }
}
