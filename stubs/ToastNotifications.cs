// Stand-in for the ToastNotifications and ToastNotifications.Messages packages, which the
// registry here does not serve. Only what DalleRa.cs and CustomNotification use, written from
// their calls: each toast is a small borderless topmost window.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class NotifierConfiguration
    {
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }
        public PrimaryScreenPositionProvider PositionProvider { get; set; }
    }

    /// <summary>
    /// Toasts stack upward from the bottom-right corner of the primary screen's work area, the
    /// oldest lowest. Each closes after the supervisor's lifetime, and the oldest closes first
    /// when one more would pass the supervisor's count.
    /// </summary>
    public class Notifier
    {
        private readonly NotifierConfiguration configuration = new NotifierConfiguration();
        private readonly List<Window> toasts = new List<Window>();

        public Notifier(Action<NotifierConfiguration> configure)
        {
            configure(configuration);
        }

        public void Notify<T>(Func<T> createNotification) where T : NotificationBase
        {
            if (toasts.Count >= configuration.LifetimeSupervisor.MaximumCount)
            {
                Close(toasts[0]);
            }
            Window toast = new Window
            {
                Content = createNotification().DisplayPart,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false
            };
            DispatcherTimer lifetime = new DispatcherTimer { Interval = configuration.LifetimeSupervisor.Lifetime };
            lifetime.Tick += (s, e) => Close(toast);
            toast.Closed += (s, e) => lifetime.Stop();
            toasts.Add(toast);
            toast.Show();
            lifetime.Start();
            Arrange();
        }

        private void Close(Window toast)
        {
            toasts.Remove(toast);
            toast.Close();
            Arrange();
        }

        private void Arrange()
        {
            Rect area = SystemParameters.WorkArea;
            double bottom = area.Bottom - configuration.PositionProvider.OffsetY;
            foreach (Window toast in toasts)
            {
                bottom -= toast.ActualHeight;
                toast.Left = area.Right - configuration.PositionProvider.OffsetX - toast.ActualWidth;
                toast.Top = bottom;
            }
        }
    }
}

namespace ToastNotifications.Core
{
    public class MessageOptions
    {
    }

    /// <summary>
    /// A notification whose DisplayPart is the content of its toast window.
    /// </summary>
    public abstract class NotificationBase
    {
        public FrameworkElement DisplayPart { get; protected set; }
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        internal int Count;

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount { Count = count };
        }
    }

    public class TimeAndCountBasedLifetimeSupervisor
    {
        internal readonly TimeSpan Lifetime;
        internal readonly int MaximumCount;

        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            Lifetime = notificationLifetime;
            MaximumCount = maximumNotificationCount.Count;
        }
    }
}

namespace ToastNotifications.Position
{
    public enum Corner
    {
        BottomRight
    }

    public class PrimaryScreenPositionProvider
    {
        internal readonly double OffsetX;
        internal readonly double OffsetY;

        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
        }
    }
}
