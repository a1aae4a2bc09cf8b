// Stands in for DevExpress.XtraEditors.XtraScrollableControl: a plain scrolling container.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
        }
    }
}
