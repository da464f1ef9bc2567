/*
 * Empty base type shared by the load relay and reference relay channel view models.
 */
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_ChannelViewModel
    {
        public ADQ_LB_ChannelViewModel() { }
    }
}
