/*
 * Stand-in for the toggle button of the maker's FactoryControl library. The pages use it only as
 * the button that opens the colour picker popup (its IsChecked drives Popup.IsOpen), so it is a
 * plain ToggleButton with the system look.
 */
using System.Windows.Controls.Primitives;

namespace FactoryControl
{
    public class CustomToggleButton : ToggleButton
    {
    }
}
