/*
 * Wraps one ADQ_SCU_LC_BB_TA board object and builds one view model for each analog output channel
 * and for each analog input entry. Each view model receives the main model and this model, so it
 * can reach back to the board through the public field. SyncAI and SyncAO walk those view models
 * in a fixed order and call Sync on each one. The relay and bus settings are values held in
 * memory, and their setters raise a change notification so that bound controls update. No code
 * here writes those settings to the board. All view models are created only in the constructor, so
 * both sync methods depend on the constructor having finished.
 */
using PELRERIO.Cards.Constants;
using I2CBoardApplication.ViewModels.ADQ_SCU_LC_BB_TA_ViewModels;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using RelayValue = PELRERIO.Cards.Constants.GlobalEnums.RelayValue;
using AIChannel = PELRERIO.Cards.ADQ_SCU_BB.AIChannel;
using AOChannel = PELRERIO.Cards.ADQ_SCU_BB.AOChannel;

namespace I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models
{
	/// <summary>
	/// Inherits OnPropertyChanged from NotifyPropertyChanged, and every notifying setter below
	/// calls it with its own property name as a string literal. Renaming a property without
	/// changing that literal makes the notification name a property that does not exist.
	/// </summary>
	public class ADQ_SCU_LC_BB_TA_Model : NotifyPropertyChanged
	{
		/// <summary>
		/// Kept only to pass on: the constructor hands this same reference to every channel view
		/// model, and no other member of this class reads it.
		/// </summary>
		readonly MainModel mainModel;
		/// <summary>
		/// Assigned once in the constructor and readonly afterwards. It is public, so the view
		/// models, which receive this model, and any other holder can read the board object through
		/// it.
		/// </summary>
		public readonly ADQ_SCU_LC_BB_TA aDQ_SCU_LC_BB_TA;

		/// <summary>
		/// The eight output view models are created in the constructor. Their setters are private,
		/// so a caller can't replace them. Suffixes C0 to C7 match AOChannel.C0 to AOChannel.C7 one
		/// to one.
		/// </summary>
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC0 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC1 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC2 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC3 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC4 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC5 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC6 { private set; get; } 
		public ADQ_SCU_LC_BB_TA_AOChannelViewModel ADQ_SCU_LC_BB_TA_AOChannelViewModelC7 { private set; get; } 

		/// <summary>
		/// Two-digit suffixes map to single-number enum members, for example C08 to AIChannel.C8
		/// and C31 to AIChannel.C31. The declaration order here differs from the creation and sync
		/// order, which is set by the constructor and SyncAI.
		/// </summary>
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC00 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC01 { private set; get;} 
		/// <summary>
		/// All and Zero are declared between C01 and C02 but are created first in the constructor.
		/// Each property is bound to its enum value only at creation, not by its position here.
		/// </summary>
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelAll { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelZero { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC02 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC03 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC04 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC05 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC06 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC07 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelOne { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC08 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC09 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC10 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC11 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC12 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC13 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC14 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC15 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelTwo { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC16 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC17 { private set; get;}
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC18 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC19 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC20 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC21 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC22 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC23 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelThree { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC24 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC25 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC26 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC27 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC28 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC29 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC30 { private set; get;} 
		public ADQ_SCU_LC_BB_TA_AIChannelViewModel ADQ_SCU_LC_BB_TA_AIChannelViewModelC31 { private set; get;} 

		/// <summary>
		/// Both references are stored before any view model is built. A view model that reads them
		/// through the passed model during its own construction therefore finds them set. Passing
		/// this while the constructor is still running means the relay and bus fields still hold
		/// their enum defaults at that time.
		/// </summary>
		public ADQ_SCU_LC_BB_TA_Model(MainModel mainModel, ADQ_SCU_LC_BB_TA aDQ_SCU_LC_BB_TA)
		{
			this.mainModel = mainModel;
			this.aDQ_SCU_LC_BB_TA = aDQ_SCU_LC_BB_TA;

			// Each output view model is created with its own AOChannel value, so eight distinct
			// instances exist after construction.
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC0 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch00);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC1 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch01);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC2 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch02);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC3 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch03);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC4 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch04);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC5 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch05);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC6 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch06);
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC7 = new ADQ_SCU_LC_BB_TA_AOChannelViewModel(mainModel, this, AOChannel.Ch07);

			// Creation order is All, then Zero, then C0 to C7, One, C8 to C15, Two, C16 to C23,
			// Three and C24 to C31. Each of Zero, One, Two and Three comes just before a block of
			// eight numbered channels, which gives 37 input view models in all.
			ADQ_SCU_LC_BB_TA_AIChannelViewModelAll    = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.All);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelZero   = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.ModuleZero);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC00  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch00);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC01  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch01);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC02  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch02);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC03  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch03);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC04  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch04);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC05  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch05);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC06  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch06);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC07  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch07);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelOne    = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.ModuleOne);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC08  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch08);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC09  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch09);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC10 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch10);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC11 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch11);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC12 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch12);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC13 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch13);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC14 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch14);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC15 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch15);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelTwo    = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.ModuleTwo);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC16 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch16);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC17 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch17);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC18 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch18);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC19 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch19);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC20 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch20);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC21 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch21);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC22 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch22);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC23 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch23);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelThree  = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.ModuleThree);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC24 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch24);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC25 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch25);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC26 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch26);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC27 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch27);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC28 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch28);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC29 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch29);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC30 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch30);
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC31 = new ADQ_SCU_LC_BB_TA_AIChannelViewModel(mainModel, this, AIChannel.Ch31);
		}
		//-------Sync all channels-------
		public void SyncAI()
		{
			ADQ_SCU_LC_BB_TA_AIChannelViewModelAll.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelZero.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC00.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC01.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC02.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC03.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC04.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC05.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC06.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC07.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelOne.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC08.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC09.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC10.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC11.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC12.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC13.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC14.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC15.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelTwo.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC16.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC17.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC18.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC19.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC20.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC21.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC22.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC23.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelThree.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC24.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC25.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC26.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC27.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC28.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC29.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC30.Sync();
			ADQ_SCU_LC_BB_TA_AIChannelViewModelC31.Sync();
		}
		/// <summary>
		/// Refreshes the eight output view models from C0 to C7. It is separate from SyncAI, so a
		/// caller that wants both inputs and outputs current must call both methods.
		/// </summary>
		public void SyncAO()
		{
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC0.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC1.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC2.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC3.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC4.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC5.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC6.Sync();
			ADQ_SCU_LC_BB_TA_AOChannelViewModelC7.Sync();
		}

		/// <summary>
		/// The setter stores the value and always raises the notification, even when the new value
		/// equals the old one, because there is no equality check. Only this model's field changes,
		/// and nothing is sent to the board from here.
		/// </summary>
		public RelayValue BNCToADJ
		{
			set
			{
				bncToADJ = value;
				OnPropertyChanged("BNCToADJ");
			}
			get
			{
				return bncToADJ;
			}
		}
		/// <summary>
		/// Same pattern as BNCToADJ: it stores the value and always notifies under the name
		/// BNCToEXT.
		/// </summary>
		public RelayValue BNCToEXT
		{
			set
			{
				bncToEXT = value;
				OnPropertyChanged("BNCToEXT");
			}
			get
			{
				return bncToEXT;
			}
		}
		/// <summary>
		/// Same pattern: it stores the value and always notifies under the name TempToBNC.
		/// </summary>
		public RelayValue TempToBNC
		{
			set
			{
				tempToBNC = value;
				OnPropertyChanged("TempToBNC");
			}
			get
			{
				return tempToBNC;
			}
		}
		/// <summary>
		/// Same pattern: it stores the value and always notifies under the name PWMCNTRToFIN, which
		/// must match the property name letter for letter.
		/// </summary>
		public RelayValue PWMCNTRToFIN
		{
			set
			{
				pWMCNTRToFIN = value;
				OnPropertyChanged("PWMCNTRToFIN");
			}
			get
			{
				return pWMCNTRToFIN;
			}
		}
		/// <summary>
		/// Its type is nested in the board class ADQ_SCU_LC_BB_TA rather than taken from the global
		/// enums used by the relay properties.
		/// </summary>
		public ADQ_SCU_LC_BB_TA.BusTestVoltage BusTestVoltage
		{
			set
			{
				busTestVoltage = value;
				OnPropertyChanged("BusTestVoltage");
			}
			get
			{
				return busTestVoltage;
			}
		}
		/// <summary>
		/// Shares the BusSelect type with BusSelectForBusTest but has its own backing field, so
		/// setting one leaves the other unchanged.
		/// </summary>
		public ADQ_SCU_LC_BB_TA.BusSelect BusSelectForVoltage
		{
			set
			{
				busSelectForVoltage = value;
				OnPropertyChanged("BusSelectForVoltage");
			}
			get
			{
				return busSelectForVoltage;
			}
		}
		/// <summary>
		/// Stores the value and always notifies under the name BusTest. The nested type BusTest and
		/// this property share a name, and the declaration qualifies the type through
		/// ADQ_SCU_LC_BB_TA to keep them apart.
		/// </summary>
		public ADQ_SCU_LC_BB_TA.BusTest BusTest
		{
			set
			{
				busTest = value;
				OnPropertyChanged("BusTest");
			}
			get
			{
				return busTest;
			}
		}
		/// <summary>
		/// The second bus selection, kept apart from BusSelectForVoltage in the field
		/// busSelectForBusTest.
		/// </summary>
		public ADQ_SCU_LC_BB_TA.BusSelect BusSelectForBusTest
		{
			set
			{
				busSelectForBusTest = value;
				OnPropertyChanged("BusSelectForBusTest");
			}
			get
			{
				return busSelectForBusTest;
			}
		}
		/// <summary>
		/// These backing fields are never set in the constructor, so each one starts at its enum's
		/// default value until its setter runs once.
		/// </summary>
		RelayValue bncToADJ;
		RelayValue bncToEXT;
		RelayValue tempToBNC;
		RelayValue pWMCNTRToFIN;
		ADQ_SCU_LC_BB_TA.BusTestVoltage busTestVoltage;
		ADQ_SCU_LC_BB_TA.BusSelect busSelectForVoltage;
		ADQ_SCU_LC_BB_TA.BusTest busTest;
		ADQ_SCU_LC_BB_TA.BusSelect busSelectForBusTest;
		/// <summary>
		/// Plain auto-properties with no change notification, unlike the settings above, so bound
		/// controls don't update when these are set. Each property has the same name as its type.
		/// C# still resolves uses such as AIChannel.C0 in the constructor to the member of the
		/// aliased type.
		/// </summary>
		public AIChannel AIChannel { get; set; }
		public AOChannel AOChannel { get; set; }
	}
}
