/*
 * Test form that hosts a chart and two scales, rendering both after designer setup.
 */
using System.Windows.Forms;

namespace Palm_Graph
{
    public partial class TestViewPort : Form
    {
        public TestViewPort()
        {
            InitializeComponent();
            graphScaleVertical.UpdateScale();
            graphScaleHorizontal.UpdateScale();
        }
    }
}
