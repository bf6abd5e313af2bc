/*
 * Hosts the slideshow view inside a dockable window and ties it to a shared mediator. The
 * constructor builds the view, sizes the window from the view's size plus the caption and frame
 * borders, and subscribes to mediator and window events. On load, the view fills the client area
 * and the mediator's load runs before the view is added to Controls. An app-window close whose
 * arguments come back cancelled is remembered, so ReadyToClose can resume it later.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Sony.Vegas.Slideshow
{
    internal class SlideshowDockWnd : DockableControl
    {
        protected const uint IDW_Slideshow = 22;

        private SlideshowView mySlideshowView;

        private SlideshowMediator mySlideshowMediator;

        private System.ComponentModel.CancelEventArgs myAppWindowClosingArgs;

        private Size myDefaultSize = new Size(640, 480);

        private Point myDefaultFloatingLocation = new Point(200, 100);

        private Size defaultContentSize = Size.Empty;

        public SlideshowDockWnd(SlideshowMediator mediator, string instanceName)
            : base(instanceName)
        {
            mySlideshowMediator = mediator;
            mySlideshowMediator.SlideshowCreated += new EventHandler<EventArgs>(HandleSlideshowCreated);

            mySlideshowView = new SlideshowView(mySlideshowMediator);
            defaultContentSize = mySlideshowView.Size;

            // Height adds one caption bar and one frame border: a 400-pixel view with a 20-pixel
            // caption and a 4-pixel border gives 424.
            myDefaultSize.Height = defaultContentSize.Height + SystemInformation.CaptionHeight + SystemInformation.FrameBorderSize.Height;
            // Width counts the frame border on both sides, so a 600-pixel view with 4-pixel
            // borders gives 608.
            myDefaultSize.Width = defaultContentSize.Width + 2 * SystemInformation.FrameBorderSize.Width;
            ParentWindowChanged += new EventHandler(HandleParentWindowChanged);
            Closed += new EventHandler(HandleClosed);
        }

        private void HandleClosed(object sender, EventArgs e)
        {
            mySlideshowView.Closed();
        }

        private void HandleSlideshowCreated(object sender, EventArgs e)
        {
            SetFocusToMainTrackView();
        }

        public override string DisplayName
        {
            get { return SlideshowModule.LRZ("slideshowTitle"); }
        }

        protected override Size DefaultSize
        {
            get { return myDefaultSize; }
        }

        public override Point DefaultFloatingLocation
        {
            get { return myDefaultFloatingLocation; }
        }

        public override uint DockWindowID
        {
            get { return IDW_Slideshow; }
            set { throw new NotSupportedException(); }
        }

        public override bool PersistDockWindowState
        {
            get { return false; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mySlideshowView.Size = ClientSize;
            mySlideshowView.Dock = DockStyle.Fill;
            mySlideshowMediator.InvokeLoad();
            Controls.Add(mySlideshowView);
        }

        protected override void OnLoaded(EventArgs args)
        {
            base.OnLoaded(args);
            BringToTop();
        }

        protected override void OnAppWindowClosing(System.ComponentModel.CancelEventArgs args)
        {
            // If the closing logic sets Cancel, the args are kept so that ReadyToClose can later
            // resume the app window close.
            base.OnClosing(args);
            if (args.Cancel)
            {
                myAppWindowClosingArgs = args;
            }
        }

        public void ReadyToClose()
        {
            // Does nothing unless an earlier app-window close was cancelled and stored.
            if (myAppWindowClosingArgs != null)
            {
                ResumeCloseAppWindow(myAppWindowClosingArgs);
            }
        }

        protected override void OnCaptionDoubleClick(CaptionDoubleClickEventArgs args)
        {
            // A caption double-click resets the content to the view size captured in the
            // constructor.
            args.ControlSize = defaultContentSize;
        }

        protected void HandleParentWindowChanged(object sender, EventArgs args)
        {
            mySlideshowView.ReloadToolTips();
        }
    }
}
