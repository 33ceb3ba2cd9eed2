/*
 * Holds fifteen settable images for an interview view: backgrounds for the main, sub and
 * bottom-panel areas, plus off and on images in plain, hover and clicked forms for the main and
 * sub sets.
 */
using System.Drawing;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    public class InterviewAssets
    {
        /// <summary>
        /// Every image stays null until a caller assigns it, and this class never loads or disposes
        /// them.
        /// </summary>
        public InterviewAssets()
        {
        }
        public Image MainBackground { get; set; }
        public Image MainOffClicked { get; set; }
        public Image MainOffHover { get; set; }
        public Image MainOff { get; set; }
        public Image MainOnClicked { get; set; }
        public Image MainOnHover { get; set; }
        public Image MainOn { get; set; }
        public Image SubBackground { get; set; }
        public Image SubOffClicked { get; set; }
        public Image SubOffHover { get; set; }
        public Image SubOff { get; set; }
        public Image SubOnClicked { get; set; }
        public Image SubOnHover { get; set; }
        public Image SubOn { get; set; }
        public Image BottomPanelBackground { get; set; }
    }
}
