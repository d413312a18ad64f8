/*
 * Measures a wait in Environment.TickCount milliseconds: setting WaitTick stores the start and end
 * ticks, and IsWaitting stays true until the current tick passes the end.
 */
using System;

namespace Ralvanex.NextScreen
{
    public class TimerWait
    {
        public TimerWait()
        {

        }

        //待機状態か調べます。
        public bool IsWaitting()
        {
            // Before WaitTick is ever set, waitTick is 0. The elapsed ticks are taken as a difference,
            // so the wait holds when the tick counter wraps to negative.
            if (this.waitTick > 0 && unchecked(Environment.TickCount - this.startTick) < this.waitTick)
            {
                return true;
            }
            return false;
        }

        private int waitTick;
        private int endTick;
        private int startTick;

        public int WaitTick
        {
            get { return waitTick; }
            set
            {
                this.waitTick = value;
                this.startTick = Environment.TickCount;
                // For example, setting 500 when TickCount is 10000 gives an end tick of 10500.
                this.endTick = startTick + waitTick;
            }
        }
        
        public int StartTick
        {
            get { return startTick; }
        }

        public int EndTick
        {
            get { return endTick; }
        }

        public int CurrentTick
        {
            get { return System.Environment.TickCount; }
        }
    }
}
