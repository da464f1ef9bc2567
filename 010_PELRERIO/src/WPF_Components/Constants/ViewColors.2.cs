/*
 * Maps a module to a display brush from a fixed palette, so the same board and module indices
 * always give the same brush. The slot number is the module's position counted across boards, with
 * each board taking a block of MAX_MODULES_ON_BOARD slots. The slot then wraps by the palette
 * length.
 */
using PELRERIO.Cards.Modules;
using System.Windows.Media;

namespace PELRERIO.WPF_Components.Constants
{
    public static class ViewColors
    {
        public const int MAX_MODULES_ON_BOARD = 16;

        /// <summary>
        /// Order matters: a slot number picks the brush at that position, and with the 95 listed
        /// brushes, slot 95 wraps back to Pink.
        /// </summary>
        public static SolidColorBrush[] MODULE_BRUSHES = { Brushes.Pink, Brushes.Crimson, Brushes.PaleVioletRed, Brushes.HotPink, Brushes.DeepPink, Brushes.MediumVioletRed, Brushes.Orchid, Brushes.Thistle, Brushes.Plum, Brushes.Violet, Brushes.Magenta, Brushes.Fuchsia, Brushes.DarkMagenta, Brushes.Purple, Brushes.MediumOrchid, Brushes.DarkViolet, Brushes.DarkOrchid, Brushes.Indigo, Brushes.BlueViolet, Brushes.MediumPurple, Brushes.MediumSlateBlue, Brushes.SlateBlue, Brushes.DarkSlateBlue, Brushes.Blue, Brushes.MediumBlue, Brushes.MidnightBlue, Brushes.DarkBlue, Brushes.Navy, Brushes.RoyalBlue, Brushes.CornflowerBlue, Brushes.LightSteelBlue, Brushes.LightSlateGray, Brushes.SlateGray, Brushes.DodgerBlue, Brushes.SteelBlue, Brushes.LightSkyBlue, Brushes.SkyBlue, Brushes.DeepSkyBlue, Brushes.LightBlue, Brushes.PowderBlue, Brushes.CadetBlue, Brushes.LightCyan, Brushes.PaleTurquoise, Brushes.Cyan, Brushes.Aqua, Brushes.DarkTurquoise, Brushes.DarkSlateGray, Brushes.DarkCyan, Brushes.Teal, Brushes.MediumTurquoise, Brushes.LightSeaGreen, Brushes.Turquoise, Brushes.Aquamarine, Brushes.MediumAquamarine, Brushes.MediumSpringGreen, Brushes.SpringGreen, Brushes.SeaGreen, Brushes.LightGreen, Brushes.PaleGreen, Brushes.DarkSeaGreen, Brushes.LimeGreen, Brushes.Lime, Brushes.ForestGreen, Brushes.Green, Brushes.DarkGreen, Brushes.Chartreuse, Brushes.LawnGreen, Brushes.GreenYellow, Brushes.OliveDrab, Brushes.Yellow, Brushes.Olive, Brushes.DarkKhaki, Brushes.Khaki, Brushes.Gold, Brushes.Goldenrod, Brushes.Orange, Brushes.Tan, Brushes.DarkOrange, Brushes.Peru, Brushes.SandyBrown, Brushes.Chocolate, Brushes.SaddleBrown, Brushes.Sienna, Brushes.LightSalmon, Brushes.Coral, Brushes.OrangeRed, Brushes.DarkSalmon, Brushes.Tomato, Brushes.Salmon, Brushes.LightCoral, Brushes.RosyBrown, Brushes.IndianRed, Brushes.Red, Brushes.Brown, Brushes.Firebrick };

        static public SolidColorBrush GetColorWithModule(Module module)
        {
            // Reads BoardIndex and ModuleIndex from the module; a null module throws.
            return GetColorWithModule(module.BoardIndex, module.ModuleIndex);
        }

        static public SolidColorBrush GetColorWithModule(uint boardIndex, uint moduleIndex)
        {
            // Example: board 1, module 2 gives 1*16+2 = 18, which is BlueViolet. Board 6, module 0
            // gives 96 % 95 = 1, which is Crimson, the same brush as board 0, module 1.
            return MODULE_BRUSHES[((boardIndex * MAX_MODULES_ON_BOARD) + moduleIndex) % MODULE_BRUSHES.Length];
        }    
    }
}
