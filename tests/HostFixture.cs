/*
 * Provides the shared harness for the tests. Each instance creates a unique temporary folder, a
 * 1920 by 1080 project and a small tree of three transition plug-ins with presets. It points a
 * Vegas object at an installation directory and a per-folder settings file, then loads
 * SlideshowModule and opens its panel. Tests drive the panel through Find, Type, Click and
 * ClickCommand, which reach controls by name and raise protected WinForms handlers by reflection,
 * and they read results through Events, Pictures and Thumbnails. Dispose closes every open form
 * and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sony.Vegas.Slideshow.Tests
{
    /// <summary>
    /// The stand-in host with the slideshow module loaded and its panel opened by the command, as
    /// the host program does, beside a folder of generated pictures.
    /// </summary>
    internal sealed class HostFixture : IDisposable
    {
        /// <summary>
        /// Class IDs of the three registered transitions, which tests use to tell which plug-in an
        /// event's fade-in uses.
        /// </summary>
        internal static readonly Guid PageRoll = new Guid("1683f168-fa47-4a82-98f4-be52a7f36a31");
        internal static readonly Guid Dissolve = new Guid("a6c9ef42-1467-47be-8dff-0fc2fec07502");
        internal static readonly Guid Push = new Guid("f611a8e3-d63c-11d2-8305-00c04f68f454");

        /// <summary>
        /// Directory of the assembly that holds SlideshowModule. It serves as the installation
        /// directory unless other transitions XML is given, and it is the source of the installed
        /// transitions file.
        /// </summary>
        internal static readonly string PlugInFolder = Path.GetDirectoryName(typeof(SlideshowModule).Assembly.Location);

        internal readonly string Folder;
        internal readonly Project Project = new Project(1920, 1080, 1.0);
        internal readonly SlideshowMediator Mediator;
        internal SlideshowView View { get; private set; }

        /// <param name="transitionsXml">When given, the transitions file the plug-in reads, placed in
        /// Folder as its installation directory.</param>
        internal HostFixture(string transitionsXml = null)
        {
            // A new GUID in N format for each fixture keeps the folders of separate tests apart.
            this.Folder = Path.Combine(Path.GetTempPath(), "slideshow-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            string installation = PlugInFolder;
            if (transitionsXml != null)
            {
                File.WriteAllText(Path.Combine(this.Folder, SlideshowConstants.TRANSITIONS_FILE), transitionsXml);
                installation = this.Folder;
            }
            // The root node carries Guid.Empty, and each child is a transition with its class ID
            // and its preset names in order.
            PlugInNode transitions = new PlugInNode("Transitions", Guid.Empty);
            transitions.Children.Add(new PlugInNode("Page Roll", PageRoll, "Slow", "Fast"));
            transitions.Children.Add(new PlugInNode("Dissolve", Dissolve, "Soft", "Hard"));
            transitions.Children.Add(new PlugInNode("Push", Push, "Left", "Right", "Up"));
            Vegas vegas = new Vegas(this.Project, transitions, installation);
            // Settings go into this fixture's folder, so saved defaults never reach another test
            // and are deleted along with the folder.
            Vegas.COM.SetSpecialPrefsPath(SpecialPrefsPathID.SlideshowPhotos, Path.Combine(this.Folder, "settings.xml"));
            SlideshowModule module = new SlideshowModule();
            module.InitializeModule(vegas);
            // The module must expose exactly one custom command, the mediator; Single throws
            // otherwise.
            this.Mediator = module.GetCustomCommands().Cast<SlideshowMediator>().Single();
            this.Open();
        }

        /// <summary>
        /// Invokes the command, which opens the panel.
        /// </summary>
        internal void Open()
        {
            this.Mediator.DoInvoke();
            // DoEvents lets the command's window show and lay out before the view is searched for.
            Application.DoEvents();
            // Searches the control tree of every open form; Single fails if the panel did not open
            // or opened twice.
            this.View = Application.OpenForms.Cast<Form>().SelectMany(form => form.Controls.Find("SlideshowView", true)).OfType<SlideshowView>().Single();
        }

        internal void CloseWindows()
        {
            // OpenForms is copied first, because closing a form removes it from the collection
            // being walked.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Close();
                form.Dispose();
            }
            Application.DoEvents();
        }

        internal List<VideoEvent> Events
        {
            // Events come track by track, and within each track in event order.
            get { return this.Project.Tracks.SelectMany(track => track.Events).Cast<VideoEvent>().ToList(); }
        }

        internal PictureList Pictures
        {
            get { return this.Mediator.TempGetPictures(); }
        }

        internal List<Control> Thumbnails
        {
            // Child controls in panel order, which tests compare with the order of the picture
            // list.
            get { return this.Find<Control>("picturesPanel").Controls.Cast<Control>().ToList(); }
        }

        internal string MakePicture(string name, int width, int height)
        {
            string path = Path.Combine(this.Folder, name);
            // Makes a solid SteelBlue JPEG of the given size; Save overwrites any existing file of
            // that name.
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        /// <summary>
        /// Adds 640x480 pictures of these names through the mediator, as the Open command does.
        /// </summary>
        internal void AddPictures(params string[] names)
        {
            this.Mediator.AddPhotos(names.Select(name => this.MakePicture(name, 640, 480)).ToList());
        }

        internal T Find<T>(string name) where T : Control
        {
            // Searches nested controls; Single throws when the name is missing or repeated.
            return (T)this.View.Controls.Find(name, true).Single();
        }

        internal void ClickCommand(IconID command)
        {
            // Tool strip items are keyed by the name of the enum member.
            this.Find<ToolStrip>("commandToolStrip").Items[command.ToString()].PerformClick();
        }

        /// <summary>
        /// Types into a field and leaves it with Enter, as a user does.
        /// </summary>
        internal void Type(string field, string text)
        {
            TextBox textBox = this.Find<TextBox>(field);
            textBox.Text = text;
            Raise(textBox, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        }

        internal void Click(Control control)
        {
            // A left press and release at (5,5) count as one click, which is how the tests select
            // a thumbnail.
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        internal static void Raise(Control control, string method, EventArgs args)
        {
            // The On* handlers are protected, so reflection is used to reach them; the named
            // method must take a single argument of the args type.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        internal static double Seconds(Timecode timecode)
        {
            // For example, 13000 milliseconds gives 13.0.
            return timecode.ToMilliseconds() / 1000.0;
        }

        public void Dispose()
        {
            // Windows are closed first, then the folder is removed with everything in it, pictures
            // and settings file included.
            this.CloseWindows();
            Directory.Delete(this.Folder, true);
        }
    }
}
