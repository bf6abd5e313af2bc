/*
 * Checks how the effect sets read from the transitions file reach the panel and the events. It
 * covers their sorted names and default choice, what happens when the file cannot be read, the
 * transition and preset each slide gets, the motion keyframes each set yields, and saved defaults
 * coming back across a culture change. The fixture registers three transition plug-ins, so only
 * those can appear in any set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Sony.Vegas.Slideshow.Tests
{
    public class EffectsTests
    {
        [Fact]
        public void TheFileIsReadSortedWithRandomAtTheDefaultAndUninstalledTransitionsDropped()
        {
            using (HostFixture host = new HostFixture())
            {
                List<SlideshowTransitionSet> sets = host.Mediator.EffectsList;
                Assert.Equal(new[] { "Fades", "Fades with pan", "Fades with pan and zoom", "Fades with zoom", "Random transitions" }, sets.Select(s => s.Name));
                Assert.Equal(SlideshowConstants.DEFAULT_EFFECT_INDEX, host.Find<ComboBox>("effectComboBox").SelectedIndex);
                // The random set holds exactly the three registered plug-ins, in this order, and
                // the four fade sets carry no transitions at all.
                Assert.Equal(new[] { HostFixture.PageRoll, HostFixture.Dissolve, HostFixture.Push }, sets[4].Transitions.Select(t => t.ClassID));
                Assert.All(sets.Take(4), s => Assert.False(s.HasTransitions));
            }

            // An unreadable file leaves the panel with no sets, and is read again when it next opens.
            using (HostFixture host = new HostFixture("<transitions-list><transition-set>"))
            {
                Assert.Empty(host.Find<ComboBox>("effectComboBox").Items);
                // The installed file is copied over the broken one in this fixture's folder, which
                // this fixture uses as the installation directory.
                File.Copy(Path.Combine(HostFixture.PlugInFolder, SlideshowConstants.TRANSITIONS_FILE), Path.Combine(host.Folder, SlideshowConstants.TRANSITIONS_FILE), true);
                host.CloseWindows();
                // Reopening reads the file again, which now gives all five sets with the default
                // selected.
                host.Open();
                Assert.Equal(5, host.Find<ComboBox>("effectComboBox").Items.Count);
                Assert.Equal(SlideshowConstants.DEFAULT_EFFECT_INDEX, host.Find<ComboBox>("effectComboBox").SelectedIndex);
            }
        }

        [Fact]
        public void EachSlideGetsATransitionOfTheSetWithItsPreset()
        {
            using (HostFixture host = new HostFixture())
            {
                // Expected preset for each plug-in, looked up by each event's class ID, so the
                // check holds whichever transition a slide draws; Page Roll expects none.
                Dictionary<Guid, string> presets = new Dictionary<Guid, string> { { HostFixture.PageRoll, null }, { HostFixture.Dissolve, "Hard" }, { HostFixture.Push, "Up" } };
                host.AddPictures("a.jpg", "b.jpg", "c.jpg", "d.jpg", "e.jpg", "f.jpg");
                host.Mediator.CreateSlideshow();
                Assert.All(host.Events, e => Assert.Equal(presets[e.FadeIn.Transition.PlugIn.ClassID], e.FadeIn.Transition.Preset));
            }
        }

        [Fact]
        public void MotionFollowsTheSet()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg");
                // Index 0 is Fades, which gives no transition and a single still keyframe.
                host.Find<ComboBox>("effectComboBox").SelectedIndex = 0;
                host.Mediator.CreateSlideshow();
                VideoEvent fade = host.Events.Single();
                Assert.Null(fade.FadeIn.Transition);
                Assert.Equal(1, fade.VideoMotion.Keyframes.Count);
                VideoMotionKeyframe key = fade.VideoMotion.Keyframes[0];
                // The 640 by 480 picture is framed to the 1920 by 1080 project's 16:9 shape: full
                // width of 640 and a height of 640 × 9/16 = 360.
                Assert.Equal(640, key.BottomRight.X - key.BottomLeft.X, 1);
                Assert.Equal(360, key.BottomLeft.Y - key.TopLeft.Y, 1);

                // Index 2 is Fades with pan and zoom, which gives a second keyframe at 3 seconds.
                host.Find<ComboBox>("effectComboBox").SelectedIndex = 2;
                host.Mediator.CreateSlideshow();
                VideoMotion motion = host.Events.Last().VideoMotion;
                Assert.Equal(2, motion.Keyframes.Count);
                Assert.Equal(3.0, HostFixture.Seconds(motion.Keyframes[1].Position), 3);
                List<float> widths = Enumerable.Range(0, 2).Select(i => motion.Keyframes[i].BottomRight.X - motion.Keyframes[i].BottomLeft.X).ToList();
                // The zoom shows as the smaller frame being 0.85 of the larger one; the larger is
                // 640 × 0.95 = 608 wide, so the narrower is about 516.8.
                Assert.Equal(0.85, widths.Min() / widths.Max(), 3);
                Assert.Equal(640 * 0.95, widths.Max(), 1);
            }
        }

        [Fact]
        public void SavedDefaultsComeBackWhenThePanelNextOpens()
        {
            using (HostFixture host = new HostFixture())
            {
                // 7.5 is formatted in the current culture, the way a user of that culture would
                // type it.
                host.Type("secsPerSlideTextBox", 7.5.ToString());
                host.Find<RadioButton>("startAtPositionRadioButton").Checked = true;
                host.Type("startPositionTextBox", "00:00:03.000");
                host.Find<ComboBox>("effectComboBox").SelectedIndex = 1;
                host.Find<Button>("saveDefaultsButton").PerformClick();
                // These changes made after saving are not saved, so whatever comes back on
                // reopening must come from the settings file.
                host.Type("secsPerSlideTextBox", "9");
                host.Find<ComboBox>("effectComboBox").SelectedIndex = 0;
                host.CloseWindows();

                // The file is read back the same where the decimal separator is a comma.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // de-DE uses a comma as its decimal separator, so reading the file back must not
                // depend on the current culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    host.Open();
                }
                finally
                {
                    // Restored in finally so that later tests do not run under de-DE, even if Open
                    // throws.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // The panel was filled while de-DE was current, so the stored 7.5 shows as 7,5.
                Assert.Equal("7,5", host.Find<TextBox>("secsPerSlideTextBox").Text);
                Assert.True(host.Find<RadioButton>("startAtPositionRadioButton").Checked);
                Assert.Equal("00:00:03.000", host.Find<TextBox>("startPositionTextBox").Text);
                Assert.Equal(1, host.Find<ComboBox>("effectComboBox").SelectedIndex);
            }
        }
    }
}
