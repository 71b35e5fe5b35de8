/*
 * Draws a circular progress arc whose sweep follows a percentage, and lets the user drag it to set
 * that percentage. Percentage changes go through OnPercentageChanged, which undoes values below
 * MinPercentage and turns the rest into Angle. Changes to Angle and RadiusWithBorder redraw the
 * paths through OnPropertyChanged. Dragging runs the other way: a mouse position becomes an angle,
 * is snapped to quarter-circle marks and is written back to Percentage. When the knob is off and
 * the value reaches exactly 100, a settings counter is incremented and ProgressDone is raised.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using AbSettingsKeeper;
using AbSettings;

namespace PDFCompressor.View.UserControls
{
    public partial class CircularProgressBar : UserControl
    {
        static CircularProgressBar()
        {
            // Passing true makes the class handler run even for ProgressDone events already marked
            // handled. A class handler is registered once for the class.
            EventManager.RegisterClassHandler(typeof(CircularProgressBar), CircularProgressBar.ProgressDoneEvent,
                  new RoutedEventHandler(ProgressDoneEvHandler), true);
        }

        public CircularProgressBar()
        {
            InitializeComponent();

            // Percentage's default of 65 never fires OnPercentageChanged, so Angle is derived here
            // (65 * 360 / 100 = 234). The explicit render calls cover a start angle equal to
            // Angle's default of 120, where setting it changes nothing and no callback redraws.
            Angle = Percentage * 360 / 100;
            RenderArc();
            RenderInteractionArc();
        }

        private static void ProgressDoneEvHandler(Object sender, RoutedEventArgs e)
        {
        }

        public int Radius
        {
            get { return (int)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Kept at Radius + StrokeThickness by OnRadiusChanged; its own change callback is what
        /// redraws the arcs when Radius changes.
        /// </summary>
        public int RadiusWithBorder
        {
            get { return (int)GetValue(RadiusWithBorderProperty); }
            set { SetValue(RadiusWithBorderProperty, value); }
        }

        public Brush SegmentColor
        {
            get { return (Brush)GetValue(SegmentColorProperty); }
            set { SetValue(SegmentColorProperty, value); }
        }

        /// <summary>
        /// Has no change callback, so changing it alone neither recomputes RadiusWithBorder nor
        /// redraws; sizes and margins pick it up on the next render.
        /// </summary>
        public int StrokeThickness
        {
            get { return (int)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public double Percentage
        {
            get { return (double)GetValue(PercentageProperty); }
            set
            {
                SetValue(PercentageProperty, value);
            }
        }

        /// <summary>
        /// Lower bound for Percentage: OnPercentageChanged writes the previous value back when a
        /// smaller one is set.
        /// </summary>
        public double MinPercentage
        {
            get { return (double)GetValue(MinPercentageProperty); }
            set { SetValue(MinPercentageProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public bool HasKnob
        {
            get { return (bool)GetValue(HasKnobProperty); }
            set { SetValue(HasKnobProperty, value); }
        }

        // Define DependencyProperty

        public static readonly DependencyProperty HasKnobProperty =
              DependencyProperty.Register("HasKnob", typeof(bool), typeof(CircularProgressBar), new PropertyMetadata(true, OnHasKnobChanged));

        public static readonly DependencyProperty PercentageProperty =
      DependencyProperty.Register("Percentage", typeof(double), typeof(CircularProgressBar),
        new PropertyMetadata(65D, OnPercentageChanged));

        public static readonly DependencyProperty MinPercentageProperty =
                    DependencyProperty.Register("MinPercentage", typeof(double), typeof(CircularProgressBar),
                      new PropertyMetadata(0D, OnMinPercentageChanged));

        public static readonly DependencyProperty StrokeThicknessProperty =
               DependencyProperty.Register("StrokeThickness", typeof(int), typeof(CircularProgressBar),
                      new PropertyMetadata(5));

        public static readonly DependencyProperty SegmentColorProperty =
               DependencyProperty.Register("SegmentColor", typeof(Brush), typeof(CircularProgressBar),
                      new PropertyMetadata(new SolidColorBrush(Colors.Red)));

        public static readonly DependencyProperty RadiusProperty =
               DependencyProperty.Register("Radius", typeof(int), typeof(CircularProgressBar),
                       new PropertyMetadata(25, OnRadiusChanged));

        public static readonly DependencyProperty RadiusWithBorderProperty =
               DependencyProperty.Register("RadiusWithBorder", typeof(int), typeof(CircularProgressBar),
                       new PropertyMetadata(25, OnPropertyChanged));

        public static readonly DependencyProperty AngleProperty =
                    DependencyProperty.Register("Angle", typeof(double), typeof(CircularProgressBar),
                      new PropertyMetadata(120.0, OnPropertyChanged));

        /// <summary>
        /// Tunneling event, registered with Control as its owner type, raised when the percentage
        /// reaches 100 while the knob is off.
        /// </summary>
        public static readonly RoutedEvent ProgressDoneEvent = EventManager.RegisterRoutedEvent("ProgressDone", RoutingStrategy.Tunnel,
            typeof(RoutedEventHandler), typeof(Control));

        private static void OnHasKnobChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnMinPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularProgressBar c = d as CircularProgressBar;
            // With Radius 40 and StrokeThickness 5 this sets 45, and that change in turn redraws
            // through OnPropertyChanged.
            c.RadiusWithBorder = c.Radius + c.StrokeThickness;
        }

        private static void OnPercentageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CircularProgressBar prog = sender as CircularProgressBar;

            // A value under MinPercentage is undone below by writing back the old value, which
            // runs this callback again with that value.
            if (Convert.ToDouble(args.NewValue) >= prog.MinPercentage)
            {
                // Maps 0..100 onto 0..360 degrees, so 50 becomes 180.
                prog.Angle = prog.Percentage * 360 / 100;

                if (!prog.HasKnob)
                {
                    // The comparison is exact, and the callback runs only when the value changes,
                    // so the counter below grows once per arrival at 100 rather than once per
                    // repeated set.
                    if ( prog.Percentage.Equals(100))
                    {
                        // Reads the stored count, treating a missing entry as 0, and stores it
                        // plus one.
                        AbSettingsKeeper.SettingEntry sEntry = AbSettings.G.Sk.GetEntry("Conversions");
                        int conversionsCount = 0;
                        if (sEntry != null)
                        {
                            conversionsCount = Convert.ToInt32(sEntry.Value);
                        }
                        AbSettings.G.Sk.SetEntry("Conversions", conversionsCount + 1);
                        prog.RaiseEvent(new RoutedEventArgs(CircularProgressBar.ProgressDoneEvent)); // event signalizes that process is done
                        return;
                    }
                }
            }
            else
            {
                prog.Percentage = Convert.ToDouble(args.OldValue);
            }

        }

        /// <summary>
        /// Shared callback for Angle and RadiusWithBorder, since both arcs depend on these values.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CircularProgressBar prog = sender as CircularProgressBar;

            prog.RenderArc();
            prog.RenderInteractionArc();
        }

        public event RoutedEventHandler ProgressDone
        {
            add { AddHandler(ProgressDoneEvent, value); }
            remove { RemoveHandler(ProgressDoneEvent, value); }
        }

        /// <summary>
        /// Draws a line from the centre (Radius, Radius) to the point on the circle at Angle, in a
        /// box sized like the arc path.
        /// </summary>
        public void RenderKnob()
        {
            // Compute start point
            Point startPoint = new Point(Radius, Radius);

            // Compute end point
            Point endPoint = ComputeCartesianCoordinate(Angle, Radius);
            endPoint.X += Radius;
            endPoint.Y += Radius;

            // Knob
            KnobPathRoot.Width = Radius * 2 + StrokeThickness;
            KnobPathRoot.Height = Radius * 2 + StrokeThickness;
            KnobPathRoot.Margin = new Thickness(StrokeThickness, StrokeThickness, 0, 0);

            KnobPathFigure.StartPoint = startPoint;
            // Nudges the end point 0.01 to the left when it rounds onto the start, so the segment
            // never has zero length.
            if (startPoint.X == Math.Round(endPoint.X) && startPoint.Y == Math.Round(endPoint.Y))
                endPoint.X -= 0.01;
            KnobLineSegment.Point = endPoint;
        }

        /// <summary>
        /// The arc starts at the top of the circle, (Radius, 0), and ends at Angle. The end point
        /// is shifted by Radius because ComputeCartesianCoordinate is centred on the origin, so
        /// with Radius 25 and Angle 90 the end is (50, 25).
        /// </summary>
        public void RenderArc()
        {
            // Compute start point
            Point startPoint = new Point(Radius, 0);

            // Compute end point
            Point endPoint = ComputeCartesianCoordinate(Angle, Radius);
            endPoint.X += Radius;
            endPoint.Y += Radius;

            // Path
            pathRoot.Width = Radius * 2 + StrokeThickness;
            pathRoot.Height = Radius * 2 + StrokeThickness;
            pathRoot.Margin = new Thickness(StrokeThickness, StrokeThickness, 0, 0);

            // Angle
            bool greaterThan180 = (Angle > 180);

            // Radius
            Size outerArcSize = new Size(Radius, Radius);

            // Draw
            pathFigure.StartPoint = startPoint;

            // At 0 or 360 degrees the end rounds onto the start (the trig result is something like
            // 24.9999 rather than 25), and an arc with identical ends would collapse, so the end
            // is moved 0.01; at 360 this leaves a near-full circle.
            if (startPoint.X == Math.Round(endPoint.X) && startPoint.Y == Math.Round(endPoint.Y))
                endPoint.X -= 0.01;
            arcSegment.Point = endPoint;
            arcSegment.Size = outerArcSize;
            arcSegment.IsLargeArc = greaterThan180;
        }

        public void RenderInteractionArc()
        {
            // Compute start point
            double angleInteractionArc = 360;
            Point startPoint = new Point(Radius, 0);

            // Compute end point
            Point endPoint = ComputeCartesianCoordinate(angleInteractionArc, Radius);
            endPoint.X += Radius;
            endPoint.Y += Radius;

            // Path
            InteractionPath.Width = Radius * 2 + StrokeThickness;
            InteractionPath.Height = Radius * 2 + StrokeThickness;
            InteractionPath.Margin = new Thickness(StrokeThickness, StrokeThickness, 0, 0);

            // Angle
            bool greaterThan180 = (angleInteractionArc > 180);

            // Radius
            Size outerArcSize = new Size(Radius, Radius);

            // Draw
            InteractionPathFigure.StartPoint = startPoint;

            if (startPoint.X == Math.Round(endPoint.X) && startPoint.Y == Math.Round(endPoint.Y))
                endPoint.X -= 0.01;
            InteractionArcSegment.Point = endPoint;
            InteractionArcSegment.Size = outerArcSize;
            InteractionArcSegment.IsLargeArc = greaterThan180;
        }

        private Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }

        private void SliderChange(Point clickPosition)
        {
            Point center = new Point(Radius + StrokeThickness, Radius + StrokeThickness);
            Point start = new Point(Radius + StrokeThickness, 0);

            //computing angle between 2 points
            if (clickPosition.X == center.X)
            {
                // A click straight above or below the centre forms no usable triangle. Below
                // Radius it means 180; above, it snaps to 0, or to 360 when the arc was already
                // past 350, so a full arc is not reset.
                if (clickPosition.Y > Radius)
                {
                    Angle = 180;
                }
                else
                {
                    if (Angle > 350)
                        Angle = 360;
                    else
                        Angle = 0;
                }
            }
            else
            {
                double lengthStart2Pos;
                double lengthCenter2Pos;
                double cosBetaAngle;
                double betaAngle;
                double lengthStart2Center;

                lengthStart2Center = Radius + StrokeThickness;

                lengthStart2Pos = Math.Sqrt(Math.Pow(start.Y - clickPosition.Y, 2) + Math.Pow(start.X - clickPosition.X, 2));
                lengthCenter2Pos = Math.Sqrt(Math.Pow(center.Y - clickPosition.Y, 2) + Math.Pow(center.X - clickPosition.X, 2));

                // The law of cosines on the triangle top, centre, click gives the angle at the
                // centre. With Radius 25, StrokeThickness 5 and a click at (60, 30), sides of 30,
                // 30 and 42.43 give a cosine of 0, so 90 degrees.
                cosBetaAngle = (Math.Pow(lengthStart2Center, 2) + Math.Pow(lengthCenter2Pos, 2) - Math.Pow(lengthStart2Pos, 2)) / (2 * lengthStart2Center * lengthCenter2Pos);
                betaAngle = Math.Acos(cosBetaAngle);
                betaAngle = (betaAngle / Math.PI) * 180;

                // Acos only returns 0..180, so clicks on the left half are mirrored; the click at
                // (0, 30) becomes 360 - 90 = 270.
                if (clickPosition.X < center.X)
                    betaAngle = 360 - betaAngle;

                //to disable upper half-circle crossing and better use of tablet
                if (Math.Abs(Angle - betaAngle) < 270)
                    Angle = betaAngle;
            }

            // Snapping comes before the percentage is set, so 270 degrees gives 75. Writing
            // Percentage runs OnPercentageChanged again, which recomputes the same Angle and may
            // raise ProgressDone at 100.
            Angle = BendAngleToDefaultAngles(Angle);
            
            Percentage = ((Angle / 360) * (100));
        }

        /// <summary>
        /// Floors the angle, then snaps it to 0, 90, 180, 270 or 360 when it lies within 7.2
        /// degrees of one; anything under 7.2 becomes 0. For example, 85.6 floors to 85 and snaps
        /// to 90, while 100 is returned unchanged.
        /// </summary>
        private double BendAngleToDefaultAngles(double angle)
        {
            angle = Math.Floor(angle);

            //to disable upper half-circle crossing and better use of tablet
            double threshold = 7.2;

            double step= 4;

            if (angle < threshold)
            {
                return 0;
            }
            else
            {
                double ang = 0;
                while(ang < 361)
                {
                    if (angle >= ang - threshold && angle <= ang + threshold)
                    {
                        return ang;
                    }

                    // Steps of 360 / 4 = 90 degrees, so the loop tests 0 through 360 and stops at
                    // 450.
                    ang = ang + 360 / step;
                }

                return angle; // wasn't found in interval
            }
        }

        private void SliderChangeMove(object sender, MouseEventArgs e)
        {
            if (_interactionActive)
            {
                SliderChange(e.GetPosition(this)); //compute clicked position
            }
        }

        private void ActivateInteraction(object sender, MouseButtonEventArgs e)
        {
            // Dragging through this path starts only when HasKnob is true, and sender must be a
            // Path.
            if (HasKnob)
            {
                Path path = (Path)sender;
                // Capturing the mouse keeps move events reaching the path while the pointer is
                // outside it; if capture fails, the drag does not start.
                if (path.CaptureMouse())
                {
                    _interactionActive = true;
                    SliderChange(e.GetPosition(this));
                }
            }
        }

        private bool _interactionActive
        {
            get;
            set;
        }

        private void DeactivateInteraction(object sender, MouseEventArgs e)
        {
            if (HasKnob)
            {
                Path path = (Path)sender;
                path.ReleaseMouseCapture();
                _interactionActive = false;
            }
        }

        /// <summary>
        /// Starts a drag without the HasKnob check or mouse capture, unlike ActivateInteraction.
        /// </summary>
        private void ActivateInt(object sender, MouseEventArgs e)
        {
            _interactionActive = true;
            SliderChange(e.GetPosition(this));
        }

        private void DeactivateInt(object sender, MouseEventArgs e)
        {
            _interactionActive = false;
        }

        private void Knob_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application, so leaving the knob sets it
            // back to null; both steps are skipped while the control shows the wait cursor.
            if (this.Cursor != Cursors.Wait)
                Mouse.OverrideCursor = Cursors.Hand;
        }

        private void Knob_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
                Mouse.OverrideCursor = null;
        }

    }
}
