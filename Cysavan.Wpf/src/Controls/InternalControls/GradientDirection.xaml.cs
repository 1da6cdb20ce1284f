/*
 * Lets the user pick a linear gradient's direction from eight compass positions and shows it as
 * the control's own background. The mouse-down handler for a Border selector sets InternalState,
 * which writes fixed StartPoint and EndPoint values. Setting StartPoint or EndPoint from outside
 * runs ComputeState, which classifies the points back into a State. Each path ends in
 * RebuildState, which copies the stops of InternalGradientBrush into a fresh LinearGradientBrush
 * with the current points. The shared _changing flag mutes the property-changed callbacks while
 * the control writes its own properties, so one update does not set off the others.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls.InternalControls
{
    /// <summary>
    /// Interaction logic for GradientDirection.xaml
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public partial class GradientDirection : UserControl
    {
        //===============//
        // Internal enum //
        //===============//
        #region Enum State

        public enum State
        {
            /// <summary>
            /// Each value other than None names the edge or corner the end point lies toward; for
            /// example, TL pairs start (1,1) with end (0,0).
            /// </summary>
            None,
            TL, TC, TR,
            ML, MR,
            BL, BC, BR
        }

        #endregion

        //===================//
        // Dependency props //
        //===================//
        #region InternalState
        internal static readonly DependencyProperty InternalStateProperty =
                                          DependencyProperty.Register(ao.ke(32642),
                                          typeof(State), typeof(GradientDirection),
                                          new PropertyMetadata(State.None, OnInternalStateChanged));

        public State InternalState
        {
            get { return ((State)GetValue(InternalStateProperty)); }
            set { SetValue(InternalStateProperty, value); }
        }

        /// <summary>
        /// Only repaints: unlike the point callbacks, it does not move StartPoint or EndPoint to
        /// match the new state.
        /// </summary>
        private static void OnInternalStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GradientDirection g = d as GradientDirection;

            if (g._changing)
                return;

            g.RebuildState();
        }
        #endregion

        #region StartPoint
        public static readonly DependencyProperty StartPointProperty =
                                                  DependencyProperty.Register(ao.ke(32668),
                                                  typeof(Point), typeof(GradientDirection),
                                                  new PropertyMetadata(OnStartPointChanged));

        public Point StartPoint
        {
            get { return ((Point)GetValue(StartPointProperty)); }
            set { SetValue(StartPointProperty, value); }
        }

        /// <summary>
        /// An outside change derives InternalState again from both points and then repaints;
        /// ComputeState's own write to InternalState is muted by _changing.
        /// </summary>
        private static void OnStartPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GradientDirection g = d as GradientDirection;

            if (g._changing)
                return;

            g.ComputeState();
            g.RebuildState();
        }
        #endregion

        #region EndPoint
        public static readonly DependencyProperty EndPointProperty =
                                                DependencyProperty.Register(ao.ke(32745),
                                                typeof(Point), typeof(GradientDirection),
                                                new PropertyMetadata(OnEndPointChanged));

        public Point EndPoint
        {
            get { return ((Point)GetValue(EndPointProperty)); }
            set { SetValue(EndPointProperty, value); }
        }

        private static void OnEndPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GradientDirection g = d as GradientDirection;

            if (g._changing)
                return;

            g.ComputeState();
            g.RebuildState();
        }
        #endregion

        #region InternalGradientBrush
        public static readonly DependencyProperty InternalGradientBrushProperty =
                                                  DependencyProperty.Register(ao.ke(32736),
                                                  typeof(Brush), typeof(GradientDirection),
                                                  new PropertyMetadata(OnInternalGradientBrushChanged));

        public Brush InternalGradientBrush
        {
            get { return ((Brush)GetValue(InternalGradientBrushProperty)); }
            set { SetValue(InternalGradientBrushProperty, value); }
        }

        private static void OnInternalGradientBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GradientDirection g = d as GradientDirection;

            if (g._changing)
                return;

            g.RebuildState();
        }
        #endregion

        //===========//
        // Variables //
        //===========//
        bool _changing = false;
        #region Methods

        public GradientDirection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new brush rather than editing InternalGradientBrush, so the source brush keeps
        /// its own points. When the source is null or not a LinearGradientBrush, Background is left
        /// unchanged.
        /// </summary>
        private void RebuildState()
        {
            LinearGradientBrush br = this.InternalGradientBrush as LinearGradientBrush;
            if (br != null)
            {
                LinearGradientBrush lgbr = new LinearGradientBrush();

                lgbr.StartPoint = this.StartPoint;
                lgbr.EndPoint = this.EndPoint;

                foreach (GradientStop gs in br.GradientStops)
                    lgbr.GradientStops.Add(gs);

                this.Background = lgbr;
            }
        }

        private void OnSelectorMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set before any property write so the three property callbacks return early; the
            // single RebuildState call at the end repaints once.
            _changing = true;

            Border selector = sender as Border;
            if (selector != null)
            {
                try
                {
                    // The selector's Name must match a State member such as TR; an unparseable
                    // name is swallowed, and the switch below uses the previous InternalState.
                    if (!String.IsNullOrEmpty(selector.Name))
                        InternalState = (State)Enum.Parse(typeof(State), selector.Name);
                }
                catch { }
            }

            // Maps the state to points in the unit square; for example, BR gives start (0,0) and
            // end (1,1), a diagonal toward the bottom-right, while None collapses both points to
            // (0,0).
            switch (InternalState)
            {
                case State.None: this.StartPoint = new Point(0, 0); this.EndPoint = new Point(0, 0); break;

                case State.TL: this.StartPoint = new Point(1, 1); this.EndPoint = new Point(0, 0); break;
                case State.TC: this.StartPoint = new Point(0, 1); this.EndPoint = new Point(0, 0); break;
                case State.TR: this.StartPoint = new Point(0, 1); this.EndPoint = new Point(1, 0); break;

                case State.ML: this.StartPoint = new Point(1, 0); this.EndPoint = new Point(0, 0); break;
                case State.MR: this.StartPoint = new Point(0, 0); this.EndPoint = new Point(1, 0); break;

                case State.BL: this.StartPoint = new Point(1, 0); this.EndPoint = new Point(0, 1); break;
                case State.BC: this.StartPoint = new Point(0, 0); this.EndPoint = new Point(0, 1); break;
                case State.BR: this.StartPoint = new Point(0, 0); this.EndPoint = new Point(1, 1); break;
            }

            RebuildState();
            _changing = false;
        }

        /// <summary>
        /// Reverses the selector mapping: each coordinate is reduced to whether it is positive, and
        /// the four flags together select a State.
        /// </summary>
        private void ComputeState()
        {
            if (_changing)
                return;

            _changing = true;
            Point sp = this.StartPoint;

            // The 1e-8 threshold counts tiny and negative values as not positive, so only the side
            // of zero matters, not the size.
            bool posx = sp.X > 0.00000001,
                 posx2 = this.EndPoint.X > 0.00000001,
                 posy = this.StartPoint.Y > 0.00000001,
                 posy2 = this.EndPoint.Y > 0.00000001;

            State state = State.None;

            // The patterns do not overlap, so at most one assignment fires and their order does
            // not matter. For example, start (0.5,0) and end (0.5,1) give flags true, false, true,
            // true, which is BC. Unlisted patterns, such as all zero, leave None.
            state = !posx && !posy && posx2 && posy2 ? State.BR : state;
            state = !posx && !posy && !posx2 && posy2 || posx && !posy && posx2 && posy2 ? State.BC : state;
            state = posx && !posy && !posx2 && posy2 ? State.BL : state;

            state = !posx && !posy && posx2 && !posy2 || !posx && posy && posx2 && posy2 ? State.MR : state;
            state = posx && !posy && !posx2 && !posy2 || posx && posy && !posx2 && posy2 ? State.ML : state;

            state = !posx && posy && posx2 && !posy2 ? State.TR : state;
            state = !posx && posy && !posx2 && !posy2 || posx && posy && posx2 && !posy2 ? State.TC : state;

            state = posx && posy && !posx2 && !posy2 ? State.TL : state;

            // Written while _changing is set, so OnInternalStateChanged skips its repaint; the
            // calling point callback repaints afterward.
            InternalState = state;
            _changing = false;
        }
        #endregion

    }
}
