/*
 * Base for commands that show a factory signature. Both SetFactorySignature overloads copy the
 * product name, major and minor revision, and serial number into the signature model. One overload
 * takes the wrapping FactorySignature and the other takes its inner StructFactorySignature.
 */
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.WPF_Components.Models;
using System;
using System.Linq;
using System.Windows;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class ReadFactorySignatureCommand : Command
    {
        private FactorySignatureModel factorySignatureModel;

        public ReadFactorySignatureCommand(FactorySignatureModel factorySignatureModel)
        {
            this.factorySignatureModel = factorySignatureModel;
        }

        public override abstract bool CanExecute(object parameter);

        public override abstract void Execute(object parameter);

        protected void SetFactorySignature(FactorySignature factorySignature)
        {
            // The product name goes through String.Join with an empty separator, while the struct
            // overload assigns StringProductFamily directly.
            factorySignatureModel.ProductName = String.Join(String.Empty, factorySignature.Signature.StringProductFamily);
            factorySignatureModel.MinorRevisionNumber = factorySignature.Signature.minorRevisionNumber;
            factorySignatureModel.MajorRevisionNumber = factorySignature.Signature.majorRevisionNumber;
            factorySignatureModel.SerialNumber = factorySignature.Signature.StringSerialNumber;
        }

        protected void SetFactorySignature(FactorySignature.StructFactorySignature factorySignature)
        {
            factorySignatureModel.ProductName = factorySignature.StringProductFamily;
            factorySignatureModel.MajorRevisionNumber = factorySignature.majorRevisionNumber;
            factorySignatureModel.MinorRevisionNumber = factorySignature.minorRevisionNumber;
            factorySignatureModel.SerialNumber = factorySignature.StringSerialNumber;
        }
    }
}
