using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Commands.AdqOpenExCommands;
using PELRERIO.WPF_Components.Commands.INA;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using Xunit;

namespace PELRERIO.Tests
{
    // The plain-C# paths of PELRERIO's WPF components. Mono has no PresentationFramework, so no
    // view, Window or MainModel is touched, nor any class holding a MainModel field (the ADQ-63/153,
    // ID counter, reset and main-window commands): those are checked through the code only.
    public class WpfComponentsTests
    {
        static WpfComponentsTests()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "pelrerio-tests.state"));
        }

        [Fact]
        public void Remote_open_lists_each_host_once_however_often_it_runs()
        {
            var hosts = new ConfigRemoteModel();
            hosts.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue("localhost"));
            var opened = new AutoResetEvent(false);
            var command = new Application_AdqOpenExCommand(hosts, () => opened.Set());

            command.Execute(null);
            Assert.True(opened.WaitOne(30000));
            command.Execute(null);
            Assert.True(opened.WaitOne(30000));

            var values = hosts.HostNameOrIPAddress.Select(v => v.Value).ToList();
            Assert.Equal(values.Distinct().Count(), values.Count);
            Assert.Contains("localhost", values);
            // the network board of the simulated population is served only to a remote open
            Assert.Contains(ADQ_Factory.Factory.Modules, m => m.ADQBoard.SerialNumber == 1003);
        }

        private class Ina226Read : INA226GetConfigurationCommand
        {
            public Ina226Read(INA226ConfigurationModel model) : base(model) { }
            public override bool CanExecute(object parameter) => true;
            public override void Execute(object parameter) =>
                SetView(INA226.AveragingMode.A64, INA226.ConversionTime.CT332MicroSec, INA226.ConversionTime.CT4Dot156MilliSec, INA226.AlertFunction.SUL, 1.5);
        }

        private class Ina226Write : INA226SetConfigurationCommand
        {
            public Ina226Write(INA226ConfigurationModel model) : base(model) { }
            public override bool CanExecute(object parameter) => true;
            public override void Execute(object parameter) { }
        }

        [Fact]
        public void INA226_configuration_read_at_start_shows_in_selections_and_enum_values()
        {
            var model = new INA226ConfigurationModel();
            new INA226ConfigurationViewModel(model, new Ina226Write(model), new Ina226Read(model));

            Assert.Equal(INA226.AveragingMode.A64, model.AveragingMode);
            Assert.Equal(INA226.ConversionTime.CT332MicroSec, model.ShuntConversionTime);
            Assert.Equal(INA226.ConversionTime.CT4Dot156MilliSec, model.BusConversionTime);
            Assert.Same(model.AlertFunctions[2], model.SelectedAlertFunction);
            Assert.Equal(1.5, double.Parse(model.AlertLimit));

            // an enum value selects the element of its own list only
            model.ShuntConversionTime = INA226.ConversionTime.CT140MicroSec;
            Assert.Same(model.ShuntConversionTimes[0], model.SelectedShuntConversionTime);
            Assert.Equal(INA226.ConversionTime.CT4Dot156MilliSec, model.BusConversionTime);
        }

        private class Ina228Read : INA228GetConfigurationCommand
        {
            public Ina228Read(INA228ConfigurationModel model) : base(model) { }
            public override bool CanExecute(object parameter) => true;
            public override void Execute(object parameter) =>
                SetView(INA228.AveragingMode.A128, INA228.ConversionTime.CT540MicroSec, INA228.ConversionTime.CT2074MicroSec);
        }

        private class Ina228Write : INA228SetConfigurationCommand
        {
            public Ina228Write(INA228ConfigurationModel model) : base(model) { }
            public override bool CanExecute(object parameter) => true;
            public override void Execute(object parameter) { }
        }

        [Fact]
        public void INA228_configuration_read_at_start_shows_in_selections()
        {
            var model = new INA228ConfigurationModel();
            new INA228ConfigurationViewModel(model, new Ina228Write(model), new Ina228Read(model));

            Assert.Equal(INA228.AveragingMode.A128, model.SelectedAveragingMode.EnumValue);
            Assert.Equal(INA228.ConversionTime.CT540MicroSec, model.SelectedShuntConversionTime.EnumValue);
            Assert.Equal(INA228.ConversionTime.CT2074MicroSec, model.SelectedBusConversionTime.EnumValue);
        }

        [Fact]
        public void Factory_signature_model_shows_signature_EC_level_and_ID_counters()
        {
            var signature = new FactorySignature();
            "ADQ-63".ToCharArray().CopyTo(signature.Signature.ProductFamily, 0);
            "AD630001".ToCharArray().CopyTo(signature.Signature.SerialNumber, 0);
            signature.Signature.majorRevisionNumber = 2;
            var ecLevel = new ECLevel();
            ecLevel.Data.ecLevel = 4;
            var first = new IDCounter();
            first.Counter.id = 7;
            var second = new IDCounter();
            second.Counter.id = 9;

            var model = new FactorySignatureModel(new List<ItemHeader> { signature, ecLevel, first, second });

            Assert.Equal("ADQ-63", model.ProductName);
            Assert.Equal("AD630001", model.SerialNumber);
            Assert.Equal(2, model.MajorRevisionNumber);
            Assert.Equal(4u, model.ECLevel);
            Assert.NotNull(model.IsECLevelValid);
            Assert.Null(model.IsADQCalibrationValid);
            Assert.Equal("ID: 7 + 32 counter" + Environment.NewLine + "ID: 9 + 32 counter", model.IDCounter);
        }
    }
}
