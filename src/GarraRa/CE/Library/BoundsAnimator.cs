/*
 * Animates a control's size around its current centre along width and height arrays from
 * MotionTimer.Precalculate, one entry per timer tick. After the last entry it reverses, raises
 * TriggerEvent, replays the sizes back to the first, then turns forward again; nothing here stops
 * the timer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GarraRa.CE.Library
{
	/// <summary>
	/// Resizes a control around its centre along precalculated sizes.
	/// </summary>
	public class BoundsAnimator : MotionTimer
	{
		private int[] widths;
		private int[] heights;

		public void AnimateBounds(Control control, int startWidth,int endWidth,int startHeight,int endHeight,int steps, MotionKind type)
		{
			DestinationControl = control;
			widths = MotionTimer.Precalculate(startWidth, endWidth, steps, type);
			heights = MotionTimer.Precalculate(startHeight, endHeight, steps, type);

			CurrentStep = 0;
			StepCount = steps;
			Start();
		}

		protected override void TimerEventProcessor(object sender, EventArgs e)
		{
			CurrentStep += direction;
			if(CurrentStep > StepCount || CurrentStep <= 0)
			{
				direction = (CurrentStep > StepCount) ? -1 : 1;
				if(direction == -1)
				{
					TriggerEvent();
				}
			}
			else
			{
				// The centre is rounded down by integer division, e.g. Left 10 and Right 21 give
				// 15.
				int width = widths[CurrentStep-1];
				int height = heights[CurrentStep-1];
				int centerX = (targetControl.Left+targetControl.Right)/2;
				int centerY = (targetControl.Top+targetControl.Bottom)/2;
				targetControl.Bounds = new Rectangle(centerX-width/2, centerY-height/2, width, height);
			}
		}

		private int direction = 1;
	}
}
