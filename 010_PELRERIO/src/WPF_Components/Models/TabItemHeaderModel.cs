/*
 * A WPF TabItem that carries a tab's id, board index, module index, brush and label. The first two
 * constructors set the header to a TabItemHeaderView whose DataContext is this object. The last
 * constructor uses the plain label text as the header instead. Values a constructor doesn't take
 * keep their defaults, which are zero indices or a null brush.
 */
using PELRERIO.WPF_Components.Views;
using System.Windows.Controls;
using System.Windows.Media;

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

            TabItemHeaderView tabItemHeaderView = new TabItemHeaderView()
            {
                DataContext = this
            };
            Header = tabItemHeaderView;
        }

        public TabItemHeaderModel(uint id, uint boardIndex, uint moduleIndex, string label)
        {
            ID = id;
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            Label = label;

            TabItemHeaderView tabItemHeaderView = new TabItemHeaderView()
            {
                DataContext = this
            };
            Header = tabItemHeaderView;
        }
        public TabItemHeaderModel(uint id, string label)
        {
            ID = id;
            Label = label;
            // The header is the string itself, so no TabItemHeaderView and no brush are used for
            // this tab.
            Header = Label;
        }
    }
}
