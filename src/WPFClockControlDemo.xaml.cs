/*
 * A user control that shows the time, day name and date in three labels, refreshed about once a
 * second by a background thread. Start creates four ManualResetEvents and the thread. thrdFunc
 * waits on those events: index 0 (initially set) means tick, 1 means exit, 2 means resume by
 * setting 0 again, and 3 does nothing. Setters take clockLock when changing the flags the thread
 * reads. The thread builds the strings itself and hands each label write to the UI thread through
 * a delegate with Dispatcher.Invoke. Stop clears 0, sets 1 and waits up to 1.1 seconds for the
 * thread to finish.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Threading;

namespace SolleRen
{
    public partial class WPFClockControlDemo : UserControl
    {
      
        /// <summary>
        /// Delegate type for the parameterless UI callbacks passed to Dispatcher.Invoke.
        /// </summary>
        public delegate void updateTIMElbl();
        private Label clockLabel;
        public updateTIMElbl timeDel;
        /// <summary>
        /// The lock is static, so it is shared by every instance of this control, not held per
        /// control.
        /// </summary>
        private static readonly object clockLock = new object();
        /// <summary>
        /// Written by the worker thread and read by UpdateTIMElbl on the UI thread.
        /// Dispatcher.Invoke waits for the callback, so each tick's write finishes before the read.
        /// </summary>
        private string timeString = "0";
        /// <summary>
        /// The layout margin saved at construction. Zoom restores it and also uses it as the base
        /// for the zoomed-out offset.
        /// </summary>
        private Thickness clockMargin;


        public delegate void updateDAYlbl();
        public updateDAYlbl dayDel;
        private string dayString = string.Empty;
        private Label dayLabel;


        public delegate void updateDATElbl();
        public updateDATElbl dateDel;
        private string dateString = "0";
        private Thickness dateMargin;
        private Label dateLabel;

        private bool showseconds = false;
        private bool bTwentyFour = true;
        
        /// <summary>
        /// A single underline element, reused and moved by UpdateLine rather than recreated.
        /// </summary>
        private Line line = new Line();
        
        /// <summary>
        /// True selects the large layout. The constructor draws the underline for this initial
        /// value.
        /// </summary>
        private bool showZoom = true;
        private Thread thrd = null;
        /// <summary>
        /// Event indices are 0 tick, 1 exit, 2 resume and 3 no-op. Start replaces this array with
        /// fresh events.
        /// </summary>
        private ManualResetEvent[] workerEvents = new ManualResetEvent[4];
        public WPFClockControlDemo()
        { 
            // Caches the labels and their margins once InitializeComponent has created them, so
            // Zoom can restore the original layout later.
            this.InitializeComponent();
            this.timeDel = new updateTIMElbl(this.UpdateTIMElbl);
            this.clockLabel = this.LBL_CLOCK;
            this.dayDel = new updateDAYlbl(this.UpdateDAYlbl);
            this.dayLabel = this.LBL_DAY;
            this.dateDel = new updateDATElbl(this.UpdateDATElbl);
            this.dateLabel = this.LBL_DATE;
            this.clockMargin = this.LBL_CLOCK.Margin;
            this.dateMargin= LBL_DATE.Margin;
            UpdateLine(showZoom);
           
        }

        /// <summary>
        /// The getter casts LBL_DAY's Foreground and throws if that brush is not a SolidColorBrush.
        /// The setter colours all three labels and redraws the underline so it picks up the same
        /// brush.
        /// </summary>
        public System.Windows.Media.SolidColorBrush CtrlColor
        {
            get
            {
                return (System.Windows.Media.SolidColorBrush)this.LBL_DAY.Foreground;
            }
            set
            {
                this.LBL_DAY.Foreground = value;
                this.LBL_DATE.Foreground = value;
                this.LBL_CLOCK.Foreground = value;
                UpdateLine(showZoom);
            }
        }
        /// <summary>
        /// Draws a 3-pixel horizontal line at y equal to LBL_CLOCK.Height, from x=0 to the label's
        /// full width, or width/1.3 when zoomed out (a width of 260 gives 200). It is removed
        /// before being added because adding an element that already has a parent throws, so the
        /// grid keeps a single copy.
        /// </summary>
        private void UpdateLine(bool showZoom)
        {
            try
            {

                line.Stroke = LBL_CLOCK.Foreground;
                line.StrokeThickness = 3;
                line.X1 = 0;
                if (showZoom)
                {
                    line.X2 = LBL_CLOCK.Width;
                }
                else
                {
                    line.X2 = LBL_CLOCK.Width / 1.3;
                }

                line.Y1 = LBL_CLOCK.Height;
                line.Y2 = LBL_CLOCK.Height;
                clockgrid.Children.Remove(line);
                clockgrid.Children.Add(line);
            }
            catch { }
        }
        /// <summary>
        /// The getter reads without the lock. Only the setter synchronises with the worker's
        /// snapshot.
        /// </summary>
        public bool ShowSeconds
        {
            get
            {
                return this.showseconds;
            }
            set
            {
                lock (clockLock)
                {
                    this.showseconds = value;
                }

            }
        }

        public bool TwentyFourHour
        {
            get
            {
                return this.bTwentyFour;
            }
            set
            {
                lock (clockLock)
                {
                    this.bTwentyFour = value;
                }
            }
        }
        /// <summary>
        /// Runs on the caller's thread and touches the labels directly, so it must be called from
        /// the UI thread. Zooming out halves the clock font from 48 to 24, shrinks the day and date
        /// fonts, and shortens the underline.
        /// </summary>
        public bool Zoom
        {
            get
            {
                return showZoom;
            }
            set
            {
                try
                {
                    lock (clockLock)
                    {
                        showZoom = value;
                        UpdateLine(showZoom);
                        if (showZoom)
                        {
                            this.LBL_CLOCK.FontSize = 48;
                            this.LBL_DAY.FontSize = 22;
                            this.LBL_DATE.FontSize = 14;
                            LBL_CLOCK.Margin = clockMargin;
                            LBL_DATE.Margin = dateMargin;
                            
                        }
                        else
                        {
                            this.LBL_CLOCK.FontSize = 24;
                            // Both offsets use the saved margins.
                            LBL_CLOCK.Margin = new Thickness(clockMargin.Left, clockMargin.Top + 25, clockMargin.Right, clockMargin.Bottom);
                            
                            this.LBL_DAY.FontSize = 14;
                            this.LBL_DATE.FontSize = 10;
                            // The date moves up 10 while the clock moves down 25, closing the gap
                            // left by the smaller clock font.
                            LBL_DATE.Margin = new Thickness(dateMargin.Left, dateMargin.Top - 10, dateMargin.Right, dateMargin.Bottom);

                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs on the UI thread through timeDel and copies the last string the worker built.
        /// </summary>
        private void UpdateTIMElbl()
        {
            this.clockLabel.Content = this.timeString;
        }

        private void UpdateDAYlbl()
        {
            this.dayLabel.Content = this.dayString;
        }

        private void UpdateDATElbl()
        {
            this.dateLabel.Content = this.dateString;
        }

        /// <summary>
        /// Event 0 starts set, so the loop ticks at once. The thread is a background thread, so it
        /// does not keep the process alive. Exceptions here are swallowed.
        /// </summary>
        public void Start()
        {
            try
            {
                workerEvents = new ManualResetEvent[4];
                workerEvents[0] = new ManualResetEvent(true);
                workerEvents[1] = new ManualResetEvent(false);
                workerEvents[2] = new ManualResetEvent(false);
                workerEvents[3] = new ManualResetEvent(false);
                thrd = new Thread(new ThreadStart(thrdFunc));
                thrd.IsBackground = true;
                thrd.Start();
            }
            catch { }
        }
        /// <summary>
        /// Event 0 is reset before 1 is set because WaitAny returns the lowest signalled index, so
        /// a set event 0 would keep winning. The 1100 ms join covers the worker's 1000 ms sleep.
        /// Calling Stop before Start throws inside the try and does nothing.
        /// </summary>
        public void Stop()
        {
            try
            {
                workerEvents[0].Reset();
                workerEvents[1].Set();
                thrd.Join(1100);
                thrd.Abort();
                foreach (ManualResetEvent ev in workerEvents)
                    ev.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Loops until event 1 is signalled. Any exception in one iteration is swallowed and the
        /// loop continues.
        /// </summary>
        public void thrdFunc()
        {
            while (true)
            {
                try
                {
                    // While event 0 stays set, this returns immediately every time, so the pace
                    // comes from the one-second Sleep below.
                    int whichEvent = ManualResetEvent.WaitAny(workerEvents);
                    switch (whichEvent)
                    {
                        //WaitOneEvent
                        case 0:
                            // Copies both flags under the lock so one tick uses a consistent pair,
                            // even if a setter runs meanwhile.
                            bool bSec = true;
                            bool bFour = true;
                            lock (clockLock)
                            {
                                bSec = showseconds;
                                bFour = bTwentyFour;
                            }
                            // With seconds the format has one leading space, and without seconds
                            // it has two (for example " 14:05:09" or "  14:05"). The hh forms give
                            // 12-hour time with no AM/PM marker.
                            if (bSec) // hour seconds
                            {
                                if (bFour)
                                {
                                    this.timeString = DateTime.Now.ToString(" HH:mm:ss");
                                }
                                else
                                {
                                    this.timeString = DateTime.Now.ToString(" hh:mm:ss");
                                }
                            }
                            else
                            {
                                if (bFour)
                                {
                                    this.timeString = DateTime.Now.ToString("  HH:mm");
                                }
                                else
                                {
                                    this.timeString = DateTime.Now.ToString("  hh:mm");
                                }
                            }
                            
                            // Invoke blocks until the UI thread has run the callback. The time
                            // label is therefore updated before the date and day strings are
                            // built.
                            this.LBL_CLOCK.Dispatcher.Invoke(this.timeDel, new object[0]);
                            // Both helpers read showZoom and showseconds directly, without
                            // clockLock.
                            this.getDateString();
                            this.getDayString();
                            this.LBL_DAY.Dispatcher.Invoke(this.dayDel, new object[0]);
                            this.LBL_DATE.Dispatcher.Invoke(this.dateDel, new object[0]);
                            
                            // Each tick takes one second plus the work done, which is why Stop
                            // waits 1100 ms.
                            Thread.Sleep(1000);
                            break;
                        //ExitEvent
                        case 1:
                            return;
                        //ResumeEvent
                        case 2:
                            // Clears event 2 so that resume is handled once, then sets 0 so the
                            // loop goes back to ticking.
                            this.workerEvents[2].Reset();
                            this.workerEvents[0].Set();
                            break;
                        // Does nothing. Because the events are manual-reset, a signalled event 3
                        // would stay set until someone resets it.
                        case 3:
                            {
                                break;
                            }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Left-pads the date with spaces, the number chosen from the day name's length and the
        /// zoom and seconds flags, then appends it. For example, Monday has 6 letters, so with zoom
        /// and seconds on there are 7 spaces before the date.
        /// </summary>
        private void getDateString()
        {
            // DayOfWeek enum names are English and 6 to 9 letters long (Monday 6, Tuesday 7,
            // Thursday 8, Wednesday 9), so every day hits one of the cases below.
            string s = DateTime.Now.DayOfWeek.ToString();
            try
            {
                int nOffset = 0;
                switch (s.Length)
                {
                    case 6:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 7;
                            else
                                nOffset = 5;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 1;
                        }
                        break;
                    case 7:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 8;
                            else
                                nOffset = 5;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 4;
                            else
                                nOffset = 1;
                        }
                        break;
                    case 8:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 6;
                            else
                                nOffset = 4;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 0;
                        }
                        break;
                    case 9:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 8;
                            else
                                nOffset = 6;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 2;
                            else
                                nOffset = 2;
                        }
                        break;
                }

                dateString = string.Empty;
                for (int i = 0; i < nOffset; i++)
                {
                    dateString += " ";
                }
                // The "MMM dd,yyyy" format gives an abbreviated month name in the current culture,
                // a two-digit day, a comma, and a four-digit year, with no space after the comma.
                dateString += DateTime.Now.ToString("MMM dd,yyyy");
            }
            catch
            { }
        }
        /// <summary>
        /// Pads the day name itself using its own table of offsets. For example, Wednesday with
        /// zoom on and seconds off gets 1 space, and Wednesday with zoom off gets none.
        /// </summary>
        private void getDayString()
        {
            string s = DateTime.Now.DayOfWeek.ToString();
            try
            {
                int nOffset = 0;
                switch (s.Length)
                {
                    case 6:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 5;
                            else
                                nOffset = 4;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 2;
                        }
                        break;
                    case 7:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 5;
                            else
                                nOffset = 3;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 1;
                        }
                        break;
                    case 8:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 2;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 2;
                            else
                                nOffset = 0;
                        }
                        break;
                    case 9:
                        if (showZoom)
                        {
                            if (showseconds)
                                nOffset = 3;
                            else
                                nOffset = 1;
                        }
                        else
                        {
                            if (showseconds)
                                nOffset = 0;
                            else
                                nOffset = 0;
                        }
                        break;
                }

                // Rebuilt from empty on every tick, so the padding never accumulates.
                dayString = string.Empty;
                for (int i = 0; i < nOffset; i++)
                {
                    dayString += " ";
                }
                dayString += s;
            }
            catch
            { }
        }
    }
}
