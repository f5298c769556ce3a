/*
 * Hosts the calculator in a window: each button click is routed by the button's name to one
 * CalcResult, the text it returns goes to the display, and separate text fields show the last
 * operator and a memory marker. Pressing on one of the named edge or corner elements captures the
 * mouse and resizes the window with height kept at 1.632 times width; a press elsewhere drags the
 * window. The About action shrinks the window by 5 every 0.1 s until it is under 30 wide, swaps to
 * the about panel, then grows it back to the width saved in resizeSize; OK swaps the panels back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading;


namespace Calculator
{
	public partial class MainCalcWnd : Window
	{
		/// <summary>
		/// One calculator state for the whole window; every button goes through it.
		/// </summary>
		CalcResult calcResult = new CalcResult();
		/// <summary>
		/// Pointer position inside the window at mouse down, the start point for West and North
		/// resizes.
		/// </summary>
		Point resizePoint = new Point();
		/// <summary>
		/// Last known window size, saved at construction and at mouse down and up; West and North
		/// resizes measure from it, and the About animation grows back to its width.
		/// </summary>
		Size resizeSize = new Size();
		Point resizeWindowPoint = new Point();
		/// <summary>
		/// Timer for the About animation; the shrink and the grow use it in turn.
		/// </summary>
		private DispatcherTimer tmr;
		private Direction _CurrentDirection;
		
		/// <summary>
		/// Added to the pointer position in South and East resizes.
		/// </summary>
		const int CornerRadius = 20;

		/// <summary>
		/// Stores the starting size as the size the About animation grows back to.
		/// </summary>
		public MainCalcWnd()
		{
			this.InitializeComponent();

			// Insert code required on object creation below this point.
			resizeSize.Width = this.Width;
			resizeSize.Height = this.Height;
			
			_CurrentDirection = Direction.Drag;
		}

		/// <summary>
		/// Which handle a press started on; Drag means none, so the window is moved instead of
		/// resized.
		/// </summary>
		private enum Direction
		{
			Drag = 0,
			NEConner,
			North,
			NWConner,
			West,
			SWConner,
			South,
			SEConner,
			East
		}

		private void CloseCalculator(Object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void AboutCalculator(Object sender, RoutedEventArgs e)
		{
			// A second click during the shrink replaces the running timer instead of adding one.
			if ( tmr != null )
				tmr.Stop();

			tmr = new DispatcherTimer();
			tmr.Interval = TimeSpan.FromSeconds(0.1);
			tmr.Tick += TimerOnMinumum;
			tmr.Start();
		}

		/// <summary>
		/// Each tick takes 5 off the width; from 300 it takes 55 ticks to reach 25, the first value
		/// under 30. It then waits one second on the UI thread, shows the about panel and starts a
		/// new timer that runs Restore.
		/// </summary>
		void TimerOnMinumum(object sender, EventArgs e)
		{
			Monitor.Enter(this);
			if (this.Width < 30)
			{
				tmr.Stop();
				Thread.Sleep(1000);
				this._Calculator.Visibility = Visibility.Hidden;
				this.AboutDialog.Visibility = Visibility.Visible;
				tmr = new DispatcherTimer();
				tmr.Interval = TimeSpan.FromSeconds(0.1);
				tmr.Tick += new EventHandler(Restore);
				tmr.Start();
			}
			else
			{
				this.Width -= 5; 
				this.InvalidateVisual();
			}
			Monitor.Exit(this);
		}

		/// <summary>
		/// Adds 5 per tick until the width reaches resizeSize.Width, e.g. from 25 back to 300 in 55
		/// ticks, then stops; the about panel stays up until OK.
		/// </summary>
		private void Restore(object sender, EventArgs e)
		{
			Monitor.Enter(this);
			if (this.Width < resizeSize.Width)
			{
				this.Width += 5;
				this.InvalidateVisual();
			}
			else
			{
				tmr.Stop();
			}
			Monitor.Exit(this);
		}

		/// <summary>
		/// Saves the press point and current size that MouseMove measures from, then picks the
		/// handle; corners are tested before edges, so where both report the pointer the corner
		/// wins. Capturing the mouse keeps MouseMove and MouseUp coming to this window while the
		/// pointer is outside it.
		/// </summary>
		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			resizePoint = e.GetPosition(this);
			resizeSize.Height = this.Height;
			resizeSize.Width = this.Width;
			resizeWindowPoint.X = this.Left;
			resizeWindowPoint.Y = this.Top;

			if ( NWPath.IsMouseOver == true)
			{
				_CurrentDirection = Direction.NWConner;
				CaptureMouse();
			}
			else if ( SEPath.IsMouseOver == true)
			{
				_CurrentDirection = Direction.SEConner;
				CaptureMouse();
			}
			else if ( SWPath.IsMouseOver == true)
			{
				_CurrentDirection = Direction.SWConner;
				CaptureMouse();
			}
			else if ( NEPath.IsMouseOver == true)
			{
				_CurrentDirection = Direction.NEConner;
				CaptureMouse();
			}
			else if ( NorthRect.IsMouseOver == true)
			{
				_CurrentDirection = Direction.North;
				CaptureMouse();
			}
			else if ( SouthRect.IsMouseOver == true)
			{
				_CurrentDirection = Direction.South;
				CaptureMouse();
			}
			else if ( EastRect.IsMouseOver == true)
			{
				_CurrentDirection = Direction.East;
				CaptureMouse();
			}
			else if ( WestRect.IsMouseOver == true)
			{
				_CurrentDirection = Direction.West;
				CaptureMouse();
			}
			else
			{
				_CurrentDirection = Direction.Drag;
				DragMove();
			}

			// Leaving the event unhandled lets it keep routing.
			e.Handled = false;
		}

		/// <summary>
		/// After a resize, the new size becomes the one the About animation restores.
		/// </summary>
		private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (IsMouseCaptured)
			{
				this.ReleaseMouseCapture();
				resizeSize.Height = this.Height;
				resizeSize.Width = this.Width;
			}
		}

		/// <summary>
		/// Recomputes the size only while a resize holds the capture; a new height above the
		/// primary screen's full height is skipped, so the window keeps its last size.
		/// </summary>
		private void Window_MouseMove(object sender, MouseEventArgs e)
		{
			if (IsMouseCaptured)
			{
				Point resizePoint2 = e.GetPosition(this);

				Monitor.Enter(this);

				double constantRatio = 1.632;
				double diff;
				double hdiff;

				// Moving the pointer left of the press point widens the window, e.g. width 250
				// with the press at X 5 and the pointer at -45 gives 300 wide and 489.6 high.
				if ( _CurrentDirection == Direction.West || _CurrentDirection == Direction.NWConner )
				{
					hdiff = (resizeSize.Width + (resizePoint.X - resizePoint2.X)) ;
					diff = hdiff * constantRatio;
					if ( diff <= SystemParameters.FullPrimaryScreenHeight)
					{
						this.Width = hdiff;
						this.Height = diff;
						this.InvalidateVisual();
					}
				}
				else if ( _CurrentDirection == Direction.South || _CurrentDirection == Direction.SWConner )
				{
					// Height follows the pointer, e.g. Y 480 gives 500 high and about 306.4 wide.
					diff = resizePoint2.Y + CornerRadius;
					if (diff <= SystemParameters.FullPrimaryScreenHeight)
					{
						this.Height = diff;
						this.Width = diff / constantRatio;
						this.InvalidateVisual();
					}
				}
				else if ( _CurrentDirection == Direction.East || _CurrentDirection == Direction.SEConner )
				{
					// The width follows the pointer, and the height comes from the ratio. For
					// example, a pointer at X 280 gives a width of 300 and a height of about 489.6.
					hdiff = resizePoint2.X + CornerRadius;
					diff = hdiff * constantRatio;
					if ( diff <= SystemParameters.FullPrimaryScreenHeight)
					{
						this.Width = hdiff;
						this.Height = diff;
						this.InvalidateVisual();
					}
				}
				else if ( _CurrentDirection == Direction.North || _CurrentDirection == Direction.NEConner )
				{
					// Moving the pointer above the press point makes the window taller. For
					// example, at height 408, a press at Y 3 that moves to -47 gives 458, so the
					// width is about 280.6.
					diff = resizeSize.Height + (resizePoint.Y - resizePoint2.Y);
					if ( diff <= SystemParameters.FullPrimaryScreenHeight)
					{
						this.Height = diff;
						this.Width = diff / constantRatio;
						this.InvalidateVisual();
					}
				}
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Dispatches on the button's Name; a name with no case does nothing. Operator buttons
		/// update only SignDisplay, since Calculate returns no text, so the entry stays on screen.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			Button btn = (Button)sender;

			switch(btn.Name)
			{
				case "Zero":
					DisplayTextBox.Text = calcResult.KeyPressed('0');
					SignDisplay.Text = "";
					break;
				case "Decimal":
					DisplayTextBox.Text = calcResult.KeyPressed('.');
					SignDisplay.Text = "";
					break;
				case "Equal":
					DisplayTextBox.Text = calcResult.EqualKeyPressed();
					SignDisplay.Text = "=";
					break;
				case "One":
					DisplayTextBox.Text = calcResult.KeyPressed('1');
					SignDisplay.Text = "";
					break;
				case "Two":
					DisplayTextBox.Text = calcResult.KeyPressed('2');
					SignDisplay.Text = "";
					break;
				case "Three":
					DisplayTextBox.Text = calcResult.KeyPressed('3');
					SignDisplay.Text = "";
					break;
				case "Four":
					DisplayTextBox.Text = calcResult.KeyPressed('4');
					SignDisplay.Text = "";
					break;
				case "Five":
					DisplayTextBox.Text = calcResult.KeyPressed('5');
					SignDisplay.Text = "";
					break;
				case "Six":
					DisplayTextBox.Text = calcResult.KeyPressed('6');
					SignDisplay.Text = "";
					break;
				case "Seven":
					DisplayTextBox.Text = calcResult.KeyPressed('7');
					SignDisplay.Text = "";
					break;
				case "Eight":
					DisplayTextBox.Text = calcResult.KeyPressed('8');
					SignDisplay.Text = "";
					break;
				case "Nine":
					DisplayTextBox.Text = calcResult.KeyPressed('9');
					SignDisplay.Text = "";
					break;
				case "PlusBtn":
					calcResult.Calculate('+');
					SignDisplay.Text = "+";
					break;
				case "MinusBtn":
					calcResult.Calculate('-');
					SignDisplay.Text = "-";
					break;
				case "MultiplyBtn":
					calcResult.Calculate('*');
					SignDisplay.Text = "*";
					break;
				case "DivideBtn":
					calcResult.Calculate('/');	
					SignDisplay.Text = "/";
					break;
				case "RootBtn":
					DisplayTextBox.Text = calcResult.SquareRoot();
					SignDisplay.Text = "";
					break;
				case "Percentage":
					DisplayTextBox.Text = calcResult.Percent();
					SignDisplay.Text = "";
					break;
				case "ChangeSign":
					DisplayTextBox.Text = calcResult.ChangeSign();
					SignDisplay.Text = "";
					break;
				// After each memory key the M marker follows GetMemory, so it disappears once
				// memory is back at zero.
				case "MemoryMRC":
					DisplayTextBox.Text = calcResult.MemoryMRC();
					if ( calcResult.GetMemory() != 0 )
						MemoryDisplay.Text = "M";
					else
						MemoryDisplay.Text = "";
					break;
				case "MemoryNagative":
					calcResult.MemoryMinus();
					if ( calcResult.GetMemory() != 0 )
						MemoryDisplay.Text = "M";
					else
						MemoryDisplay.Text = "";
					break;
				case "MemoryPlus":
					calcResult.MemoryPlus();
					if ( calcResult.GetMemory() != 0 )
						MemoryDisplay.Text = "M";
					else
						MemoryDisplay.Text = "";
					break;
				// Clear keeps memory, so the memory marker is left as it is.
				case "ClearAll":
					DisplayTextBox.Text = calcResult.Clear();
					SignDisplay.Text = "";
					break;
			}
		}

		/// <summary>
		/// Opens a mailto link through Process.Start, handing it to the system's mail handler.
		/// </summary>
		private void OnHotmailClick(object sender, RoutedEventArgs e)
		{
			Process.Start("mailto:author@mail.example");
		}

		/// <summary>
		/// Reverses the panel swap made at the end of the shrink.
		/// </summary>
		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			this._Calculator.Visibility = Visibility.Visible;
			this.AboutDialog.Visibility = Visibility.Hidden;
		}
    }
}
