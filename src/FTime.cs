/*
 * Measures elapsed milliseconds from Environment.TickCount, counting from construction or from the
 * latest Start or Restart, which behave the same.
 */
using System;

namespace Ralvanex.NextScreen
{
    /// <summary>
    /// millisec単位で時間を計測する．FTime-1.0
    /// </summary>
    public class FTime
    {
        int _startMSec;
        public FTime()
        {
            _startMSec = Environment.TickCount;
        }

        public void Start()
        {
            _startMSec = Environment.TickCount;
        }

        public void Restart()
        {
            _startMSec = Environment.TickCount;
        }

        /// <summary>
        /// 計測開始時点から現在までの時間を取得する
        /// </summary>
        public int Elapsed()
        {
            // Unchecked int subtraction stays correct across TickCount wrapping negative while
            // under about 24.9 days have passed.
            return Environment.TickCount - _startMSec;
        }
    }
}
