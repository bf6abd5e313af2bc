/*
 * Drives the slideshow command end to end through HostFixture and checks the events it leaves on
 * the project's tracks. Each test adds pictures, sets fields by typing or through mediator
 * setters, runs CreateSlideshow, and checks each event's start, length, source file, rotation and
 * motion. Starts follow the step of slide length minus overlap, so 5 second slides with 1 second
 * of overlap begin 4 seconds apart. Each test builds its own fixture, so every run starts from an
 * empty project and a fresh temporary folder.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Sony.Vegas.Slideshow.Tests
{
    public class CreateSlideshowTests
    {
        /// <summary>
        /// Empty events made for bad files have no active take, so they map to an empty string and
        /// sit in the sequence beside real file names.
        /// </summary>
        private static string FileOf(VideoEvent videoEvent)
        {
            return (videoEvent.ActiveTake == null) ? "" : Path.GetFileName(videoEvent.ActiveTake.Media.FilePath);
        }

        [Fact]
        public void SlidesOverlapOnANewTrackAndTheNextRunFollowsOnAtTheCursor()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "b.jpg", "c.jpg");
                host.Type("secsPerSlideTextBox", "5");
                host.Type("overlapTextBox", "1");
                host.Find<RadioButton>("startAtPositionRadioButton").Checked = true;
                // The typed timecode must come back unchanged before 0 is typed, and the 0 puts
                // the first run at the start of the project.
                host.Type("startPositionTextBox", "00:00:02.000");
                Assert.Equal("00:00:02.000", host.Find<TextBox>("startPositionTextBox").Text);
                host.Type("startPositionTextBox", "0");

                host.Mediator.CreateSlideshow();
                Assert.Single(host.Project.Tracks);
                // With 5 second slides and 1 second of overlap, each start is 4 after the one
                // before: 0, 4, 8. The last ends at 8 + 5 = 13, which is the reported length.
                Assert.Equal(new double[] { 0, 4, 8 }, host.Events.Select(e => HostFixture.Seconds(e.Start)));
                Assert.All(host.Events, e => Assert.Equal(5.0, HostFixture.Seconds(e.Length)));
                Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg" }, host.Events.Select(FileOf));
                Assert.Equal("00:00:13.000", host.Find<TextBox>("actualSlideshowLengthTextBox").Text);

                host.Find<RadioButton>("startAtCursorRadioButton").Checked = true;
                // Starting at the cursor, the second run begins at 13, where the first one ended,
                // and stays on the same track, so the list continues 13, 17, 21.
                host.Mediator.CreateSlideshow();
                Assert.Single(host.Project.Tracks);
                Assert.Equal(new double[] { 0, 4, 8, 13, 17, 21 }, host.Events.Select(e => HostFixture.Seconds(e.Start)));
            }
        }

        [Fact]
        public void TotalLengthSetsEachPictureLength()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "b.jpg", "c.jpg");
                host.Type("overlapTextBox", "1");
                host.Find<RadioButton>("totalLengthRadioButton").Checked = true;
                host.Type("totalLengthTextBox", "12");

                // Three pictures with two 1 second overlaps fill 12 seconds when 3L - 2 = 12, so
                // each lasts 14/3 seconds, shown as 4.67.
                Assert.Equal((14.0 / 3).ToString("F2"), host.Find<TextBox>("computedPictureLengthTextBox").Text);
                Assert.Equal("00:00:12.000", host.Find<TextBox>("actualSlideshowLengthTextBox").Text);
                host.Mediator.CreateSlideshow();
                Assert.All(host.Events, e => Assert.Equal(14.0 / 3, HostFixture.Seconds(e.Length), 3));
                // The third event starts at 2 × (14/3 - 1) and ends at 3 × 14/3 - 2 = 12, which
                // matches the requested total to three decimals.
                Assert.Equal(12.0, HostFixture.Seconds(host.Events[2].Start + host.Events[2].Length), 3);
            }
        }

        [Fact]
        public void BadPicturesArePromptedForLeftOutOrKeptAsEmptyEvents()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "missing.jpg", "broken.jpg", "d.jpg");
                File.Delete(Path.Combine(host.Folder, "missing.jpg"));
                File.Delete(Path.Combine(host.Folder, "broken.jpg"));
                // broken.jpg exists but holds text, so it fails when it is read rather than when
                // it is looked up, and it gets the second error code.
                File.WriteAllText(Path.Combine(host.Folder, "broken.jpg"), "not a picture");
                host.Mediator.SetStartAtCursor(false);
                host.Mediator.SetSlideLength(5);
                host.Mediator.SetOverlap(1);

                // Without a mode the create call throws, lists the bad files in list order, and
                // adds nothing to the project.
                CreateSlideshowException prompt = Assert.Throws<CreateSlideshowException>(() => host.Mediator.CreateSlideshow());
                Assert.Equal(new List<PictureErrorCode> { PictureErrorCode.FileNotFound, PictureErrorCode.CouldNotRead }, prompt.Errors.Select(e => e.Code).ToList());
                Assert.Equal(new[] { "missing.jpg", "broken.jpg" }, prompt.Errors.Select(e => Path.GetFileName(e.Path)));
                Assert.Empty(host.Project.Tracks);

                // Empty events keep every slot, so the starts stay 0, 4, 8, 12 and the picture
                // list keeps all four entries.
                host.Mediator.CreateSlideshow(CreateSlideshowMode.InsertEmptyEventsForBadFiles);
                Assert.Equal(new[] { "a.jpg", "", "", "d.jpg" }, host.Events.Select(FileOf));
                Assert.Equal(new double[] { 0, 4, 8, 12 }, host.Events.Select(e => HostFixture.Seconds(e.Start)));
                Assert.Equal(4, host.Pictures.Count);

                host.Mediator.CreateSlideshow(CreateSlideshowMode.SkipBadFiles);
                // Events lists the first run's four events first, so skipping them leaves only
                // this run's events, which again start at 0 because start-at-cursor is off.
                List<VideoEvent> skipped = host.Events.Skip(4).ToList();
                Assert.Equal(new[] { "a.jpg", "d.jpg" }, skipped.Select(FileOf));
                Assert.Equal(new double[] { 0, 4 }, skipped.Select(e => HostFixture.Seconds(e.Start)));
                // Skipping also removes the bad entries from the list and their thumbnails from
                // the panel.
                Assert.Equal(new[] { "a.jpg", "d.jpg" }, host.Pictures.Select(p => p.Filename));
                Assert.Equal(2, host.Thumbnails.Count);
            }
        }

        [Fact]
        public void TurnedPicturesReachTheTimelineTurned()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "b.jpg");
                // The panel draws the thumbnails before they are turned.
                foreach (Control thumbnail in host.Thumbnails)
                {
                    using (Bitmap shown = new Bitmap(thumbnail.Width, thumbnail.Height))
                    {
                        thumbnail.DrawToBitmap(shown, new Rectangle(Point.Empty, shown.Size));
                    }
                }
                host.Click(host.Thumbnails[0]);
                host.ClickCommand(IconID.RotateLeft);
                host.Click(host.Thumbnails[1]);
                host.ClickCommand(IconID.RotateRight);
                // Turned a quarter, each 640 by 480 thumbnail image becomes 480 wide.
                Assert.All(host.Thumbnails, t => Assert.Equal(480, ((PictureBox)t).Image.Width));

                host.Mediator.CreateSlideshow();
                // The left turn arrives on the event's stream as Rotate270 and the right turn as
                // Rotate90.
                Assert.Equal(new List<RotationType> { RotationType.Rotate270, RotationType.Rotate90 }, host.Events.Select(e => e.ActiveTake.Stream.Rotation).ToList());
                // Upright, the 640 high picture keeps its height; unturned it would be cropped to 360.
                VideoMotionKeyframe key = host.Events[0].VideoMotion.Keyframes[0];
                Assert.Equal(640, key.BottomLeft.Y - key.TopLeft.Y, 1);
            }
        }
    }
}
