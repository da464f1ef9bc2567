/*
 * A ByteModel for one PCA9698 port, labelled with the port's enum description and remembering
 * which port it stands for.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_UCM_X_ByteModel : ByteModel
    {
        public ADQ_UCM_X_ByteModel(PCA9698.Port port) : base(EnumDescription.GetDescription(port)) => Port = port;

        public PCA9698.Port Port { get; private set; }
    }
}
