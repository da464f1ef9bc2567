/*
 * Gives each board module a display brush by folding its board index and module index into one
 * slot of a fixed palette. The slot is boardIndex × 16 + moduleIndex, taken modulo the 96 palette
 * entries. The first six boards of 16 modules therefore get distinct entries, and board 6 starts
 * reusing board 0's colours. The Module overload reads only the module's two indices and forwards
 * them.
 */
using System.Windows.Media;

using PELRERIO.Cards.Modules;

namespace PELRERIO.WPF_Components.Constants
{
    public static class ViewColors
    {
        /// <summary>
        /// Slots reserved for each board in the index formula. A moduleIndex of 16 or more spills
        /// into the next board's slots: board 0 with module 16 gives the same slot as board 1 with
        /// module 0.
        /// </summary>
        public const int MAX_MODULES_ON_BOARD = 16;

        /// <summary>
        /// 96 predefined WPF brushes, ordered roughly by hue. The length is the modulus, so adding
        /// or removing an entry shifts the colour of every module whose slot lies past the change.
        /// Modules that map to the same slot share the same brush object.
        /// </summary>
        public static SolidColorBrush[] MODULE_BRUSHES =
            {
                Brushes.Pink,
                Brushes.Crimson,
                Brushes.PaleVioletRed,
                Brushes.HotPink,
                Brushes.DeepPink,
                Brushes.MediumVioletRed,
                Brushes.Orchid,
                Brushes.Thistle,
                Brushes.Plum,
                Brushes.Violet,
                Brushes.Magenta,
                Brushes.Fuchsia,
                Brushes.DarkMagenta,
                Brushes.Purple,
                Brushes.MediumOrchid,
                Brushes.DarkViolet,
                Brushes.DarkOrchid,
                Brushes.Indigo,
                Brushes.BlueViolet,
                Brushes.MediumPurple,
                Brushes.MediumSlateBlue,
                Brushes.SlateBlue,
                Brushes.DarkSlateBlue,
                Brushes.Blue,
                Brushes.MediumBlue,
                Brushes.MidnightBlue,
                Brushes.DarkBlue,
                Brushes.Navy,
                Brushes.RoyalBlue,
                Brushes.CornflowerBlue,
                Brushes.LightSteelBlue,
                Brushes.LightSlateGray,
                Brushes.SlateGray,
                Brushes.DodgerBlue,
                Brushes.SteelBlue,
                Brushes.LightSkyBlue,
                Brushes.SkyBlue,
                Brushes.DeepSkyBlue,
                Brushes.LightBlue,
                Brushes.PowderBlue,
                Brushes.CadetBlue,
                Brushes.LightCyan,
                Brushes.PaleTurquoise,
                Brushes.Cyan,
                Brushes.Aqua,
                Brushes.DarkTurquoise,
                Brushes.DarkSlateGray,
                Brushes.DarkCyan,
                Brushes.Teal,
                Brushes.MediumTurquoise,
                Brushes.LightSeaGreen,
                Brushes.Turquoise,
                Brushes.Aquamarine,
                Brushes.MediumAquamarine,
                Brushes.MediumSpringGreen,
                Brushes.SpringGreen,
                Brushes.SeaGreen,
                Brushes.LightGreen,
                Brushes.PaleGreen,
                Brushes.DarkSeaGreen,
                Brushes.LimeGreen,
                Brushes.Lime,
                Brushes.ForestGreen,
                Brushes.Green,
                Brushes.DarkGreen,
                Brushes.Chartreuse,
                Brushes.LawnGreen,
                Brushes.GreenYellow,
                Brushes.OliveDrab,
                Brushes.Yellow,
                Brushes.Olive,
                Brushes.DarkKhaki,
                Brushes.Khaki,
                Brushes.Gold,
                Brushes.Goldenrod,
                Brushes.Orange,
                Brushes.Tan,
                Brushes.DarkOrange,
                Brushes.Peru,
                Brushes.SandyBrown,
                Brushes.Chocolate,
                Brushes.SaddleBrown,
                Brushes.Sienna,
                Brushes.LightSalmon,
                Brushes.Coral,
                Brushes.OrangeRed,
                Brushes.DarkSalmon,
                Brushes.Tomato,
                Brushes.Salmon,
                Brushes.LightCoral,
                Brushes.RosyBrown,
                Brushes.IndianRed,
                Brushes.Red,
                Brushes.Brown,
                Brushes.Firebrick,
                Brushes.DarkRed
            };

        /// <summary>
        /// A null module throws NullReferenceException when its indices are read.
        /// </summary>
        public static SolidColorBrush GetColorWithModule(Module module) => GetColorWithModule(module.BoardIndex, module.ModuleIndex);
        /// <summary>
        /// Example: board 2 with module 3 gives 2 × 16 + 3 = 35, and 35 % 96 = 35; board 7 with
        /// module 1 gives 113 % 96 = 17. The arithmetic is unsigned and the modulo keeps the result
        /// between 0 and 95, so the array index is always in range.
        /// </summary>
        public static SolidColorBrush GetColorWithModule(uint boardIndex, uint moduleIndex) => MODULE_BRUSHES[((boardIndex * MAX_MODULES_ON_BOARD) + moduleIndex) % MODULE_BRUSHES.Length];
    }
}
