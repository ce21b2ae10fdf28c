/*
 * Two WPF adorners draw over an element's full render bounds: one fills them with a brush, the
 * other draws a vertical caret line at the left or right edge. The caret blinks because a
 * background timer flips the Visible dependency property on the UI thread, and each flip triggers
 * a redraw. StopBlink halts the timer and hides the caret.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Zalvazo.ActionBlockEditor
{
	class HighlightAdorner : Adorner
	{
		public HighlightAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
			Colour = new SolidColorBrush(Colors.White);
		}

		public Brush Colour { get; set; }

		protected override void OnRender(DrawingContext drawingContext)
		{
			var point = new Rect(this.AdornedElement.RenderSize);

			drawingContext.DrawRectangle(Colour, null, point);
		}
	}

	class CaretAdorner : Adorner
	{
		/// <summary>
		/// AffectsRender makes every change of Visible invalidate rendering, so OnRender runs again
		/// after each blink toggle.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty =
				DependencyProperty.Register("Visible", typeof(bool), typeof(CaretAdorner), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		public enum RenderPosition
		{
			Left,
			Right
		}

		/// <summary>
		/// A 500 ms interval shows the caret for half a second, then hides it for half a second.
		/// </summary>
		private System.Timers.Timer m_blinkTimer = new System.Timers.Timer(500);
		private Brush m_colour = new SolidColorBrush(Colors.White);
		private double m_penWidth = 2;
		private Pen m_renderPen = new Pen(new SolidColorBrush(Colors.White), 2);

		public CaretAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
			this.Position = RenderPosition.Left;
			m_blinkTimer.AutoReset = true;
			m_blinkTimer.Elapsed += new System.Timers.ElapsedEventHandler(Event_BlinkTimer_Elapsed);
			m_renderPen = new Pen(m_colour, this.PenWidth);
			this.Visible = false;
		}

		public Brush Colour
		{
			get { return m_colour; }
			set
			{
				m_colour = value;
				// The pen is rebuilt here and in the PenWidth setter, so OnRender draws with the
				// current colour and width.
				m_renderPen = new Pen(m_colour, this.PenWidth);
			}
		}

		public double PenWidth
		{
			get { return m_penWidth; }
			set
			{
				m_penWidth = value;
				m_renderPen = new Pen(m_colour, this.PenWidth);
			}
		}

		/// <summary>
		/// Position is a plain property, so a change appears only on the next render, such as the
		/// next blink toggle.
		/// </summary>
		public RenderPosition Position { get; set; }

		public bool Visible
		{
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		public void StartBlink()
		{
			m_blinkTimer.Start();
		}

		public void StopBlink()
		{
			m_blinkTimer.Stop();
			this.Visible = false;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (!this.Visible)
				return;

			var renderSize = new Rect(this.AdornedElement.RenderSize);

			switch (this.Position)
			{
				case RenderPosition.Left:
					drawingContext.DrawLine(m_renderPen, new Point(renderSize.Left, renderSize.Top), new Point(renderSize.Left, renderSize.Bottom));
					break;

				case RenderPosition.Right:
					drawingContext.DrawLine(m_renderPen, new Point(renderSize.Right, renderSize.Top), new Point(renderSize.Right, renderSize.Bottom));
					break;
			}
		}

		private void Event_BlinkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Elapsed fires off the UI thread, and a dependency property must be set on its
			// dispatcher's thread, so the toggle is marshalled there.
			this.Dispatcher.Invoke((Action)(() => { this.Visible = !this.Visible; }));
		}
	}
}
