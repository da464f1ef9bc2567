/*
 * Empty base class for the relay channel view models.
 */
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_ChannelViewModel
    {

    }
}
