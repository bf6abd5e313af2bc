// Stand-in for the host editor program: a main window, a 1920x1080 project and a few
// transitions; it loads the slideshow module, opens its panel (again from Tools), keeps its host
// settings in a file between runs and prints the timeline on exit.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Sony.Vegas;
using Sony.Vegas.Slideshow;

namespace SlideshowHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();

            Form mainWindow = new Form();
            mainWindow.Text = "Host editor (stand-in)";
            mainWindow.Size = new System.Drawing.Size(1000, 700);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Exit", null, (sender, e) => mainWindow.Close());
            menu.Items.Add(file);
            ToolStripMenuItem tools = new ToolStripMenuItem("Tools");
            menu.Items.Add(tools);
            mainWindow.MainMenuStrip = menu;
            mainWindow.Controls.Add(menu);

            Project project = new Project(1920, 1080, 1.0);
            PlugInNode transitions = new PlugInNode("Transitions", Guid.Empty);
            transitions.Children.Add(new PlugInNode("Page Roll", new Guid("1683f168-fa47-4a82-98f4-be52a7f36a31"), "Slow Roll", "Fast Roll"));
            transitions.Children.Add(new PlugInNode("Dissolve", new Guid("a6c9ef42-1467-47be-8dff-0fc2fec07502"), "Additive", "Smooth"));
            transitions.Children.Add(new PlugInNode("Iris", new Guid("b520e402-3dee-11d3-afd4-00c04f6b807e"), "Circle", "Square"));
            transitions.Children.Add(new PlugInNode("Push", new Guid("f611a8e3-d63c-11d2-8305-00c04f68f454"), "Push Left", "Push Right", "Push Up"));
            transitions.Children.Add(new PlugInNode("Clock Wipe", new Guid("af87b431-d301-11d2-8305-00c04f68f454"), "Clockwise", "Counter-clockwise"));

            string plugInFolder = Path.GetDirectoryName(typeof(SlideshowModule).Assembly.Location);
            Vegas vegas = new Vegas(project, transitions, plugInFolder) { MainWindow = mainWindow };
            string settingsFile = Path.Combine(vegas.GetApplicationDataPath(Environment.SpecialFolder.ApplicationData), "HostSettings.txt");
            LoadHostSettings(settingsFile);

            SlideshowModule module = new SlideshowModule();
            module.InitializeModule(vegas);
            ICollection commands = module.GetCustomCommands();
            foreach (CustomCommand command in commands)
            {
                tools.DropDownItems.Add(command.Name, null, (sender, e) => command.DoInvoke());
            }
            // Each command the module returns is invoked once as soon as the main window is first
            // shown, so the panel opens without a menu click; the real host runs a custom command
            // only when the user picks it from a menu, toolbar or key binding.
            mainWindow.Shown += (sender, e) =>
            {
                foreach (CustomCommand command in commands)
                {
                    command.DoInvoke();
                }
            };

            Application.Run(mainWindow);
            SaveHostSettings(settingsFile);
            PrintTimeline(project);
        }

        /// <summary>
        /// Reads the host settings that Vegas.COM holds: the slideshow's prefs path on the first
        /// line and the last add-pictures folder on the second. An empty line leaves it unset.
        /// </summary>
        private static void LoadHostSettings(string file)
        {
            if (!File.Exists(file))
            {
                return;
            }
            string[] lines = File.ReadAllLines(file);
            if (lines.Length > 0 && lines[0].Length > 0)
            {
                Vegas.COM.SetSpecialPrefsPath(SpecialPrefsPathID.SlideshowPhotos, lines[0]);
            }
            if (lines.Length > 1 && lines[1].Length > 0)
            {
                Vegas.COM.SetLastAddPicturesDirectory(lines[1]);
            }
        }

        private static void SaveHostSettings(string file)
        {
            string prefsPath;
            string lastFolder;
            Vegas.COM.GetSpecialPrefsPath(SpecialPrefsPathID.SlideshowPhotos, out prefsPath);
            Vegas.COM.GetLastAddPicturesDirectory(out lastFolder);
            File.WriteAllLines(file, new string[] { prefsPath ?? string.Empty, lastFolder ?? string.Empty });
        }

        private static void PrintTimeline(Project project)
        {
            Console.WriteLine("Timeline: {0} track(s)", project.Tracks.Count);
            for (int t = 0; t < project.Tracks.Count; t++)
            {
                Track track = project.Tracks[t];
                Console.WriteLine("Track {0}: {1}", t, track.IsVideo() ? "video" : "other");
                for (int e = 0; e < track.Events.Count; e++)
                {
                    TrackEvent trackEvent = track.Events[e];
                    VideoEvent videoEvent = trackEvent as VideoEvent;
                    string picture = "(empty)";
                    string rotation = "-";
                    string transition = "none";
                    if (videoEvent != null && videoEvent.ActiveTake != null)
                    {
                        picture = videoEvent.ActiveTake.Media.FilePath;
                        rotation = videoEvent.ActiveTake.Stream.Rotation.ToString();
                    }
                    if (videoEvent != null && videoEvent.FadeIn.Transition != null)
                    {
                        Effect effect = videoEvent.FadeIn.Transition;
                        transition = effect.PlugIn.Name + " / " + (effect.Preset ?? "(default)");
                    }
                    Console.WriteLine("  Event {0}: start {1}, length {2}, picture {3}, rotation {4}, transition {5}", e, trackEvent.Start, trackEvent.Length, picture, rotation, transition);
                    if (videoEvent == null)
                    {
                        continue;
                    }
                    foreach (VideoMotionKeyframe key in videoEvent.VideoMotion.Keyframes)
                    {
                        VideoMotionBounds b = key.Bounds;
                        Console.WriteLine("    Keyframe {0}: {1} {2} {3} {4}", key.Position, Corner(b.TopLeft), Corner(b.TopRight), Corner(b.BottomRight), Corner(b.BottomLeft));
                    }
                }
            }
        }

        private static string Corner(VideoMotionVertex v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", v.X, v.Y);
        }
    }
}
