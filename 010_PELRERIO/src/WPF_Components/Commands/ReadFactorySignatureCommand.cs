/*
 * Abstract base for commands that read a card's factory signature and copy it into a
 * FactorySignatureModel. Subclasses implement CanExecute and Execute and call one of the
 * SetFactorySignature overloads with what they read. Both overloads fill the same four fields:
 * product name, major revision, minor revision and serial number.
 */
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class ReadFactorySignatureCommand : Command
    {
        /// <summary>
        /// Set once in the constructor and written by both overloads.
        /// </summary>
        FactorySignatureModel factorySignatureModel;

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public ReadFactorySignatureCommand(FactorySignatureModel factorySignatureModel)
        {
            this.factorySignatureModel = factorySignatureModel;
        }

        /// <summary>
        /// Overload for the wrapper type; it reads the values from its Signature structure.
        /// </summary>
        protected void SetFactorySignature(FactorySignature factorySignature)
        {
            factorySignatureModel.ProductName = string.Join("", factorySignature.Signature.StringProductFamily);
            factorySignatureModel.MinorRevisionNumber = factorySignature.Signature.minorRevisionNumber;
            factorySignatureModel.MajorRevisionNumber = factorySignature.Signature.majorRevisionNumber;
            factorySignatureModel.SerialNumber = factorySignature.Signature.StringSerialNumber;
        }

        /// <summary>
        /// Overload for the raw structure; the fields are copied directly, with the same mapping as
        /// the other overload.
        /// </summary>
        protected void SetFactorySignature(FactorySignature.StructFactorySignature factorySignature)
        {
            factorySignatureModel.ProductName = factorySignature.StringProductFamily;
            factorySignatureModel.MajorRevisionNumber = factorySignature.majorRevisionNumber;
            factorySignatureModel.MinorRevisionNumber = factorySignature.minorRevisionNumber;
            factorySignatureModel.SerialNumber = factorySignature.StringSerialNumber;
        }
    }
}
