/*
 * Borderless, opaque form serving as a base for viewer screens. Subclasses override Start and a
 * ScreenManager overload, which runs either on a Windows Forms timer from InitializeTimer or on a
 * background thread from InitializeThread. ThreadFlag and NotMoveEvent wrap their fields in locks
 * so both threads see consistent values, and Stop clears ThreadFlag. When IsCorrectWindowPosition
 * is true, any move after the form is first shown is undone, keeping the window where it appeared.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.ComponentModel;

namespace Ralvanex.NextScreen.NextScreenViewer
{
    public class NsScreen : Form
    {
        protected bool ThreadFlag
        {
            get
            {
                bool flag;
                // ロックして値を取得する
                lock (threadFlagLock)
                {
                    flag = threadFlag;
                }
                return flag;
            }
            set
            {
                lock (threadFlagLock)
                {
                    threadFlag = value;
                }
            }
        }
        public string status;
        public bool sync = false;
        protected Thread thread;
        protected int mainThreadSleep;
        /// <summary>
        /// InitializeThread sets it back to true each time it creates a thread, before that thread
        /// runs.
        /// </summary>
        protected bool threadFlag = true;
        protected object threadFlagLock = new Object();
        protected System.Windows.Forms.Timer timer;
        protected Contents[] contents;
        protected bool screenManagerFlag;
        protected int contentsIndex;
        protected int contentsLength;

        /// <summary>
        /// Milliseconds per refresh, set by SetVRefresh; the default 16 is about 60 per second.
        /// </summary>
        protected int vRefreshTick = 16;

        protected bool isCorrectWindowPosition = false;
        public bool IsCorrectWindowPosition
        {
            get
            {
                return isCorrectWindowPosition;
            }
            set
            {
                isCorrectWindowPosition = value;
            }
        }

        // フラグを lock して Get する protected な property
        protected bool NotMoveEvent
        {
            get
            {
                bool flag;
                lock (lockNotMoveEvent)
                {
                    flag = notMoveEvent;
                }
                return flag;
            }
            set
            {
                lock (lockNotMoveEvent)
                {
                    notMoveEvent = value;
                }
            }
        }
        protected bool notMoveEvent = true;
        protected object lockNotMoveEvent = new Object();

        protected object lockProcMoveEvent = new Object();
        protected Point startedPoint;
        protected NsLog log;

        public NsScreen()
        {
            // Opaque stops Windows Forms from painting the background before OnPaint.
            this.SetStyle(ControlStyles.Opaque, true);
            InitializeComponent();
        }

        public virtual void SetScreenPosition(int x, int y)
        {
            this.Location = new Point(x, y);
        }

        public virtual void SetScreenSize(int width, int height)
        {
            // Size sets the outer bounds and ClientSize the inner area; with no border set in
            // InitializeComponent, they match.
            this.Size = new Size(width, height);
            this.ClientSize = new Size(width, height);
        }

        protected virtual void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NsScreen));
            this.SuspendLayout();
            // 
            // NsScreen
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(200, 200);
            this.ControlBox = false;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "NsScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.Shown += new EventHandler(NsScreen_Shown);
            this.Move += new EventHandler(NsScreen_Move);
        }

        /// <summary>
        /// Shown records the start point and only then clears NotMoveEvent, so moves before the
        /// first show are let through. Setting Left and Top below raises Move again on the same
        /// thread. The lock is re-entrant there and NotMoveEvent is true, so the nested call
        /// returns at once instead of recursing.
        /// </summary>
        protected void NsScreen_Move(object sender, EventArgs e)
        {
            // isCorrectWindowPosition == false のときは画面位置を動かせる（Author）
            if (isCorrectWindowPosition == false)
            {
                return;
            }

            lock (lockProcMoveEvent)
            {
                if (NotMoveEvent == true)
                {
                    return;
                }

                NotMoveEvent = true;

                // 移動しようとしているが、移動を認めず又もとの位置に戻す
                this.Left = startedPoint.X;
                this.Top = startedPoint.Y;

                NotMoveEvent = false;
            }
        }

        protected void NsScreen_Shown(object sender, EventArgs e)
        {
            // この画面の最初の位置を保存しておく
            startedPoint = new Point(this.Left, this.Top);
            NotMoveEvent = false;
        }

        public virtual void Start()
        {
        }

        protected void InitializeTimer(int tick)
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = tick;
            timer.Tick += new EventHandler(this.ScreenManager);
        }

        protected void InitializeThread()
        {
            ThreadStart threadStart = new ThreadStart(this.ScreenManager);
            thread = new Thread(threadStart);
            thread.IsBackground = true;
            threadFlag = true;
        }

        protected virtual void ScreenManager()
        {
        }

        protected virtual void ScreenManager(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns false if Stop throws, for instance when InitializeTimer was never called and
        /// timer is null.
        /// </summary>
        public bool StopTimer()
        {
            try
            {
                timer.Stop();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public void SetVRefresh(int vRefresh)
        {
            if (vRefresh > 0)
            {
                // Integer division: 60 gives 16 ms and 75 gives 13 ms; zero or negative rates fall
                // back to 16.
                vRefreshTick = 1000 / vRefresh;
            }
            else
            {
                vRefreshTick = 16;
            }
        }

        public bool StartTimer()
        {
            try
            {
                timer.Start();
            }
            catch
            {
                return false;
            }

            return true;
        }

		public void Stop()
        {
            ThreadFlag = false;
        }

        public Contents[] Contents
        {
            get
            {
                return contents;
            }
            set
            {
                contents = value;
                // Assigning restarts at the first item; a null array throws NullReferenceException
                // here.
                contentsLength = contents.Length;
                contentsIndex = 0;
            }
        }

        public NsLog Log
        {
            get
            {
                return log;
            }
            set
            {
                log = value;
            }
        }
    }
}
