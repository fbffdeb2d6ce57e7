// Stand-in for the MaterialDesignThemes package, which the registry here does not serve.
// Only the two controls that DalleRa uses, written from its calls.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// A chip of detiaildialog: Button's own template draws its Background, BorderThickness and
    /// Content.
    /// </summary>
    public class Chip : Button
    {
    }

    /// <summary>
    /// MainWindow declares one; nothing calls it.
    /// </summary>
    public class Snackbar : ContentControl
    {
    }
}
