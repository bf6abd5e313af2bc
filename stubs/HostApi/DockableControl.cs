// Stand-in for the host editor's API: DockableControl, a panel the host shows in a window of
// its own, written from what src/ calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sony.Vegas
{
    public class CaptionDoubleClickEventArgs : EventArgs
    {
        /// <summary>
        /// The panel's size; a handler sets the size the panel should take.
        /// </summary>
        public Size ControlSize { get; set; }
    }

    public class DockableControl : UserControl
    {
        private uint dockWindowID;

        public DockableControl(string instanceName)
        {
            this.InstanceName = instanceName;
        }

        public string InstanceName { get; private set; }

        public virtual string DisplayName
        {
            get { return this.InstanceName; }
        }

        public virtual Point DefaultFloatingLocation
        {
            get { return new Point(100, 100); }
        }

        public virtual uint DockWindowID
        {
            get { return this.dockWindowID; }
            set { this.dockWindowID = value; }
        }

        /// <summary>
        /// Whether the panel asks the host to remember its window between runs (this host
        /// remembers nothing).
        /// </summary>
        public virtual bool PersistDockWindowState
        {
            get { return true; }
        }

        public event EventHandler ParentWindowChanged;

        public event EventHandler Closed;

        /// <summary>
        /// The host that loaded this panel, or null.
        /// </summary>
        internal Vegas Host { get; set; }

        /// <summary>
        /// The window the host shows this panel in, or null.
        /// </summary>
        internal Form HostWindow { get; set; }

        internal Size HostDefaultSize
        {
            get { return this.DefaultSize; }
        }

        /// <summary>
        /// Called by the host after the panel's window is shown.
        /// </summary>
        protected virtual void OnLoaded(EventArgs args)
        {
        }

        /// <summary>
        /// Called by the host when its main window is about to close; setting args.Cancel keeps
        /// it open until ResumeCloseAppWindow is called.
        /// </summary>
        protected virtual void OnAppWindowClosing(CancelEventArgs args)
        {
            this.OnClosing(args);
        }

        protected virtual void OnClosing(CancelEventArgs args)
        {
        }

        protected virtual void OnCaptionDoubleClick(CaptionDoubleClickEventArgs args)
        {
        }

        /// <summary>
        /// Closes the host's main window after this panel cancelled its close, without asking
        /// this panel again.
        /// </summary>
        protected void ResumeCloseAppWindow(CancelEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            args.Cancel = false;
            if (this.Host != null)
            {
                this.Host.ResumeCloseAppWindow(this);
            }
        }

        /// <summary>
        /// Activates the host's main window.
        /// </summary>
        protected void SetFocusToMainTrackView()
        {
            if (this.Host != null && this.Host.MainWindow != null && !this.Host.MainWindow.IsDisposed)
            {
                this.Host.MainWindow.Activate();
            }
        }

        /// <summary>
        /// Brings the panel's window to the front.
        /// </summary>
        protected void BringToTop()
        {
            Form window = this.HostWindow ?? this.FindForm();
            if (window != null && !window.IsDisposed)
            {
                window.BringToFront();
                window.Activate();
            }
        }

        internal void InvokeLoaded(EventArgs args)
        {
            this.OnLoaded(args);
        }

        internal void InvokeAppWindowClosing(CancelEventArgs args)
        {
            this.OnAppWindowClosing(args);
        }

        internal void InvokeCaptionDoubleClick(CaptionDoubleClickEventArgs args)
        {
            this.OnCaptionDoubleClick(args);
        }

        internal void RaiseParentWindowChanged()
        {
            EventHandler handler = this.ParentWindowChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal void RaiseClosed()
        {
            EventHandler handler = this.Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
