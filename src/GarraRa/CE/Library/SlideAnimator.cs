/*
 * SlideVertically shrinks width from the given value to 0 at fixed height; SlideHorizontally
 * shrinks height from size to 0 at fixed width.
 */
using System.Windows.Forms;

namespace GarraRa.CE.Library
{
	public class SlideAnimator : BoundsAnimator
	{
		public void SlideVertically(Control control, int width,int steps,  MotionKind type)
		{
			AnimateBounds(control, width ,0, control.Height, control.Height, steps, type);
		}

		public void SlideHorizontally(Control control, int size, int steps, MotionKind type)
		{
			AnimateBounds(control, control.Width, control.Width, size, 0, steps, type);
		}
	}

}
