using System.Windows.Controls;

namespace I2CBoardApplication.Views.ADQ_CDI_TCU_Views.TCU1_3.EXT
{
    public partial class ADQ_CDI_TCU_1_3_EXT_View : UserControl
    {
        public ADQ_CDI_TCU_1_3_EXT_View()
        {
            InitializeComponent();
        }
    }
}
