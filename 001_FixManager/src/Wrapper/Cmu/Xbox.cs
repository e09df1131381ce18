using FixManager.Helpers;
using SharpDX.XInput;
using System;
using System.Windows;
using System.Windows.Threading;

namespace FixManager.Wrapper.Cmu
{
	public class Xbox
	{
		public string PressedButton { get; set; }
		private Controller[] _Controllers;
		DispatcherTimer _Timer;
		MainWindow window;
		public Xbox()
		{
			// A DispatcherTimer ticks on the UI thread, which is what allows the text box to be
			// written below.
			_Timer = new DispatcherTimer(DispatcherPriority.Render);
			_Timer.Tick += _Timer_Tick;
			_Controllers = new Controller[]
			{
				new Controller(UserIndex.One),
				new Controller(UserIndex.Two),
				new Controller(UserIndex.Three),
				new Controller(UserIndex.Four)
			};

			// Application.Current.MainWindow must already be a MainWindow when this is
			// constructed.
			window = (MainWindow)Application.Current.MainWindow;
		}

		public void StartPolling(int miliSeconds)
		{
			_Timer.Interval = TimeSpan.FromMilliseconds(miliSeconds);
			_Timer.Start();
			Console.WriteLine("Start Polling");
		}

		private void _Timer_Tick(object sender, EventArgs e)
		{
			try
			{
				//check which xbox controller is connected
				foreach (var controller in _Controllers)
				{
					//get input if connected
					if (controller.IsConnected)
					{
						State _State = controller.GetState();

						// With several buttons held, the combined flag string is passed on as is.
						// A later controller overwrites an earlier one within the same tick.
						if (_State.Gamepad.Buttons.ToString() != "None")
						{
							var xboxKeyName = KeyConverter.ConvertToXboxKey(_State.Gamepad.Buttons.ToString()).GetFriendlyName();

							window.textBox_CmuKey.Text = xboxKeyName;
						}
					}
				}
			}
			catch (Exception ex)
			{
				//log all errors that occurr. This allows to debug error differently, as first exception thrown will be seen as a crash!
				VisionHelper.LogError(ex);
			}
		}

		public void StopPolling()
		{
			_Timer.Stop();
			Console.WriteLine("Stop Polling");
		}
	}
}
