/*
 * Exercises the panel the way a user would: answering the bad-file dialog, sort commands,
 * drag-and-drop reordering, reopening the panel, and the move and delete commands. AssertOrder
 * checks both the mediator's picture list and the thumbnails against the expected order, so every
 * reorder must keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Sony.Vegas.Slideshow.Tests
{
    public class SlideshowViewTests
    {
        private static void AssertOrder(HostFixture host, params string[] names)
        {
            // Thumbnails must show the very Image objects of the list, in the same order; Image
            // compares by reference, so copies would fail.
            Assert.Equal(names, host.Pictures.Select(p => p.Filename));
            Assert.Equal(host.Pictures.Select(p => p.Image), host.Thumbnails.Select(t => ((PictureBox)t).Image));
        }

        /// <summary>
        /// Remove drops the missing picture from both the events and the list, replace keeps an
        /// empty event and all three thumbnails, and cancel creates nothing and leaves the list
        /// whole.
        /// </summary>
        [Theory]
        [InlineData("removeRadioButton", "continueButton", new[] { "a.jpg", "c.jpg" }, 2)]
        [InlineData("replaceRadioButton", "continueButton", new[] { "a.jpg", "", "c.jpg" }, 3)]
        [InlineData("removeRadioButton", "cancelButton", new string[0], 3)]
        public void TheAnswerToTheErrorDialogPicksTheCreateMode(string choice, string button, string[] events, int pictures)
        {
            using (HostFixture host = new HostFixture())
            using (Timer answer = new Timer())
            {
                host.AddPictures("a.jpg", "b.jpg", "c.jpg");
                File.Delete(Path.Combine(host.Folder, "b.jpg"));
                // The WinForms timer ticks on this thread, so it can answer only while the
                // dialog's own message loop runs inside the create click.
                answer.Interval = 50;
                answer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.OfType<CreateSlideshowError>().FirstOrDefault();
                    if (dialog != null)
                    {
                        // Stopped before answering, so the dialog is answered only once.
                        answer.Stop();
                        ((RadioButton)dialog.Controls[choice]).Checked = true;
                        ((Button)dialog.Controls[button]).PerformClick();
                    }
                };
                answer.Start();
                host.Find<Button>("createButton").PerformClick();

                Assert.Equal(events, host.Events.Select(e => (e.ActiveTake == null) ? "" : Path.GetFileName(e.ActiveTake.Media.FilePath)));
                Assert.Equal(pictures, host.Thumbnails.Count);
            }
        }

        [Fact]
        public void SortCommandsLeaveTheThumbnailsInTheListsNewOrder()
        {
            using (HostFixture host = new HostFixture())
            {
                // By last write time, img10 is the newest, img2 the oldest and IMG1 in between.
                List<string> paths = new[] { "img10.jpg", "img2.jpg", "IMG1.jpg" }.Select(name => host.MakePicture(name, 640, 480)).ToList();
                File.SetLastWriteTime(paths[0], new DateTime(2022, 1, 1));
                File.SetLastWriteTime(paths[1], new DateTime(2020, 1, 1));
                File.SetLastWriteTime(paths[2], new DateTime(2021, 1, 1));
                host.Mediator.AddPhotos(paths);
                // Alphabetical order ignores case and reads numbers by value, which puts img2
                // before img10.
                host.ClickCommand(IconID.Alphabetical);
                AssertOrder(host, "IMG1.jpg", "img2.jpg", "img10.jpg");
                host.ClickCommand(IconID.ReverseAlphabetical);
                AssertOrder(host, "img10.jpg", "img2.jpg", "IMG1.jpg");

                // Chronological order puts the oldest first.
                host.ClickCommand(IconID.Chronological);
                AssertOrder(host, "img2.jpg", "IMG1.jpg", "img10.jpg");
            }
        }

        [Fact]
        public void ADropOnAThumbnailsHalfMovesTheSelectionBeforeOrAfterIt()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "b.jpg", "c.jpg", "d.jpg");
                // Dropping a on the right half of c moves it after c, giving b, c, a, d. Then d
                // dropped on the left quarter of c, now at index 1, goes before c.
                Drop(host, 0, 2, 0.75);
                AssertOrder(host, "b.jpg", "c.jpg", "a.jpg", "d.jpg");
                Drop(host, 3, 1, 0.25);
                AssertOrder(host, "b.jpg", "d.jpg", "c.jpg", "a.jpg");
            }
        }

        [Fact]
        public void TheCommandKeepsAnOpenPanelAndAPanelOpenedAfterACloseStartsEmpty()
        {
            using (HostFixture host = new HostFixture())
            {
                SlideshowView first = host.View;
                host.AddPictures("a.jpg", "b.jpg");
                // Opening again while the panel is open keeps the same view and its thumbnails.
                host.Open();
                Assert.Same(first, host.View);
                Assert.Equal(2, host.Thumbnails.Count);

                host.CloseWindows();
                host.Open();
                Assert.NotSame(first, host.View);
                Assert.Empty(host.Thumbnails);
                // With no pictures, the create button adds no events.
                host.Find<Button>("createButton").PerformClick();
                Assert.Empty(host.Events);
            }
        }

        private static void Drop(HostFixture host, int from, int onto, double across)
        {
            host.Click(host.Thumbnails[from]);
            Control target = host.Thumbnails[onto];
            // The drop point is a fraction of the way across the target's width, at half its
            // height, in screen coordinates as DragEventArgs expects.
            Point point = target.PointToScreen(new Point((int)(target.Width * across), target.Height / 2));
            // The dragged data carries the indexes of the dragged pictures as a List<int>.
            DragEventArgs drop = new DragEventArgs(new DataObject(new List<int> { from }), 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move);
            HostFixture.Raise(target, "OnDragDrop", drop);
        }

        [Fact]
        public void MoveAndDeleteCommandsActOnTheSelection()
        {
            using (HostFixture host = new HostFixture())
            {
                host.AddPictures("a.jpg", "b.jpg", "c.jpg", "d.jpg", "e.jpg");
                host.Click(host.Thumbnails[1]);
                // The selection follows the moved picture, so the two decrements take b from index
                // 2 back to index 0.
                host.ClickCommand(IconID.Increment);
                AssertOrder(host, "a.jpg", "c.jpg", "b.jpg", "d.jpg", "e.jpg");
                host.ClickCommand(IconID.Decrement);
                host.ClickCommand(IconID.Decrement);
                AssertOrder(host, "b.jpg", "a.jpg", "c.jpg", "d.jpg", "e.jpg");

                // A block at an end stays, and keeps its order.
                host.Mediator.MovePicturesForward(new List<int> { 3, 4 });
                // Index 0 cannot move back and stays, while c at index 2 moves past a, so b, a, c
                // becomes b, c, a.
                host.Mediator.MovePicturesBackward(new List<int> { 0, 2 });
                AssertOrder(host, "b.jpg", "c.jpg", "a.jpg", "d.jpg", "e.jpg");

                // Index 2 now holds a, so a is the picture deleted.
                host.Click(host.Thumbnails[2]);
                host.ClickCommand(IconID.Delete);
                AssertOrder(host, "b.jpg", "c.jpg", "d.jpg", "e.jpg");
                // The deleted picture's file is released, so it can be written again.
                using (File.OpenWrite(Path.Combine(host.Folder, "a.jpg")))
                {
                }
            }
        }
    }
}
