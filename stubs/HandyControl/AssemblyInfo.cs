/*
 * Stand-in for the HandyControl library: maps its XAML namespace to the controls stood in here.
 */
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
