/*
 * Checks the motion helpers by running their timers on the test thread through the message loop.
 * The Paths subclass reaches the precalculated step values directly. The animator tests check
 * where a control ends up and how often the state-changed event fires. The bounds and slide tests
 * stop their animator from inside the event, so the bounds they record are the final ones.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.CE.Library;
using Xunit;

namespace CardTestLibrary.Tests
{
    public class AnimatorTests
    {
        /// <summary>Pumps the message loop until the condition holds or the seconds pass.</summary>
        static void PumpUntil(Func<bool> done, double seconds = 2)
        {
            // The deadline is taken from the wall clock, so a missing event makes the loop give up
            // and the following assert fail rather than hang the test.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
        }

        /// <summary>Reaches MotionTimer's precalculated paths.</summary>
        class Paths : MotionTimer
        {
            /// <summary>
            /// Precalculate is reached through a derived class, and the tick handler is overridden
            /// with an empty body so this class does nothing on a tick.
            /// </summary>
            public static int[] Of(int start, int end, int steps, MotionKind kind) { return Precalculate(start, end, steps, kind); }
            protected override void TimerEventProcessor(object sender, EventArgs e) { }
        }

        /// <summary>
        /// Each path has one value per step, and its last value is the end value. Uniform motion
        /// from 0 to 9 in 3 steps moves 3 each step, accelerated motion puts the large moves first
        /// (9, 13, 14), and stationary motion puts them last (1, 5, 14).
        /// </summary>
        [Theory]
        [InlineData(MotionKind.UniformMotion, 0, 9, new[] { 3, 6, 9 })]
        [InlineData(MotionKind.Accelerated, 0, 14, new[] { 9, 13, 14 })]
        [InlineData(MotionKind.Stationary, 0, 14, new[] { 1, 5, 14 })]
        public void PathsEndAtTheEndValue(MotionKind kind, int start, int end, int[] path)
        {
            Assert.Equal(path, Paths.Of(start, end, path.Length, kind));
        }

        [Fact]
        public void MoveAnimatorMovesTheCentreToTheEndAndStops()
        {
            var control = new Panel { Size = new Size(20, 10) };
            var animator = new MoveAnimator { Interval = 10 };
            int raised = 0;
            animator.StateChangedEvent += value => raised++;
            // The coordinates are centres. On a 20×10 panel the start centre (10, 20) puts the
            // location at (0, 15) before any tick, and the end centre (110, 70) gives (100, 65).
            animator.Move(control, 10, 20, 110, 70, 5, MotionKind.Accelerated);
            Assert.Equal(new Point(0, 15), control.Location);

            PumpUntil(() => raised > 0);
            // The extra 0.2 s of ticks shows that the event fires only once and that no later tick
            // moves the panel.
            PumpUntil(() => false, 0.2);
            Assert.Equal(1, raised);
            Assert.True(animator.Stopped);
            Assert.Equal(new Point(100, 65), control.Location);
        }

        /// <summary>Starts the animation and returns the control's bounds when the event is raised.</summary>
        static Rectangle? BoundsWhenRaised(BoundsAnimator animator, Control control, Action start)
        {
            Rectangle? reached = null;
            animator.Interval = 10;
            // Stopping inside the handler keeps any later tick from changing the bounds after they
            // are recorded.
            animator.StateChangedEvent += value => { reached = control.Bounds; animator.Stop(); };
            start();
            PumpUntil(() => reached != null);
            return reached;
        }

        [Fact]
        public void BoundsAnimatorReachesTheEndSizeAroundTheCentre()
        {
            var control = new Panel { Bounds = new Rectangle(0, 0, 100, 50) };
            var animator = new BoundsAnimator();
            // The 100×50 panel has its centre at (50, 25). Shrinking it to 20×10 about that centre
            // gives a location of (40, 20).
            Assert.Equal(new Rectangle(40, 20, 20, 10), BoundsWhenRaised(animator, control,
                () => animator.AnimateBounds(control, 100, 20, 50, 10, 4, MotionKind.UniformMotion)));
        }

        [Fact]
        public void SlideReachesItsEndSize()
        {
            var control = new Panel { Bounds = new Rectangle(0, 0, 60, 40) };
            var animator = new SlideAnimator();
            // After the slide the width is still 60 and the height has reached 0.
            Assert.Equal(new Size(60, 0), BoundsWhenRaised(animator, control,
                () => animator.SlideHorizontally(control, 60, 4, MotionKind.UniformMotion)).Value.Size);
        }
    }
}
