/*
 * Builds what one toast shows: the name in bold above four price lines, inside a padded
 * right-to-left border. Notifier.Notify uses DisplayPart as its toast window's content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ToastNotifications.Core;

namespace DalleRa
{
    /// <summary>
    /// The toast of a new record: the drug name over its four price lines.
    /// </summary>
    public class CustomNotification : NotificationBase
    {
        public CustomNotification(string name, string azadLine, string taminLine, string khadamatLine, string arteshLine, MessageOptions options)
        {
            // Lines stack top to bottom in argument order, so the name stays above azad, tamin,
            // khadamat and artesh.
            StackPanel lines = new StackPanel();
            lines.Children.Add(new TextBlock { Text = name, FontWeight = FontWeights.Bold });
            lines.Children.Add(new TextBlock { Text = azadLine });
            lines.Children.Add(new TextBlock { Text = taminLine });
            lines.Children.Add(new TextBlock { Text = khadamatLine });
            lines.Children.Add(new TextBlock { Text = arteshLine });
            // Right-to-left flow aligns every line to the border's right edge.
            DisplayPart = new Border
            {
                Child = lines,
                Padding = new Thickness(10),
                Background = Brushes.WhiteSmoke,
                FlowDirection = FlowDirection.RightToLeft
            };
        }
    }
}
