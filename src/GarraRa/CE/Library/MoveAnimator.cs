/*
 * Moves a control so its centre follows x and y arrays from MotionTimer.Precalculate, one point
 * per tick; it stops the timer and raises TriggerEvent once after the last point.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GarraRa.CE.Library
{
	/// <summary>
	/// Moves a control so that its centre follows a precalculated path.
	/// </summary>
	public class MoveAnimator : MotionTimer
	{
		private int[] xPositions;
		private int[] yPositions;

		public void Move(Control control, int startX, int startY, int endX, int endY, int steps, MotionKind type)
		{
			DestinationControl = control;
			xPositions = MotionTimer.Precalculate(startX, endX, steps, type);
			yPositions = MotionTimer.Precalculate(startY, endY, steps, type);

			CurrentStep = 0;
			StepCount = steps;
			// Centres the control on the start point before the first tick moves it to the first
			// precalculated point.
			control.Location =  new Point(startX-control.Width/2, startY-control.Height/2);
			Start();
		}

		protected override void TimerEventProcessor(object sender, EventArgs e)
		{
			CurrentStep += 1;
			if (CurrentStep > StepCount)
			{
				Stop();
				TriggerEvent();
			}
			else
			{
				targetControl.Location = new Point(xPositions[CurrentStep-1]-targetControl.Width/2, yPositions[CurrentStep-1]-targetControl.Height/2);
			}
		}
	}

}
