// Stand-in for the Hardcodet.NotifyIcon.Wpf package, which the registry here does not serve.
// Only the members that main.xaml and DalleRa.cs use; the tray icon itself is a
// System.Windows.Forms.NotifyIcon.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// Shows the tray icon while Visibility is Visible. A double-click raises TrayMouseDoubleClick
    /// and a right-click opens ContextMenu at the mouse.
    /// </summary>
    public class TaskbarIcon : FrameworkElement
    {
        private readonly System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

        public event RoutedEventHandler TrayMouseDoubleClick;

        public TaskbarIcon()
        {
            notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            notifyIcon.MouseDoubleClick += (s, e) => TrayMouseDoubleClick?.Invoke(this, new RoutedEventArgs());
            notifyIcon.MouseUp += (s, e) =>
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.Placement = PlacementMode.MousePoint;
                    ContextMenu.IsOpen = true;
                }
            };
        }

        public string ToolTipText
        {
            get { return notifyIcon.Text; }
            set { notifyIcon.Text = value; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                notifyIcon.Visible = Visibility == Visibility.Visible;
            }
        }
    }
}
