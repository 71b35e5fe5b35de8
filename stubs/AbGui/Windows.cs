// Replacement for the framework assembly AbGui (WPF), which can't be had here: its windows,
// controls, message box and commands, in their plainest working form.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace AbGui
{
    /// <summary>A window without the system frame whose move element drags it.</summary>
    public class ShadowedWindow : Window
    {
        private UIElement _windowMoveElement;

        public void InitiResizer()
        {
            ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        public UIElement WindowMoveElement
        {
            get { return _windowMoveElement; }
            set
            {
                _windowMoveElement = value;
                value.MouseLeftButtonDown += (sender, e) => DragMove();
            }
        }
    }

    /// <summary>A text button.</summary>
    public class Link : Button
    {
        public Link()
        {
            Cursor = Cursors.Hand;
            Background = Brushes.Transparent;
            BorderThickness = new Thickness(0);
            Foreground = Brushes.SteelBlue;
            HorizontalAlignment = HorizontalAlignment.Left;
        }
    }

    /// <summary>A clickable title over a text.</summary>
    public class CommandLink : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(CommandLink));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CommandLink));

        public CommandLink()
        {
            Cursor = Cursors.Hand;
            Margin = new Thickness(0, 5, 0, 5);
            var title = new TextBlock { FontWeight = FontWeights.Bold, Foreground = Brushes.SteelBlue, TextWrapping = TextWrapping.Wrap };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this });
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            var panel = new StackPanel { Background = Brushes.Transparent };
            panel.Children.Add(title);
            panel.Children.Add(text);
            Content = panel;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    public class MinimizeButton : Label
    {
        public MinimizeButton()
        {
            Content = "_";
            Cursor = Cursors.Hand;
        }
    }

    public class MinMaxButton : Label
    {
        public enum ModusTyps
        {
            NormalMode,
            MaximizedMode
        }

        private ModusTyps _modus;

        public MinMaxButton()
        {
            Modus = ModusTyps.NormalMode;
            Cursor = Cursors.Hand;
        }

        /// <summary>Shows maximize in normal mode and restore in maximized mode.</summary>
        public ModusTyps Modus
        {
            get { return _modus; }
            set
            {
                _modus = value;
                Content = value == ModusTyps.NormalMode ? "\u25A1" : "\u2750";
            }
        }
    }

    public class CloseButton : Label
    {
        public CloseButton()
        {
            Content = "X";
            Cursor = Cursors.Hand;
        }
    }

    /// <summary>Shows one form at a time.</summary>
    public class FormSwitcher : ContentControl
    {
    }

    public static class WpfSingleInstance
    {
        private static Mutex _mutex;

        /// <summary>The first instance holds the named mutex; a second one shuts itself down.</summary>
        public static void Make(string mutexName, Application application)
        {
            bool createdNew;
            _mutex = new Mutex(true, mutexName, out createdNew);
            if (!createdNew)
                application.Shutdown();
        }
    }
}

namespace AbGui.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}

namespace AbGui.InternalMessageBox
{
    public enum IMessageBoxImage
    {
        Information,
        Question,
        Warning,
        Error
    }

    /// <summary>A modal box with a text or a control, an image and buttons, answering through a callback.</summary>
    public static class IMessageBox
    {
        /// <summary>The control shown last.</summary>
        public static UIElement Control { get; private set; }

        public static void Show(string text, IMessageBoxImage image, MessageBoxButton buttons, Action<MessageBoxResult> callback)
        {
            callback(MessageBox.Show(text, string.Empty, buttons, (MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), image.ToString())));
        }

        public static void Show(UIElement control, MessageBoxButton buttons, Action<MessageBoxResult> callback)
        {
            Control = control;
            callback(ShowDialog(control, null, buttons));
        }

        public static MessageBoxResult Show(string text, ImageSource image, MessageBoxButton buttons)
        {
            return ShowDialog(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 }, image, buttons);
        }

        private static MessageBoxResult ShowDialog(UIElement content, ImageSource image, MessageBoxButton buttons)
        {
            var result = MessageBoxResult.None;
            var window = new Window { SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen, ResizeMode = ResizeMode.NoResize };
            var body = new DockPanel { Margin = new Thickness(10) };
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            body.Children.Add(buttonPanel);
            if (image != null)
                body.Children.Add(new Image { Source = image, Width = 32, Height = 32, Margin = new Thickness(0, 0, 10, 0), VerticalAlignment = VerticalAlignment.Top });
            body.Children.Add(content);
            string names = buttons == MessageBoxButton.OK ? "OK" : buttons == MessageBoxButton.OKCancel ? "OK,Cancel" : buttons == MessageBoxButton.YesNo ? "Yes,No" : "Yes,No,Cancel";
            foreach (string name in names.Split(','))
            {
                var answer = (MessageBoxResult)Enum.Parse(typeof(MessageBoxResult), name);
                var button = new Button { Content = name, MinWidth = 70, Margin = new Thickness(5, 10, 0, 0) };
                button.Click += (sender, e) => { result = answer; window.Close(); };
                buttonPanel.Children.Add(button);
            }
            window.Content = body;
            window.ShowDialog();
            return result;
        }
    }
}
