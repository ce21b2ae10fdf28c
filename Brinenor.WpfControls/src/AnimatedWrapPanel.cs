/*
 * Lays children out left to right and starts a new row whenever the next child would pass the
 * available width, then animates each child into its slot. MeasureOverride measures every child at
 * unlimited size and adds up the row heights. ArrangeOverride walks the children with the same
 * wrap rule, so the measured height matches the arranged rows. Instead of placing children
 * directly, it moves each one with an animated TranslateTransform.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Zalvazo.WPF_ControlLib
{
    public class AnimatedWrapPanel : Panel
    {
        #region Public 

        public static readonly RoutedEvent ChildrenCountChangedEvent = EventManager.RegisterRoutedEvent("ChildrenCountChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(AnimatedWrapPanel));
        /// <summary>
        /// Bubbles up the element tree; handlers receive plain RoutedEventArgs with no count
        /// attached.
        /// </summary>
        public event RoutedEventHandler ChildrenCountChanged
        {
            add { AddHandler(ChildrenCountChangedEvent, value); }
            remove { RemoveHandler(ChildrenCountChangedEvent, value); }
        }

        #endregion Public 

        #region Protected

        /// <summary>
        /// Func sets Canvas size on window resize
        /// </summary>
        /// <param name="availableSize">Avaliable window size</param>
        /// <returns>Canvas fit to window size</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size infiniteSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            // curX is the width used so far in the current row, curY is the top of the current
            // row, and curMaxY is the tallest child in that row.
            double curX = 0, curY = 0, curMaxY = 0;

            foreach (UIElement child in Children)
            {
                child.Measure(infiniteSize);

                // Example: width 100 and children 40x10, 40x20, 40x15; the third gives 80+40 >
                // 100, so curY becomes 20 and the row restarts, ending with a total of 35. A first
                // child wider than the row also takes this branch but adds 0 and stays alone at
                // the row start.
                if (curX + child.DesiredSize.Width > availableSize.Width)
                {
                    curY += curMaxY;
                    curX = 0;
                    curMaxY = 0;
                }

                curX += child.DesiredSize.Width;
                if (child.DesiredSize.Height > curMaxY) curMaxY = child.DesiredSize.Height;
            }

            // The last row's height is added only here, because the loop adds a row's height only
            // when the next row begins.
            curY += curMaxY;  // Set total area

            //Set Canvas size that fits window
            Size resultSize = new Size();
            // With a finite offer the panel claims all of it; with infinite width nothing wraps,
            // so curX is the sum of all widths in a single row.
            resultSize.Width = Double.IsPositiveInfinity(availableSize.Width) ? curX : availableSize.Width;
            resultSize.Height = Double.IsPositiveInfinity(availableSize.Height) ? curY : availableSize.Height;

            // Raised on every measure pass, whether or not the number of children changed.
            SendChildrenCountChanged();

            return resultSize;
        }

        /// <summary>
        /// Func sets Canvas size
        /// </summary>
        /// <param name="finalSize">Window size</param>
        /// <returns>Canvas fit to window size</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // An empty panel returns at once and starts no animations.
            if (Children == null || Children.Count == 0)
            {
                return finalSize;
            }

            TranslateTransform tt = null;
            double curX = 0, curY = 0, curMaxY = 0;

            foreach (UIElement child in Children)
            {
                tt = child.RenderTransform as TranslateTransform;
                if (tt == null)
                {
                    // Create a TranslateTransform that we will use to position
                    // the child (we must not overwrite other positional transforms).
                    child.RenderTransformOrigin = new Point(0, 0);
                    tt = new TranslateTransform();
                    child.RenderTransform = tt;
                }

                if (curX + child.DesiredSize.Width > finalSize.Width)
                {
                    curY += curMaxY;
                    curX = 0;
                    curMaxY = 0;
                }

                //Arrange children
                child.Arrange(new Rect(0, 0, child.DesiredSize.Width, child.DesiredSize.Height));
                // A DoubleAnimation with only a target starts from the current animated value, so
                // a child already in motion turns toward its new slot instead of jumping.
                tt.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(curX, s_animationLength), HandoffBehavior.Compose);
                tt.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(curY, s_animationLength), HandoffBehavior.Compose);

                curX += child.DesiredSize.Width;
                if (child.DesiredSize.Height > curMaxY) curMaxY = child.DesiredSize.Height;
            }

            return finalSize;
        }

        #endregion Protected

        #region Private

        /// <summary>
        /// Duration shared by the X and Y moves. It is an instance field despite its prefix.
        /// </summary>
        private System.TimeSpan s_animationLength = System.TimeSpan.FromMilliseconds(200);

        private void SendChildrenCountChanged()
        {
            this.RaiseEvent(new RoutedEventArgs(ChildrenCountChangedEvent));
        }
        #endregion Private
    }
}
