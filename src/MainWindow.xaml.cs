/*
 * A transparent clock window that hosts the WPFClock control and adds a tray icon with Exit and
 * About items. If another process with the same name is already running, the constructor exits
 * before any UI is built. Menu handlers change the control's seconds, 24-hour, zoom and colour
 * settings. They keep each pair of check items (EnableTopMost/DisableTopMost, Military/Standard)
 * so that only one item of the pair is checked. The constructor starts the clock's background
 * thread. Exit_Child, Window_Closing and exitClicked each stop that thread before the window goes
 * away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;


namespace SolleRen
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// SetWindowPos flags that keep the current size and position, so the call changes only the
        /// Z-order.
        /// </summary>
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        /// <summary>
        /// Passing a handle of -1 as the insert-after window puts the window in the topmost band,
        /// above all non-topmost windows.
        /// </summary>
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

        private static readonly string AppName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
        /// <summary>
        /// This is a named system mutex, so any process that opens the same assembly name sees the
        /// same object. It is created without taking ownership.
        /// </summary>
        private static Mutex mutex = new Mutex(false, AppName);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// WindowInteropHelper.Handle is IntPtr.Zero until the native window exists, so this only
        /// has an effect once the window has been created.
        /// </summary>
        static void AlwaysOnTop(Window aWindow)
        {
            IntPtr hWnd = new WindowInteropHelper(aWindow).Handle;
            SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);
        }
        private Dictionary<string, string> hash = new Dictionary<string, string>();
        /// <summary>
        /// This flag only sets the check marks. The control's own TwentyFourHour flag also starts
        /// as true, so the two agree at startup.
        /// </summary>
        private bool bMilitaryTime = true;


        /// <summary>
        /// Mirrors Window.Topmost. The two are always written together by the constructor and the
        /// EnableTopMost/DisableTopMost handlers.
        /// </summary>
        private bool bTopMost = false;
        private System.Windows.Forms.NotifyIcon ni = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// Holds the current About window, or null. About_Child replaces it whenever it is not
        /// visible.
        /// </summary>
        private XWindowAboutDemo myAbout = null;
        private System.Windows.Forms.ContextMenu aContextMenu;

        public MainWindow()
        {

            // Counts every process with this executable's name, including this one. A count above
            // 1 means another copy is running, so this one exits with code 0 before
            // InitializeComponent runs.
            if (System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                this.Close();
                System.Environment.Exit(0);
                return;
            }

            // Must run before the lines below, because WPFClock, the menu items and FaceRing are
            // created by the XAML here.
            this.InitializeComponent();
            this.WPFClock.Start();
            
            // Transparent background
            this.Background = System.Windows.Media.Brushes.Transparent;
            this.Topmost = bTopMost;
            if (bTopMost)
            {
                this.EnableTopMost.IsChecked = true;
                this.DisableTopMost.IsChecked = false;

            }
            else
            {
                this.EnableTopMost.IsChecked = false;
                this.DisableTopMost.IsChecked = true;

            }


            if (bMilitaryTime)
            {
                this.Military.IsChecked = true;
                this.Standard.IsChecked = false;

            }
            else
            {

                this.Military.IsChecked = false;
                this.Standard.IsChecked = true;

            }


            ni.Text = "SolleRen";
            // Uses the icon associated with the running executable's file as the tray icon.
            ni.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetExecutingAssembly().Location);


            // A right-click menu on the tray icon. Its Exit and About items call the two FormIcon
            // handlers below.
            aContextMenu = new System.Windows.Forms.ContextMenu();

            aContextMenu.MenuItems.Add("Exit", new EventHandler(Exit_Child));
            aContextMenu.MenuItems.Add("About", new EventHandler(About_Child));


            ni.ContextMenu = aContextMenu;
            ni.Visible = true;
           
        }
        #region "FormIcon Events"
        /// <summary>
        /// Creates an About window if none exists. If the window is not visible, it closes it and
        /// shows a fresh one, because a WPF Window cannot be shown again after Close. On the first
        /// click a new window is created, found not visible, and replaced by one that is shown. A
        /// click while it is open does nothing. Any exception is swallowed.
        /// </summary>
        private void About_Child(object sender, System.EventArgs e)
        {
            try
            {
                if (myAbout == null)
                    myAbout = new XWindowAboutDemo();
                if (myAbout.IsVisible == false)
                {
                    if (myAbout != null)
                    {
                        myAbout.Close();
                        myAbout = null;
                    }
                    myAbout = new XWindowAboutDemo();
                    myAbout.Show();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Stops the clock thread, removes the tray icon and closes the About window, then closes
        /// this window. Closing raises Window_Closing, which repeats those steps inside its own
        /// try.
        /// </summary>
        private void Exit_Child(object sender, System.EventArgs e)
        {
            try
            {
                WPFClock.Stop();
                ni.Dispose();
                if (myAbout != null)
                {
                    myAbout.Close();
                   
                }
                this.Close();
                
            }
            catch
            { }
        }
        #endregion
        /// <summary>
        /// Hides the taskbar button after load, so the tray icon is the only entry point besides
        /// the window itself.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           this.ShowInTaskbar = false;
        }

        /// <summary>
        /// Leaves e.Cancel untouched, so the close always goes ahead. Failures during cleanup are
        /// ignored.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                WPFClock.Stop();
                ni.Dispose();
                if (myAbout != null)
                {
                    myAbout.Close();
                    
                }
            }
            catch
            { }
        }

        private void exitClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                WPFClock.Stop();
            }
            catch
            { }
            this.Close();
        }

        /// <summary>
        /// The worker thread reads this flag on its next tick, so the display changes within about
        /// a second.
        /// </summary>
        private void ShowSecond_Click(object sender, RoutedEventArgs e)
        {
            WPFClock.ShowSeconds = true;
        }

        private void HideSecond_Click(object sender, RoutedEventArgs e)
        {
            WPFClock.ShowSeconds = false;
        }

        /// <summary>
        /// The WinForms ColorDialog returns a System.Drawing.Color, so its four channels are copied
        /// into a WPF Color. Cancelling the dialog changes nothing.
        /// </summary>
        private void SetColor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
                cd.AllowFullOpen = true;
                cd.ShowHelp = true;
                if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A new Color starts with all channels at 0, so alpha must be copied too, or
                    // the brush would be fully transparent.
                    System.Windows.Media.Color nC = new System.Windows.Media.Color();
                    nC.A = cd.Color.A;
                    nC.B = cd.Color.B;
                    nC.G = cd.Color.G;
                    nC.R = cd.Color.R;
                    SolidColorBrush newColor = new SolidColorBrush(nC);
                    // The CtrlColor setter also redraws the control's underline in the new brush.
                    // FaceRing's stroke gets the same brush.
                    WPFClock.CtrlColor = newColor;
                    this.FaceRing.Stroke = newColor;
                }
            }
            catch
            {
            
            }
            
        }

        /// <summary>
        /// Flips the control's Zoom. Its setter resizes the labels and the underline each time.
        /// </summary>
        private void Zoom_Click(object sender, RoutedEventArgs e)
        {
            if (WPFClock.Zoom)
            {
                WPFClock.Zoom = false;
            }
            else
            {
                WPFClock.Zoom = true;
            }
        }

        /// <summary>
        /// Takes effect on the worker's next tick. For example, 14:05 shows as 14:05 here and as
        /// 02:05 under Standard, with no AM/PM marker.
        /// </summary>
        private void Military_Click(object sender, RoutedEventArgs e)
        {
            WPFClock.TwentyFourHour=true;
            this.Military.IsChecked = true;
            this.Standard.IsChecked = false;
        }

        private void Standard_Click(object sender, RoutedEventArgs e)
        {
            WPFClock.TwentyFourHour = false;
            this.Military.IsChecked = false;
            this.Standard.IsChecked = true;
        }

        /// <summary>
        /// Lets the user drag the window by its face. DragMove must be called while the left button
        /// is pressed, which this event guarantees.
        /// </summary>
        private void Face_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void EnableTopMost_Click(object sender, RoutedEventArgs e)
        {
            this.bTopMost = true;
            this.Topmost = true;
            this.EnableTopMost.IsChecked = true;
            this.DisableTopMost.IsChecked = false;

        }

        private void DisableTopMost_Click(object sender, RoutedEventArgs e)
        {
            this.bTopMost = false;
            this.Topmost = false;
            this.EnableTopMost.IsChecked = false;
            this.DisableTopMost.IsChecked = true;
        }

        /// <summary>
        /// Process.Start opens the address through the shell. Only the one listed Win32Exception
        /// error code shows a message; other Win32Exceptions are swallowed, and any other exception
        /// is shown to the user.
        /// </summary>
        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            string targetURL = "http://www.clockvendor.example/IXMEBEXClock/ClockPurchase.html";
            try
            {
                System.Diagnostics.Process.Start(targetURL);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }

        /// <summary>
        /// Uses the same launch and error handling as Purchase_Click, with a different address.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            string targetURL = "http://www.clockvendor.example/IXMEBEXClock/Documentation/ClockHelp.html";
            try
            {
                System.Diagnostics.Process.Start(targetURL);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }
    }
}
