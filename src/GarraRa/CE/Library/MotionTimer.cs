/*
 * Serves as a base for objects that change a Windows Forms control in steps driven by a Windows
 * Forms timer. Each Tick runs the subclass's TimerEventProcessor, which can raise
 * StateChangedEvent through TriggerEvent. Start, Stop and Interval act directly on the shared
 * timer. Precalculate gives subclasses a table of intermediate positions between two values,
 * spaced evenly or by squared weights.
 */
namespace GarraRa.CE.Library
{
    public abstract class MotionTimer
    {
        protected System.Windows.Forms.Control targetControl;
        protected int StepCount;
        protected int CurrentStep;

        /// <summary>
        /// Created with the instance and wired to TimerEventProcessor in the constructor; ticks
        /// arrive through the message loop of the thread that created the instance.
        /// </summary>
        protected System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public MotionTimer()
        {
            timer.Tick += new System.EventHandler(
                    TimerEventProcessor);
        }

        protected abstract void TimerEventProcessor(
                object sender , System.EventArgs e);

        public event ObjectCallback StateChangedEvent;

        protected void TriggerEvent()
        {
            if(StateChangedEvent != null)
                StateChangedEvent(this);
        }

        /// <summary>
        /// Milliseconds; the Windows Forms timer rejects values below 1.
        /// </summary>
        public int  Interval
        {
            get
            {
                return timer.Interval;
            }

            set
            {
                timer.Interval = value;
            }
        }

        public void Start()
        {
            timer.Enabled = true;
        }

        public void Stop()
        {
            timer.Enabled = false;
        }

        public bool Stopped
        {
            get
            {
                return !(timer.Enabled);
            }
        }

        public System.Windows.Forms.Control DestinationControl
        {
            get
            {
                return targetControl;
            }
            
            set
            {
                targetControl = value;
            }
        }

        /// <summary>
        /// Returns steps cumulative positions, each being start plus (end - start) times the
        /// running weight total over the full total, using integer division. Example with start 0,
        /// end 100, steps 4: uniform gives 25, 50, 75, 100; Accelerated weights 16, 9, 4, 1 give
        /// 53, 83, 96, 100; any other kind weights 1, 4, 9, 16 and gives 3, 16, 46, 100. steps must
        /// be at least 1 (zero fails on the final index), and (end - start) * weightSum must fit in
        /// an int.
        /// </summary>
        protected static int[] Precalculate(
                int start, int end, int steps, MotionKind type)
        {
            int[] buffer = new int[steps];
            int weightSum = 0;
            int factor = 0;

            if (MotionKind.UniformMotion == type)
            {
                weightSum = steps;
            }
            else
            {
                for(int i = 1; i <= steps; i++)
                {
                    weightSum += i * i; 
                }
            }

            for(int i = 1; i <= steps; i++)
            {
                int weight;

                switch(type)
                {
                    case MotionKind.UniformMotion:
                        weight = 1;
                        break;

                    case MotionKind.Accelerated:
                        weight = (steps + 1 - i) * (steps + 1 - i);
                        break;

                    default:
                        weight = i * i;
                        break;
                }

                factor += weight;
                buffer[i - 1] = (end - start) * factor / weightSum 
                    + start;
            }

            //
            // Make sure that the beak pixel is drawn
            //
            buffer[steps - 1] = end;

            return buffer;
        }
    }
}
