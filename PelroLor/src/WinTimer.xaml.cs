/*
 * Shows a small window near the top-right corner of the primary screen that displays the current
 * time, refreshed once per second by a Windows Forms timer that is stopped when the window closes.
 * The Day, Hour, Minute and Second properties carry over into the next unit, but the tick handler
 * reads the system clock and does not use them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WForms = System.Windows.Forms;

namespace PelroLor
{
    /// <summary>
    /// WinTimer.xaml 的交互逻辑
    /// </summary>
    public partial class WinTimer : Window
    {
        WForms.Timer timer;
        double day, hour, minute, second;
        double Day
        {
            get { return day; }
            set
            {
                day = value;
            }
        }

        double Hour
        {
            get { return hour; }
            set
            {
                hour = value;
                if (hour >= 24)
                {
                    hour = 0;
                    ++Day;
                }
            }
        }

        double Minute
        {
            get { return minute; }
            set
            {
                minute = value;
                if (minute >= 60)
                {
                    minute = 0;
                    ++Hour;
                }
            }
        }

        double Second
        {
            get { return second; }
            set
            {
                second = value;
                if (second >= 60)
                {
                    second = 0;
                    // Example: with Second at 59, incrementing gives 60, which resets it to 0 and
                    // adds one minute, carrying into Hour at 60 minutes.
                    ++Minute;
                }
            }
        }

        public WinTimer()
        {
            InitializeComponent();
            this.Top = 5;
            // Leaves a 5-pixel margin from the top and right edges of the primary screen.
            this.Left = SystemParameters.FullPrimaryScreenWidth - this.Width - 5;
            timer = new WForms.Timer();
            // A Windows Forms timer raises Tick on the UI thread, so the handler can set the label
            // directly.
            timer.Interval = 1000;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            var t = DateTime.Now;
            labelTime.Content = string.Format("{0:00}:{1:00}:{2:00}", t.Hour, t.Minute, t.Second);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stopping the timer here ends the ticks that would otherwise keep updating the label
            // after the window closes.
            timer.Stop();
        }
    }
}
