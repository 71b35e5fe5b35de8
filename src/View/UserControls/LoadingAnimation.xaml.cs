/*
 * Runs five storyboards from the control's resources while it is visible and halts them when it is
 * hidden. The constructor attaches ChangeAnimationOnVisibility to IsVisibleChanged. That method
 * flips _visible on each call rather than reading IsVisible, so the flag follows visibility as
 * long as each call matches one real change.
 */
namespace PDFCompressor.View.UserControls
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for LoadingAnimation.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl
    {
        private bool _visible; // causes the animation to start

        public LoadingAnimation()
        {
            InitializeComponent();
            // The lambda drops the sender and the arguments, and the handler stays attached for
            // the control's whole lifetime.
            this.IsVisibleChanged += (u, k) => ChangeAnimationOnVisibility();
        }

        // x:Name gives no field to a resource, so the storyboards are looked up by their keys.
        private Storyboard Storyboard1 { get { return (Storyboard)Resources["Storyboard1"]; } }
        private Storyboard Storyboard2 { get { return (Storyboard)Resources["Storyboard2"]; } }
        private Storyboard Storyboard3 { get { return (Storyboard)Resources["Storyboard3"]; } }
        private Storyboard Storyboard4 { get { return (Storyboard)Resources["Storyboard4"]; } }
        private Storyboard Storyboard5 { get { return (Storyboard)Resources["Storyboard5"]; } }

        /// <summary>
        /// Changes the animation on visibility.
        /// </summary>
        public void ChangeAnimationOnVisibility()
        {
            // _visible starts false, so the first call, when the control becomes visible, sets it
            // true and begins the storyboards; the next call sets it false and stops them.
            _visible = !_visible;
            if(_visible == false)
            {
                // Each storyboard is begun controllably on this control first, so the Stop(this)
                // calls below have a clock to act on even if it never ran; stopping then removes
                // the animated values.
                this.Storyboard1.Begin(this, true);
                this.Storyboard2.Begin(this, true);
                this.Storyboard3.Begin(this, true);
                this.Storyboard4.Begin(this, true);
                this.Storyboard5.Begin(this, true);

                this.Storyboard1.Stop(this);
                this.Storyboard2.Stop(this);
                this.Storyboard3.Stop(this);
                this.Storyboard4.Stop(this);
                this.Storyboard5.Stop(this);
            }
            else
            {
                // Passing true for isControllable is what lets the Stop(this) calls in the other
                // branch halt these clocks later.
                this.Storyboard1.Begin(this, true);
                this.Storyboard2.Begin(this, true);
                this.Storyboard3.Begin(this, true);
                this.Storyboard4.Begin(this, true);
                this.Storyboard5.Begin(this, true);

            }
        }
    }
}
