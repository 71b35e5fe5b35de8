// Replacement for the framework assembly AbGui (WPF), which can't be had here: notification
// balloons, their models and popups.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AbGui.Controls.NotifyIcon;

namespace AbGui.Controls.NotifyIcon
{
    public class BalloonModel : AbSettings.ViewModelBase
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; InvokePropertyChanged("Text"); }
        }

        public string ButtonText { get; set; }
        /// <summary>Names the balloon, e.g. for the settings that let the user ignore it.</summary>
        public string UniqueIgnoreKey { get; set; }
        public bool IsMainButtonVisible { get; set; } = true;
        public bool IsCloseButtonVisible { get; set; } = true;
        public string ImageSourcePath { get; set; }
        public string ButtonToolTipText { get; set; }
        public ICommand ButtonCommand { get; set; }
    }

    public class BugBalloonModel : BalloonModel
    {
        public BugBalloonModel(Exception exception)
        {
            Exception = exception;
            Text = exception.Message;
            ButtonText = AbSettings.G.Language.GetEntry("AbCore.AbGui.CommonWords.Close");
            Report = new AbCommons.BugReports.BugReport(new AbCommons.BugReports.ExceptionInfo(exception), null, new AbCommons.BugReports.AppInfo(), new AbCommons.BugReports.ClientOS());
            ButtonCommand = new Commands.DelegateCommand(param => AbSettings.G.log(Report.ToString()));
        }

        public Exception Exception { get; private set; }
        public bool IsShowExceptionButtonVisible { get; set; } = true;
        public AbCommons.BugReports.BugReport Report { get; set; }
    }

    /// <summary>Shows balloons in a popup at the bottom right of the work area.</summary>
    public class NotificationScheduler : FrameworkElement, IDisposable
    {
        private readonly Queue<Action> _waiting = new Queue<Action>();
        private Popup _popup;
        private DispatcherTimer _timer;
        private bool _pauseNotifications;

        /// <summary>While true, balloons wait and show when it clears.</summary>
        public bool PauseNotifications
        {
            get { return _pauseNotifications; }
            set
            {
                _pauseNotifications = value;
                while (!value && _waiting.Count > 0)
                    _waiting.Dequeue()();
            }
        }

        /// <summary>Shows the element for that long; with waitWhilePaused false it shows even while paused.</summary>
        public void Balloon(UIElement balloon, int milliseconds, PopupAnimation animation, bool waitWhilePaused = true)
        {
            if (PauseNotifications && waitWhilePaused)
            {
                _waiting.Enqueue(() => Balloon(balloon, milliseconds, animation, false));
                return;
            }
            CloseBalloon();
            var area = SystemParameters.WorkArea;
            _popup = new Popup { Child = balloon, PopupAnimation = animation, AllowsTransparency = true, Placement = PlacementMode.AbsolutePoint, StaysOpen = true };
            balloon.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            _popup.HorizontalOffset = area.Right - balloon.DesiredSize.Width;
            _popup.VerticalOffset = area.Bottom - balloon.DesiredSize.Height;
            _popup.IsOpen = true;
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            _timer.Tick += (sender, e) => CloseBalloon();
            _timer.Start();
        }

        public void CloseBalloon()
        {
            if (_timer != null)
                _timer.Stop();
            if (_popup != null)
                _popup.IsOpen = false;
            _popup = null;
        }

        public void Dispose()
        {
            _waiting.Clear();
            CloseBalloon();
        }
    }
}

namespace AbGui.NotifyIcon
{
    /// <summary>A balloon showing its model's image, text and button, and a close button.</summary>
    public class DefaultNotificationPopup : UserControl
    {
        public DefaultNotificationPopup() : this(null)
        {
        }

        protected DefaultNotificationPopup(BalloonModel model)
        {
            Width = 320;
            var image = new Image { Width = 48, Height = 48, Margin = new Thickness(0, 0, 10, 0), VerticalAlignment = VerticalAlignment.Top };
            image.SetBinding(Image.SourceProperty, "ImageSourcePath");
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, "Text");
            var button = new Button { Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Left };
            button.SetBinding(ContentControl.ContentProperty, "ButtonText");
            button.SetBinding(ButtonBase.CommandProperty, "ButtonCommand");
            button.SetBinding(FrameworkElement.ToolTipProperty, "ButtonToolTipText");
            button.SetBinding(VisibilityProperty, new Binding("IsMainButtonVisible") { Converter = new BooleanToVisibilityConverter() });
            var close = new Button { Content = "x", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
            close.SetBinding(VisibilityProperty, new Binding("IsCloseButtonVisible") { Converter = new BooleanToVisibilityConverter() });
            close.Click += (sender, e) => ((NotificationScheduler)Application.Current.FindResource("NotifyIcon")).CloseBalloon();
            var texts = new StackPanel();
            texts.Children.Add(text);
            texts.Children.Add(button);
            var panel = new DockPanel { Margin = new Thickness(10) };
            DockPanel.SetDock(close, Dock.Right);
            panel.Children.Add(close);
            panel.Children.Add(image);
            panel.Children.Add(texts);
            Content = new Border { Child = panel, Background = Brushes.White, BorderBrush = Brushes.SteelBlue, BorderThickness = new Thickness(1) };
            if (model != null)
                DataContext = model;
        }
    }

    public class BugPopup : DefaultNotificationPopup
    {
        public BugPopup(BugBalloonModel model) : base(model)
        {
        }
    }

    public class BugPopup2 : DefaultNotificationPopup
    {
    }

    public class UpdateAvailablePopup : DefaultNotificationPopup
    {
        public UpdateAvailablePopup() : base(new BalloonModel { Text = "An update is available.", IsMainButtonVisible = false })
        {
        }
    }

    public class SocialPopup : DefaultNotificationPopup
    {
        public SocialPopup() : base(new BalloonModel { Text = "Tell your friends about " + AbSettings.G.S.AppName + ".", IsMainButtonVisible = false })
        {
        }
    }

    public class RegistrationSuccessfulPopup : DefaultNotificationPopup
    {
        public RegistrationSuccessfulPopup() : base(new BalloonModel { Text = LanguageStrings.Instance.RegistrationSuccessfulAppFree, IsMainButtonVisible = false })
        {
        }
    }

    public class PromotionNotificationPopup : DefaultNotificationPopup
    {
        public PromotionNotificationPopup() : base(new BalloonModel { Text = "Get the full version of " + AbSettings.G.S.AppName + ".", IsMainButtonVisible = false })
        {
        }
    }

    public class NetworkIssuePopup : DefaultNotificationPopup
    {
        public NetworkIssuePopup() : this(new BalloonModel { Text = LanguageStrings.Instance.NetworkIssueText, IsMainButtonVisible = false })
        {
        }

        public NetworkIssuePopup(BalloonModel model) : base(model)
        {
        }
    }
}
