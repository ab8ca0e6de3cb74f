/*
 * Bundles a title with an optional icon and an optional MultiPanePage, all settable after
 * construction.
 */
using System.Drawing;

using Kerido.Controls;

namespace Velteto.BodeAnalyzer
{
    internal class SettingsListBoxItem
    {
        public Image Icon { get; set; }
        public string Title { get; set; }
        public MultiPanePage Page { get; set; }

        /// <summary>
        /// Only the title is required, and an omitted icon or page stays null, so users must handle
        /// either being absent.
        /// </summary>
        public SettingsListBoxItem(string title, Image icon = null, MultiPanePage page = null)
        {
            Title = title;
            Icon = icon;
            Page = page;
        }
    }
}
