/*
 * A tab item that also carries its own header data: ID, board and module indices, brush and label.
 * The first two constructors show, as the header, a TabItemHeaderView bound to the item itself,
 * and the third shows the plain Label text. Values that a constructor does not take stay 0 or
 * null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using PELRERIO.WPF_Components.Views;

namespace PELRERIO.WPF_Components.Models
{
   public class TabItemHeaderModel : TabItem
   {
      public uint ID { get; }
      public uint BoardIndex { get; }
      public uint ModuleIndex { get; }
      public SolidColorBrush Brushes { get; }
      public string Label { get; }

      public TabItemHeaderModel(uint id, SolidColorBrush brushes, string label)
      {
         ID = id;
         Brushes = brushes;
         Label = label;

         Header = new TabItemHeaderView { DataContext = this };
      }

      public TabItemHeaderModel(uint id, uint boardIndex, uint moduleIndex, string label)
      {
         ID = id;
         BoardIndex = boardIndex;
         ModuleIndex = moduleIndex;
         Label = label;

         Header = new TabItemHeaderView { DataContext = this };
      }

      public TabItemHeaderModel(uint id, string label)
      {
         ID = id;
         Label = label;

         Header = Label;
      }
   }
}
