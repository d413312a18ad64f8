/*
 * Holds a time of day as hour, minute and second plus total minutes since midnight. Setting Hour
 * or Min recomputes LongMin, and setting LongMin splits it back, so the two views stay in step;
 * Sec is independent.
 */
using System.Drawing;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public class ScheduleTime
    {
        private int hour, min, sec, longMin;

        public ScheduleTime()
        {
            hour = 0;
            min = 0;
            sec = 0;
            longMin = 0;
        }

        /// <summary>
        /// One vertical pixel below the background's top equals one minute, so an offset of 130
        /// gives 2:10. Offsets above the top become 0:00, and 1440 or more become 23:59. A small
        /// negative offset such as -30 gives h 0 and m -30, which the minute clamp turns into 0.
        /// </summary>
        public void SetFromCursorPos(Point cursorPos, Point backGroundPos)
        {
            int h, m;
            h = (cursorPos.Y - backGroundPos.Y) / 60;
            m = (cursorPos.Y - backGroundPos.Y) % 60;
            if (h < 0)
            {
                h = 0;
            }
            else if (h > 23)
            {
                h = 23;
                m = 59;
            }
            if (m < 0)
            {
                m = 0;
            }
            else if (m > 59)
            {
                m = 59;
            }
            this.Hour = h;
            this.Min = m;
        }

        private void SetLongMin()
        {
            longMin = hour * 60 + min;
        }

        public int LongMin
        {
            get
            {
                return longMin;
            }
            set
            {
                longMin = value;
                try
                {
                    // No clamping here: 1500 becomes hour 25, minute 0.
                    hour = longMin / 60;
                    min = longMin % 60;
                }
                catch
                {
                }
            }
        }
        
        public int Hour
        {
            get
            {
                return hour;
            }
            set
            {
                hour = value;
                SetLongMin();
            }
        }

        public int Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
                SetLongMin();
            }
        }

        public int Sec
        {
            get
            {
                return sec;
            }
            set
            {
                sec = value;
            }
        }
    }
}
