// Stand-in for the host editor's API: the host object a plug-in module is handed, its host
// settings and transport, written from what src/ calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Sony.Vegas
{
    public enum SpecialPrefsPathID
    {
        SlideshowPhotos
    }

    /// <summary>
    /// The host's settings, kept in memory for the life of the process; the host program keeps
    /// them in a file between runs.
    /// </summary>
    public class ComInterface
    {
        private readonly Dictionary<SpecialPrefsPathID, string> specialPrefsPaths = new Dictionary<SpecialPrefsPathID, string>();
        private string lastAddPicturesDirectory;
        private bool reduceInterlaceSlideshowEvents;

        internal ComInterface()
        {
        }

        public void GetLastAddPicturesDirectory(out string path)
        {
            path = this.lastAddPicturesDirectory;
        }

        public void SetLastAddPicturesDirectory(string path)
        {
            this.lastAddPicturesDirectory = path;
        }

        /// <summary>
        /// Gives null when the path was never set.
        /// </summary>
        public void GetSpecialPrefsPath(SpecialPrefsPathID id, out string path)
        {
            if (!this.specialPrefsPaths.TryGetValue(id, out path))
            {
                path = null;
            }
        }

        public void SetSpecialPrefsPath(SpecialPrefsPathID id, string path)
        {
            this.specialPrefsPaths[id] = path;
        }

        /// <summary>
        /// This host has no toolbar image lists, so all three are IntPtr.Zero.
        /// </summary>
        public void GetMainToolBarHIL(out IntPtr std, out IntPtr hot, out IntPtr disabled)
        {
            std = IntPtr.Zero;
            hot = IntPtr.Zero;
            disabled = IntPtr.Zero;
        }

        public void GetReduceInterlaceSlideshowEvents(out bool reduce)
        {
            reduce = this.reduceInterlaceSlideshowEvents;
        }

        public void SetReduceInterlaceSlideshowEvents(bool reduce)
        {
            this.reduceInterlaceSlideshowEvents = reduce;
        }
    }

    public class Transport
    {
        private Timecode cursorPosition = new Timecode(0);

        internal Transport()
        {
        }

        public Timecode CursorPosition
        {
            get
            {
                return this.cursorPosition;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.cursorPosition = value;
            }
        }

        /// <summary>
        /// Scrolls the timeline view to the cursor. This host has no timeline view, so there is
        /// nothing to scroll.
        /// </summary>
        public void ViewCursor(bool center)
        {
        }
    }

    public class Vegas
    {
        private static readonly ComInterface TheCom = new ComInterface();

        private readonly Dictionary<string, DockableControl> dockViews = new Dictionary<string, DockableControl>();
        private Form mainWindow;
        private DockableControl resumingView;

        public Vegas(Project project, PlugInNode transitions, string installationDirectory)
        {
            this.Project = project;
            this.Transitions = transitions;
            this.InstallationDirectory = installationDirectory;
            this.Transport = new Transport();
        }

        public static ComInterface COM
        {
            get { return Vegas.TheCom; }
        }

        public Project Project { get; private set; }

        public Transport Transport { get; private set; }

        public PlugInNode Transitions { get; private set; }

        public string InstallationDirectory { get; private set; }

        public CultureInfo AppCultureInfo
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        public Form MainWindow
        {
            get
            {
                return this.mainWindow;
            }
            set
            {
                if (this.mainWindow != null)
                {
                    this.mainWindow.FormClosing -= this.HandleMainWindowClosing;
                    this.mainWindow.FormClosed -= this.HandleMainWindowClosed;
                }
                this.mainWindow = value;
                if (this.mainWindow != null)
                {
                    this.mainWindow.FormClosing += this.HandleMainWindowClosing;
                    this.mainWindow.FormClosed += this.HandleMainWindowClosed;
                }
            }
        }

        /// <summary>
        /// Brings a loaded dock view forward; false when none of that instance name is open.
        /// </summary>
        public bool ActivateDockView(string name)
        {
            DockableControl control;
            if (name == null || !this.dockViews.TryGetValue(name, out control))
            {
                return false;
            }
            if (control.HostWindow == null || control.HostWindow.IsDisposed)
            {
                this.dockViews.Remove(name);
                return false;
            }
            control.HostWindow.BringToFront();
            control.HostWindow.Activate();
            return true;
        }

        /// <summary>
        /// Shows the control in a window of its own with a caption strip at the top, whose button
        /// closes it.
        /// </summary>
        public void LoadDockView(DockableControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (this.ActivateDockView(control.InstanceName))
            {
                throw new InvalidOperationException("A dock view named '" + control.InstanceName + "' is already loaded.");
            }

            Form window = new Form();
            window.Text = control.DisplayName;
            window.StartPosition = FormStartPosition.Manual;
            window.Location = control.DefaultFloatingLocation;
            window.Size = control.HostDefaultSize;
            window.ShowInTaskbar = false;
            if (this.mainWindow != null && !this.mainWindow.IsDisposed)
            {
                window.Owner = this.mainWindow;
            }

            // No window manager draws a caption under a bare X server, so the window has its
            // own strip.
            Label caption = new Label();
            caption.Dock = DockStyle.Top;
            caption.Height = SystemInformation.CaptionHeight;
            caption.Text = control.DisplayName;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            caption.BackColor = SystemColors.ActiveCaption;
            caption.ForeColor = SystemColors.ActiveCaptionText;
            caption.DoubleClick += (sender, e) =>
            {
                CaptionDoubleClickEventArgs args = new CaptionDoubleClickEventArgs();
                args.ControlSize = control.Size;
                control.InvokeCaptionDoubleClick(args);
                window.ClientSize = new Size(args.ControlSize.Width, args.ControlSize.Height + caption.Height);
            };
            // Mono draws no text on a button this low, so the close button is a framed label.
            Label close = new Label();
            close.Dock = DockStyle.Right;
            close.Width = caption.Height + 8;
            close.Text = "X";
            close.TextAlign = ContentAlignment.MiddleCenter;
            close.BorderStyle = BorderStyle.FixedSingle;
            close.BackColor = SystemColors.Control;
            close.ForeColor = SystemColors.ControlText;
            close.Click += (sender, e) => window.Close();
            caption.Controls.Add(close);

            // Docking is laid out from the last control added, so the strip takes the top first
            // and the panel fills what is left.
            control.Dock = DockStyle.Fill;
            window.Controls.Add(control);
            window.Controls.Add(caption);
            control.Host = this;
            control.HostWindow = window;
            this.dockViews[control.InstanceName] = control;
            control.RaiseParentWindowChanged();

            window.FormClosed += (sender, e) =>
            {
                DockableControl loaded;
                if (this.dockViews.TryGetValue(control.InstanceName, out loaded) && loaded == control)
                {
                    this.dockViews.Remove(control.InstanceName);
                }
                control.HostWindow = null;
                control.RaiseClosed();
            };

            window.Show();
            control.InvokeLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Writes the error to standard error and shows it in a message box.
        /// </summary>
        public void ShowError(string message, string details)
        {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(details);
            string text = message + Environment.NewLine + Environment.NewLine + details;
            if (this.mainWindow != null && !this.mainWindow.IsDisposed)
            {
                MessageBox.Show(this.mainWindow, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The host's own folder under the given special folder, created if missing.
        /// </summary>
        public string GetApplicationDataPath(Environment.SpecialFolder folder)
        {
            string path = Path.Combine(Environment.GetFolderPath(folder), "SlideshowHost");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Closes the main window for real after a dock view that cancelled its close is ready.
        /// </summary>
        internal void ResumeCloseAppWindow(DockableControl view)
        {
            if (this.mainWindow == null || this.mainWindow.IsDisposed)
            {
                return;
            }
            this.resumingView = view;
            try
            {
                this.mainWindow.Close();
            }
            finally
            {
                this.resumingView = null;
            }
        }

        private void HandleMainWindowClosing(object sender, FormClosingEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }
            foreach (DockableControl view in new List<DockableControl>(this.dockViews.Values))
            {
                if (view == this.resumingView)
                {
                    continue;
                }
                CancelEventArgs args = new CancelEventArgs();
                view.InvokeAppWindowClosing(args);
                if (args.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void HandleMainWindowClosed(object sender, FormClosedEventArgs e)
        {
            foreach (DockableControl view in new List<DockableControl>(this.dockViews.Values))
            {
                if (view.HostWindow != null && !view.HostWindow.IsDisposed)
                {
                    view.HostWindow.Close();
                }
            }
        }
    }
}
