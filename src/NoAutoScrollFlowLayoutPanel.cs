/*
 * Keeps the scroll position unchanged when a child control gains focus by returning the current
 * position.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Sony.Vegas.Slideshow
{
    class NoAutoScrollFlowLayoutPanel : FlowLayoutPanel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return this.AutoScrollPosition;
        }

    }
}
