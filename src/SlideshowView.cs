/*
 * A WinForms panel that edits a picture list and the settings of a slideshow by forwarding each
 * user action to a SlideshowMediator and mirroring the mediator's change events back into its
 * controls. The constructor builds one toolbar button per IconID value, swaps the designer texts
 * for localized ones and subscribes every handler. Thumbnails in picturesPanel sit in the same
 * order as the mediator's picture list, so a control index is a picture index in every event and
 * call. Closed must be called when the panel goes away so a later panel alone receives the
 * mediator's events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// The slideshow panel. Every user action goes to the mediator, and the controls are redrawn
    /// from the mediator's events.
    /// </summary>
    internal class SlideshowView : UserControl
    {
        /// <summary>
        /// Designer container that owns the tooltip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private ToolStrip commandToolStrip;
        /// <summary>
        /// Holds nothing but Thumbnail controls, because GetThumbnail casts each child; a child's
        /// position here is the picture's index in the mediator's list.
        /// </summary>
        private NoAutoScrollFlowLayoutPanel picturesPanel;
        private GroupBox startGroupBox;
        private RadioButton startAtCursorRadioButton;
        private RadioButton startAtPositionRadioButton;
        private TextBox startPositionTextBox;
        private GroupBox lengthGroupBox;
        private RadioButton pictureLengthRadioButton;
        private TextBox secsPerSlideTextBox;
        private RadioButton totalLengthRadioButton;
        private TextBox totalLengthTextBox;
        private Label overlapLabel;
        private TextBox overlapTextBox;
        private Label computedPictureLengthLabel;
        private TextBox computedPictureLengthTextBox;
        private Label actualSlideshowLengthLabel;
        private TextBox actualSlideshowLengthTextBox;
        private Label effectLabel;
        private ComboBox effectComboBox;
        private Button saveDefaultsButton;
        private Button createButton;
        private ToolTip toolTip;

        /// <summary>
        /// Set once in the constructor; every read and change of pictures and settings goes through
        /// it.
        /// </summary>
        private readonly SlideshowMediator mediator;

        // Set on a press that may start a drag; cleared once the drag starts or the button is up.
        private bool mayDrag;
        /// <summary>
        /// Client coordinates of the press on the pressed thumbnail, compared in MouseMove with
        /// coordinates of the same thumbnail, which keeps the mouse capture while the button is
        /// held.
        /// </summary>
        private Point dragStart;

        /// <summary>
        /// InitializeComponent runs first so every control field exists before the loops below read
        /// or change it.
        /// </summary>
        internal SlideshowView(SlideshowMediator mediator)
        {
            InitializeComponent();
            this.mediator = mediator;
            // Each button's Name keeps the enum name, which commandButton_Click parses back and
            // ReloadToolTips uses in its key; for IconID.Open the text key is "commandOpen" and
            // the tooltip key is "commandOpenToolTip".
            foreach (IconID command in Enum.GetValues(typeof(IconID)))
            {
                ToolStripButton button = new ToolStripButton(LRZ("command" + command));
                button.Name = command.ToString();
                button.Image = SlideshowModule.GetResourceImage(command.ToString());
                // A command without an image resource is shown as text, so it stays clickable.
                button.DisplayStyle = (button.Image == null) ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
                button.Click += new EventHandler(this.commandButton_Click);
                this.commandToolStrip.Items.Add(button);
            }
            // The designer texts of these controls are resource keys, so createButton's text
            // "createButton" becomes LRZ("createButton").
            foreach (Control control in new Control[] { this.startGroupBox, this.startAtCursorRadioButton, this.startAtPositionRadioButton, this.lengthGroupBox, this.pictureLengthRadioButton, this.totalLengthRadioButton, this.overlapLabel, this.computedPictureLengthLabel, this.actualSlideshowLengthLabel, this.effectLabel, this.saveDefaultsButton, this.createButton })
            {
                control.Text = LRZ(control.Text);
            }

            // The mediator raises some list events without a null check, so every handler is in
            // place before the list can change.
            this.mediator.Load += new EventHandler<EventArgs>(this.HandleLoad);
            this.mediator.PicturesAdded += new EventHandler<PictureAddedEventArgs>(this.HandlePicturesAdded);
            this.mediator.PicturesDeleted += new EventHandler<PicturesDeletedEventArgs>(this.HandlePicturesDeleted);
            this.mediator.PicturesRotated += new EventHandler<PicturesRotatedEventArgs>(this.HandlePicturesRotated);
            this.mediator.PictureMoved += new EventHandler<PictureMovedEventArgs>(this.HandlePictureMoved);
            this.mediator.PicturesMoved += new EventHandler<PicturesMovedEventArgs>(this.HandlePicturesMoved);
            this.mediator.StartModeChanged += new EventHandler<StartModeChangedEventArgs>(this.HandleStartModeChanged);
            this.mediator.StartPosChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleStartPosChanged);
            this.mediator.LengthSettingChanged += new EventHandler<LengthSettingChangedEventArgs>(this.HandleLengthSettingChanged);
            this.mediator.SecsPerSlideChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleSecsPerSlideChanged);
            this.mediator.TotalSlideshowLengthChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleTotalSlideshowLengthChanged);
            this.mediator.ComputedPictureLengthChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleComputedPictureLengthChanged);
            this.mediator.OverlapChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleOverlapChanged);
            this.mediator.ActualSlideshowLengthChanged += new EventHandler<SettingValueChangedEventArgs>(this.HandleActualSlideshowLengthChanged);
            this.mediator.SelectedEffectChanged += new EventHandler<SelectedEffectChangedEventArgs>(this.HandleSelectedEffectChanged);
            // Tooltips are set after the toolbar is filled, because the first loop in
            // ReloadToolTips reads the toolbar's items.
            this.ReloadToolTips();
        }

        /// <summary>
        /// Can run again at any time; each control's key is its Name plus "ToolTip", such as
        /// "picturesPanelToolTip", and each toolbar item's key is "command" plus its Name plus
        /// "ToolTip".
        /// </summary>
        internal void ReloadToolTips()
        {
            foreach (ToolStripItem item in this.commandToolStrip.Items)
            {
                item.ToolTipText = LRZ("command" + item.Name + "ToolTip");
            }
            foreach (Control control in new Control[] { this.picturesPanel, this.startAtCursorRadioButton, this.startAtPositionRadioButton, this.startPositionTextBox, this.pictureLengthRadioButton, this.secsPerSlideTextBox, this.totalLengthRadioButton, this.totalLengthTextBox, this.overlapTextBox, this.computedPictureLengthTextBox, this.actualSlideshowLengthTextBox, this.effectComboBox, this.saveDefaultsButton, this.createButton })
            {
                this.toolTip.SetToolTip(control, LRZ(control.Name + "ToolTip"));
            }
        }

        /// <summary>
        /// The mediator outlives the panel, so the closed panel stops listening to it; a panel
        /// opened later gets the events alone.
        /// </summary>
        internal void Closed()
        {
            this.mediator.Load -= this.HandleLoad;
            this.mediator.PicturesAdded -= this.HandlePicturesAdded;
            this.mediator.PicturesDeleted -= this.HandlePicturesDeleted;
            this.mediator.PicturesRotated -= this.HandlePicturesRotated;
            this.mediator.PictureMoved -= this.HandlePictureMoved;
            this.mediator.PicturesMoved -= this.HandlePicturesMoved;
            this.mediator.StartModeChanged -= this.HandleStartModeChanged;
            this.mediator.StartPosChanged -= this.HandleStartPosChanged;
            this.mediator.LengthSettingChanged -= this.HandleLengthSettingChanged;
            this.mediator.SecsPerSlideChanged -= this.HandleSecsPerSlideChanged;
            this.mediator.TotalSlideshowLengthChanged -= this.HandleTotalSlideshowLengthChanged;
            this.mediator.ComputedPictureLengthChanged -= this.HandleComputedPictureLengthChanged;
            this.mediator.OverlapChanged -= this.HandleOverlapChanged;
            this.mediator.ActualSlideshowLengthChanged -= this.HandleActualSlideshowLengthChanged;
            this.mediator.SelectedEffectChanged -= this.HandleSelectedEffectChanged;
            // The mediator is told last, after every handler is removed, so nothing it raises
            // while closing reaches this panel.
            this.mediator.Closed();
        }

        private void HandleLoad(object sender, EventArgs e)
        {
            // The list is filled first, so the effect that the defaults report can be selected. An
            // unreadable transitions file leaves it empty until the panel next opens.
            List<SlideshowTransitionSet> effects = this.mediator.EffectsList;
            // Cleared first so a second Load doesn't add each set twice.
            this.effectComboBox.Items.Clear();
            if (effects != null)
            {
                this.effectComboBox.Items.AddRange(effects.ToArray());
            }
            this.mediator.LoadDefaultSettings();
        }

        #region Pictures

        /// <summary>
        /// The index must lie within the panel's children; the cast holds because only Thumbnails
        /// are added.
        /// </summary>
        private Thumbnail GetThumbnail(int index)
        {
            return (Thumbnail)this.picturesPanel.Controls[index];
        }

        /// <summary>
        /// Indexes come in ascending order and the list is empty when nothing is selected; callers
        /// pass it to the mediator unchanged.
        /// </summary>
        private List<int> GetSelectedIndexes()
        {
            List<int> result = new List<int>();
            for (int i = 0; i < this.picturesPanel.Controls.Count; i++)
            {
                if (this.GetThumbnail(i).Selected)
                {
                    result.Add(i);
                }
            }
            return result;
        }

        /// <summary>
        /// Every other thumbnail is cleared, so after the call exactly the given one is selected.
        /// </summary>
        private void SelectOnly(Thumbnail selected)
        {
            foreach (Thumbnail thumbnail in this.picturesPanel.Controls)
            {
                thumbnail.Selected = (thumbnail == selected);
            }
        }

        /// <summary>
        /// Shows the list's pictures in rows start to end, with nothing selected there.
        /// </summary>
        private void RedrawThumbnails(int start, int end)
        {
            // The list and the panel must have the same count and order; rows start to end are
            // inclusive, so (2, 4) redraws three thumbnails and clears their selection, while rows
            // outside keep theirs.
            PictureList pictures = this.mediator.TempGetPictures();
            for (int i = start; i <= end; i++)
            {
                this.GetThumbnail(i).Picture = pictures[i];
                this.GetThumbnail(i).Selected = false;
            }
        }

        /// <summary>
        /// New thumbnails are appended in the order given, so their indexes follow the existing
        /// ones, as the list's do; each one wires its own mouse and drag handlers and starts
        /// unselected.
        /// </summary>
        private void HandlePicturesAdded(object sender, PictureAddedEventArgs e)
        {
            foreach (Picture picture in e.Pictures)
            {
                Thumbnail thumbnail = new Thumbnail(picture);
                thumbnail.MouseDown += new MouseEventHandler(this.thumbnail_MouseDown);
                thumbnail.MouseMove += new MouseEventHandler(this.thumbnail_MouseMove);
                thumbnail.MouseUp += new MouseEventHandler(this.thumbnail_MouseUp);
                thumbnail.DragOver += new DragEventHandler(this.thumbnail_DragOver);
                thumbnail.DragLeave += new EventHandler(this.thumbnail_DragLeave);
                thumbnail.DragDrop += new DragEventHandler(this.thumbnail_DragDrop);
                this.picturesPanel.Controls.Add(thumbnail);
            }
        }

        private void HandlePicturesDeleted(object sender, PicturesDeletedEventArgs e)
        {
            // The indexes come highest first, so each removal leaves the lower ones in place.
            foreach (int index in e.DeletedIndexes)
            {
                // The reference is taken before removal because RemoveAt only detaches the
                // control, so it is disposed here to release it.
                Thumbnail thumbnail = this.GetThumbnail(index);
                this.picturesPanel.Controls.RemoveAt(index);
                thumbnail.Dispose();
            }
        }

        private void HandlePicturesRotated(object sender, PicturesRotatedEventArgs e)
        {
            // Only the picture is replaced; the thumbnail keeps its place and its selection.
            this.GetThumbnail(e.Index).Picture = e.RotatedPicture;
        }

        private void HandlePictureMoved(object sender, PictureMovedEventArgs e)
        {
            // SetChildIndex moves the same control, so the thumbnails between the two indexes
            // shift by one and its selection moves with it.
            this.picturesPanel.Controls.SetChildIndex(this.GetThumbnail(e.OldIndex), e.NewIndex);
        }

        private void HandlePicturesMoved(object sender, PicturesMovedEventArgs e)
        {
            // The count is taken before the redraw, which clears the selection in the range; the
            // moved pictures then sit together from FirstSelectedIndex, so with three selected and
            // FirstSelectedIndex 5, thumbnails 5, 6 and 7 are selected again.
            int count = this.GetSelectedIndexes().Count;
            this.RedrawThumbnails(e.Start, e.End);
            for (int i = e.FirstSelectedIndex; i < e.FirstSelectedIndex + count; i++)
            {
                this.GetThumbnail(i).Selected = true;
            }
        }

        private void commandButton_Click(object sender, EventArgs e)
        {
            // Read before the switch so each command sees the selection as it was at the click.
            List<int> selection = this.GetSelectedIndexes();
            // The button's Name is the IconID name set in the constructor; a value with no case
            // below does nothing.
            switch ((IconID)Enum.Parse(typeof(IconID), ((ToolStripItem)sender).Name))
            {
                case IconID.Open:
                    this.AddPictures();
                    break;
                case IconID.Delete:
                    this.mediator.DeletePhotos(selection);
                    break;
                case IconID.RotateLeft:
                    this.mediator.RotatePictureCounterClockwise(selection);
                    break;
                case IconID.RotateRight:
                    this.mediator.RotatePictureClockwise(selection);
                    break;
                case IconID.Increment:
                    this.mediator.MovePicturesForward(selection);
                    break;
                case IconID.Decrement:
                    this.mediator.MovePicturesBackward(selection);
                    break;
                case IconID.Alphabetical:
                    this.SortPictures(SortOrder.Alphabetical);
                    break;
                case IconID.ReverseAlphabetical:
                    this.SortPictures(SortOrder.ReverseAlphabetical);
                    break;
                case IconID.Chronological:
                    this.SortPictures(SortOrder.Chronological);
                    break;
                case IconID.ReverseChronological:
                    this.SortPictures(SortOrder.ReverseChronological);
                    break;
                case IconID.Shuffle:
                    this.SortPictures(SortOrder.Random);
                    break;
            }
        }

        /// <summary>
        /// The dialog opens in the last directory used and allows several files; the patterns from
        /// SlideshowConstants.ImageFormats, joined by semicolons, appear in the label and again as
        /// the filter after the bar.
        /// </summary>
        private void AddPictures()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = this.mediator.LastAddPicturesDirectory;
                dialog.Filter = string.Format("{0} ({1})|{1}", LRZ("imageFilesFilter"), string.Join(";", SlideshowConstants.ImageFormats));
                dialog.Multiselect = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.mediator.AddPhotos(dialog.FileNames);
                    // Only an OK result updates the remembered folder, and it is taken from the
                    // first chosen file; a cancelled dialog leaves it unchanged.
                    this.mediator.LastAddPicturesDirectory = Path.GetDirectoryName(dialog.FileNames[0]);
                }
            }
        }

        /// <summary>
        /// The list raises no event when it is sorted, so every thumbnail is redrawn here.
        /// </summary>
        private void SortPictures(SortOrder order)
        {
            this.mediator.TempGetPictures().SortBy = order;
            // With no thumbnails the end is -1 and the loop doesn't run; otherwise every selection
            // is cleared as the pictures are redrawn in the new order.
            this.RedrawThumbnails(0, this.picturesPanel.Controls.Count - 1);
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Ctrl toggles the pressed picture; a plain press on an unselected one selects it alone,
        /// while a plain press on a selected one keeps the whole selection so it can be dragged,
        /// and MouseUp narrows it if no drag follows.
        /// </summary>
        private void thumbnail_MouseDown(object sender, MouseEventArgs e)
        {
            Thumbnail thumbnail = (Thumbnail)sender;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                thumbnail.Selected = !thumbnail.Selected;
            }
            else if (!thumbnail.Selected)
            {
                this.SelectOnly(thumbnail);
            }
            // Only the left button can start a drag.
            this.mayDrag = (e.Button == MouseButtons.Left);
            this.dragStart = e.Location;
        }

        private void thumbnail_MouseMove(object sender, MouseEventArgs e)
        {
            Size dragSize = SystemInformation.DragSize;
            // A drag starts once the pointer moves past SystemInformation.DragSize on either axis;
            // with a 4 by 4 size, a move of 5 pixels starts it and one of 4 does not.
            if (this.mayDrag && ((Math.Abs(e.X - this.dragStart.X) > dragSize.Width) || (Math.Abs(e.Y - this.dragStart.Y) > dragSize.Height)))
            {
                // Cleared first so one press starts at most one drag, and so MouseUp doesn't
                // narrow the selection afterwards.
                this.mayDrag = false;
                List<int> selection = this.GetSelectedIndexes();
                // A Ctrl press that cleared the last selected picture leaves nothing to drag;
                // otherwise the data is the List<int> of selected indexes, which the DragOver and
                // DragDrop handlers look for.
                if (selection.Count > 0)
                {
                    ((Control)sender).DoDragDrop(selection, DragDropEffects.Move);
                }
            }
        }

        private void thumbnail_MouseUp(object sender, MouseEventArgs e)
        {
            // A plain click on a picture of a larger selection selects that picture alone.
            if (this.mayDrag && ((Control.ModifierKeys & Keys.Control) != Keys.Control))
            {
                // mayDrag is still set only when the button went up without a drag; a Ctrl click
                // keeps the toggle made on MouseDown.
                this.SelectOnly((Thumbnail)sender);
            }
            this.mayDrag = false;
        }

        /// <summary>
        /// The half of the thumbnail under the pointer: the left half drops before it, the right
        /// half after it.
        /// </summary>
        private static DragTargetStyle GetDragTarget(Thumbnail thumbnail, DragEventArgs e)
        {
            // Drag coordinates are on the screen and are converted to the thumbnail's own; with a
            // width of 100, X 49 is Left and X 50 is Right.
            Point point = thumbnail.PointToClient(new Point(e.X, e.Y));
            return (point.X < thumbnail.Width / 2) ? DragTargetStyle.Left : DragTargetStyle.Right;
        }

        private void thumbnail_DragOver(object sender, DragEventArgs e)
        {
            Thumbnail thumbnail = (Thumbnail)sender;
            // Scrolling happens whatever is being dragged.
            this.ScrollWhileDragging(e);
            // Only the list of indexes from this panel can be dropped; any other data, such as
            // files dragged in from outside, gets no effect.
            if (e.Data.GetDataPresent(typeof(List<int>)))
            {
                e.Effect = DragDropEffects.Move;
                thumbnail.DragTarget = GetDragTarget(thumbnail, e);
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Removes the bar once the pointer leaves, so only the thumbnail under it shows one.
        /// </summary>
        private void thumbnail_DragLeave(object sender, EventArgs e)
        {
            ((Thumbnail)sender).DragTarget = DragTargetStyle.None;
        }

        private void thumbnail_DragDrop(object sender, DragEventArgs e)
        {
            Thumbnail thumbnail = (Thumbnail)sender;
            thumbnail.DragTarget = DragTargetStyle.None;
            // The as cast yields null for other data, and then the drop does nothing.
            List<int> indexes = e.Data.GetData(typeof(List<int>)) as List<int>;
            if (indexes != null)
            {
                // Destination and indexes are both positions before the move; a drop on the right
                // half of thumbnail 3 inserts at 4, on its left half at 3.
                int destination = this.picturesPanel.Controls.IndexOf(thumbnail);
                if (GetDragTarget(thumbnail, e) == DragTargetStyle.Right)
                {
                    destination++;
                }
                this.mediator.MovePicturesTo(indexes, destination);
            }
        }

        /// <summary>
        /// Over the gaps between thumbnails the panel still scrolls but refuses the drop, since
        /// there is no side to drop on.
        /// </summary>
        private void picturesPanel_DragOver(object sender, DragEventArgs e)
        {
            this.ScrollWhileDragging(e);
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Near the top or bottom edge the pictures scroll: a little in the outer band, a lot
        /// right at the edge.
        /// </summary>
        private void ScrollWhileDragging(DragEventArgs e)
        {
            Point point = this.picturesPanel.PointToClient(new Point(e.X, e.Y));
            int height = this.picturesPanel.ClientSize.Height;
            ScrollMode mode = ScrollMode.None;
            // The inner band is tested before the outer one, so a point within
            // PICTURE_EXP_SCROLL_AREA_SMALL of an edge scrolls by the large step; the top is
            // tested before the bottom, so it wins when the panel is too short for both bands.
            if (point.Y < SlideshowConstants.PICTURE_EXP_SCROLL_AREA_SMALL)
            {
                mode = ScrollMode.UpLarge;
            }
            else if (point.Y < SlideshowConstants.PICTURE_EXP_SCROLL_AREA)
            {
                mode = ScrollMode.UpSmall;
            }
            else if (point.Y > height - SlideshowConstants.PICTURE_EXP_SCROLL_AREA_SMALL)
            {
                mode = ScrollMode.DownLarge;
            }
            else if (point.Y > height - SlideshowConstants.PICTURE_EXP_SCROLL_AREA)
            {
                mode = ScrollMode.DownSmall;
            }

            int step = 0;
            switch (mode)
            {
                case ScrollMode.UpLarge:
                    step = -SlideshowConstants.PICTURE_EXP_SCROLL_LARGE;
                    break;
                case ScrollMode.UpSmall:
                    step = -SlideshowConstants.PICTURE_EXP_SCROLL_SMALL;
                    break;
                case ScrollMode.DownSmall:
                    step = SlideshowConstants.PICTURE_EXP_SCROLL_SMALL;
                    break;
                case ScrollMode.DownLarge:
                    step = SlideshowConstants.PICTURE_EXP_SCROLL_LARGE;
                    break;
            }
            if (step != 0)
            {
                Point position = this.picturesPanel.AutoScrollPosition;
                // The getter returns the offsets as negatives and the setter takes positives, so
                // they are negated; scrolled 120 down with a step of 10, the getter gives -120 and
                // 130 is set.
                this.picturesPanel.AutoScrollPosition = new Point(-position.X, -position.Y + step);
            }
        }

        #endregion

        #region Settings

        private void HandleStartModeChanged(object sender, StartModeChangedEventArgs e)
        {
            // Setting startAtCursorRadioButton here raises its CheckedChanged when the value
            // changes, which passes the value back to the mediator and enables or disables the
            // position box.
            this.startAtCursorRadioButton.Checked = e.StartAtCursor;
            this.startAtPositionRadioButton.Checked = !e.StartAtCursor;
        }

        private void HandleStartPosChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.startPositionTextBox.Text = e.FormattedValue;
        }

        private void HandleLengthSettingChanged(object sender, LengthSettingChangedEventArgs e)
        {
            // A setting that is neither value leaves both buttons unchecked; a change of
            // pictureLengthRadioButton raises its CheckedChanged and updates which length box is
            // enabled.
            this.pictureLengthRadioButton.Checked = (SlideshowLengthSetting.PictureLength == e.LengthSetting);
            this.totalLengthRadioButton.Checked = (SlideshowLengthSetting.TotalLength == e.LengthSetting);
        }

        private void HandleSecsPerSlideChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.secsPerSlideTextBox.Text = e.FormattedValue;
        }

        private void HandleTotalSlideshowLengthChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.totalLengthTextBox.Text = e.FormattedValue;
        }

        private void HandleComputedPictureLengthChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.computedPictureLengthTextBox.Text = e.FormattedValue;
        }

        private void HandleOverlapChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.overlapTextBox.Text = e.FormattedValue;
        }

        private void HandleActualSlideshowLengthChanged(object sender, SettingValueChangedEventArgs e)
        {
            this.actualSlideshowLengthTextBox.Text = e.FormattedValue;
        }

        /// <summary>
        /// The list's set of the same name is selected, which hands its transitions to the
        /// settings; where none matches, the default set is taken if the list holds it, else
        /// none is selected and the settings keep theirs.
        /// </summary>
        private void HandleSelectedEffectChanged(object sender, SelectedEffectChangedEventArgs e)
        {
            int index = this.effectComboBox.Items.IndexOf(e.SelectedEffect);
            // The default index is used only when the list is long enough to hold it; otherwise
            // the index stays -1.
            if ((index < 0) && (SlideshowConstants.DEFAULT_EFFECT_INDEX < this.effectComboBox.Items.Count))
            {
                this.mediator.SetEffectsList();
                index = SlideshowConstants.DEFAULT_EFFECT_INDEX;
            }
            // A changed index raises SelectedIndexChanged, which passes it to the mediator; -1
            // clears the selection and that handler skips it.
            this.effectComboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Only this button of the pair is wired; its CheckedChanged fires both when it is checked
        /// and when its partner is, so both modes reach the mediator.
        /// </summary>
        private void startAtCursorRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.mediator.SetStartAtCursor(this.startAtCursorRadioButton.Checked);
            this.startPositionTextBox.Enabled = !this.startAtCursorRadioButton.Checked;
        }

        /// <summary>
        /// Only one of the two length boxes is editable at a time, matching the chosen setting.
        /// </summary>
        private void pictureLengthRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.mediator.SetLengthSetting(this.pictureLengthRadioButton.Checked ? SlideshowLengthSetting.PictureLength : SlideshowLengthSetting.TotalLength);
            this.secsPerSlideTextBox.Enabled = this.pictureLengthRadioButton.Checked;
            this.totalLengthTextBox.Enabled = !this.pictureLengthRadioButton.Checked;
        }

        /// <summary>
        /// Leaving a box and pressing Enter both apply its text, so an edit counts even without
        /// Enter.
        /// </summary>
        private void settingTextBox_Leave(object sender, EventArgs e)
        {
            this.ApplySetting((TextBox)sender);
        }

        private void settingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Enter == e.KeyCode)
            {
                this.ApplySetting((TextBox)sender);
                // Keeps the Enter from being passed on as a key press once it has been handled.
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// The raw text goes to the mediator, which reports the resulting values back through the
        /// change events; the two read-only boxes are not wired here, and any other exception
        /// passes to the caller.
        /// </summary>
        private void ApplySetting(TextBox textBox)
        {
            try
            {
                if (textBox == this.startPositionTextBox)
                {
                    this.mediator.SetStartPos(textBox.Text);
                }
                else if (textBox == this.secsPerSlideTextBox)
                {
                    this.mediator.SetSlideLength(textBox.Text);
                }
                else if (textBox == this.totalLengthTextBox)
                {
                    this.mediator.SetTotalLength(textBox.Text);
                }
                else if (textBox == this.overlapTextBox)
                {
                    this.mediator.SetOverlap(textBox.Text);
                }
            }
            catch (FormatException)
            {
                // A time that can't be read leaves the setting as it was.
                textBox.SelectAll();
            }
        }

        private void effectComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1, after the list is cleared or no effect matched, is not passed on.
            if (this.effectComboBox.SelectedIndex >= 0)
            {
                this.mediator.SetSelectedEffect(this.effectComboBox.SelectedIndex);
            }
        }

        private void saveDefaultsButton_Click(object sender, EventArgs e)
        {
            this.mediator.SaveAsDefaults();
        }

        /// <summary>
        /// Bad pictures are shown to the user, whose answer picks the mode of the second try:
        /// Retry leaves them out, Ignore puts empty events in their places, Cancel does nothing.
        /// </summary>
        private void createButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The first try uses the default mode, which throws CreateSlideshowException
                // listing the bad pictures.
                this.mediator.CreateSlideshow();
            }
            catch (CreateSlideshowException ex)
            {
                using (CreateSlideshowError errorDialog = new CreateSlideshowError(ex.Errors))
                {
                    // The dialog is shown over the Vegas main window; any answer other than Retry
                    // or Ignore creates nothing.
                    switch (errorDialog.ShowDialog(this.mediator.VegasMainWindow))
                    {
                        case DialogResult.Retry:
                            this.mediator.CreateSlideshow(CreateSlideshowMode.SkipBadFiles);
                            break;
                        case DialogResult.Ignore:
                            this.mediator.CreateSlideshow(CreateSlideshowMode.InsertEmptyEventsForBadFiles);
                            break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Keys come from designer texts and control names, so renaming a control changes its
        /// tooltip key too.
        /// </summary>
        private static string LRZ(string rezID)
        {
            return SlideshowModule.LRZ(rezID);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One picture of the list, drawn with a frame when selected and a bar on the side where a
        /// drag would drop.
        /// </summary>
        private class Thumbnail : PictureBox
        {
            /// <summary>
            /// Read by OnPaint; changed only through Selected so each change repaints.
            /// </summary>
            private bool selected;
            private DragTargetStyle dragTarget = DragTargetStyle.None;

            /// <summary>
            /// AllowDrop lets each thumbnail receive drag events itself, and Zoom keeps the
            /// picture's proportions inside the square; the picture is set last, after the size.
            /// </summary>
            internal Thumbnail(Picture picture)
            {
                this.Size = new Size(SlideshowConstants.THUMBNAIL_DIMENSION, SlideshowConstants.THUMBNAIL_DIMENSION);
                this.Margin = new Padding(SlideshowConstants.PICTURE_PADDING);
                this.SizeMode = PictureBoxSizeMode.Zoom;
                this.AllowDrop = true;
                this.Picture = picture;
            }

            /// <summary>
            /// The picture is kept in Tag; the value must not be null, because its Image is read,
            /// and the control is repainted so the frame and bar are drawn again.
            /// </summary>
            internal Picture Picture
            {
                get { return (Picture)this.Tag; }
                set
                {
                    this.Tag = value;
                    this.Image = value.Image;
                    this.Invalidate();
                }
            }

            /// <summary>
            /// Each change repaints so the frame appears or goes at once.
            /// </summary>
            internal bool Selected
            {
                get { return this.selected; }
                set
                {
                    this.selected = value;
                    this.Invalidate();
                }
            }

            /// <summary>
            /// The value decides whether OnPaint draws the drop bar and on which side.
            /// </summary>
            internal DragTargetStyle DragTarget
            {
                get { return this.dragTarget; }
                set
                {
                    this.dragTarget = value;
                    this.Invalidate();
                }
            }

            /// <summary>
            /// A pen is centered on its line, so the frame is inset by half its width to stay
            /// inside; with a width of 4 and a 100 by 100 thumbnail it is drawn at (2, 2), 96 by
            /// 96, and covers pixels 0 to 100.
            /// </summary>
            protected override void OnPaint(PaintEventArgs pe)
            {
                base.OnPaint(pe);
                int width = SlideshowConstants.PICTURE_PADDING;
                if (this.selected)
                {
                    using (Pen pen = new Pen(SystemColors.Highlight, width))
                    {
                        pe.Graphics.DrawRectangle(pen, width / 2, width / 2, this.Width - width, this.Height - width);
                    }
                }
                if (DragTargetStyle.None != this.dragTarget)
                {
                    // The bar is drawn after the frame and covers it on its side; on a 100 pixel
                    // thumbnail with width 4 the right bar starts at 96.
                    int x = (DragTargetStyle.Left == this.dragTarget) ? 0 : this.Width - width;
                    using (Brush brush = new SolidBrush(SlideshowConstants.DRAG_HIGHLIGHT))
                    {
                        pe.Graphics.FillRectangle(brush, x, 0, width, this.Height);
                    }
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.commandToolStrip = new System.Windows.Forms.ToolStrip();
            this.picturesPanel = new Sony.Vegas.Slideshow.NoAutoScrollFlowLayoutPanel();
            this.startGroupBox = new System.Windows.Forms.GroupBox();
            this.startAtCursorRadioButton = new System.Windows.Forms.RadioButton();
            this.startAtPositionRadioButton = new System.Windows.Forms.RadioButton();
            this.startPositionTextBox = new System.Windows.Forms.TextBox();
            this.lengthGroupBox = new System.Windows.Forms.GroupBox();
            this.pictureLengthRadioButton = new System.Windows.Forms.RadioButton();
            this.secsPerSlideTextBox = new System.Windows.Forms.TextBox();
            this.totalLengthRadioButton = new System.Windows.Forms.RadioButton();
            this.totalLengthTextBox = new System.Windows.Forms.TextBox();
            this.overlapLabel = new System.Windows.Forms.Label();
            this.overlapTextBox = new System.Windows.Forms.TextBox();
            this.computedPictureLengthLabel = new System.Windows.Forms.Label();
            this.computedPictureLengthTextBox = new System.Windows.Forms.TextBox();
            this.actualSlideshowLengthLabel = new System.Windows.Forms.Label();
            this.actualSlideshowLengthTextBox = new System.Windows.Forms.TextBox();
            this.effectLabel = new System.Windows.Forms.Label();
            this.effectComboBox = new System.Windows.Forms.ComboBox();
            this.saveDefaultsButton = new System.Windows.Forms.Button();
            this.createButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.startGroupBox.SuspendLayout();
            this.lengthGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // commandToolStrip
            // 
            this.commandToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.commandToolStrip.Location = new System.Drawing.Point(0, 0);
            this.commandToolStrip.Name = "commandToolStrip";
            this.commandToolStrip.Size = new System.Drawing.Size(640, 25);
            this.commandToolStrip.TabIndex = 0;
            // 
            // picturesPanel
            // 
            this.picturesPanel.AllowDrop = true;
            this.picturesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.picturesPanel.AutoScroll = true;
            this.picturesPanel.BackColor = System.Drawing.SystemColors.Window;
            this.picturesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picturesPanel.Location = new System.Drawing.Point(6, 28);
            this.picturesPanel.Name = "picturesPanel";
            this.picturesPanel.Size = new System.Drawing.Size(628, 236);
            this.picturesPanel.TabIndex = 1;
            this.picturesPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.picturesPanel_DragOver);
            // 
            // startGroupBox
            // 
            this.startGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startGroupBox.Controls.Add(this.startAtCursorRadioButton);
            this.startGroupBox.Controls.Add(this.startAtPositionRadioButton);
            this.startGroupBox.Controls.Add(this.startPositionTextBox);
            this.startGroupBox.Location = new System.Drawing.Point(6, 270);
            this.startGroupBox.Name = "startGroupBox";
            this.startGroupBox.Size = new System.Drawing.Size(180, 164);
            this.startGroupBox.TabIndex = 2;
            this.startGroupBox.TabStop = false;
            this.startGroupBox.Text = "startGroupBox";
            // 
            // startAtCursorRadioButton
            // 
            this.startAtCursorRadioButton.Location = new System.Drawing.Point(10, 20);
            this.startAtCursorRadioButton.Name = "startAtCursorRadioButton";
            this.startAtCursorRadioButton.Size = new System.Drawing.Size(160, 20);
            this.startAtCursorRadioButton.TabIndex = 0;
            this.startAtCursorRadioButton.Text = "startAtCursorRadioButton";
            this.startAtCursorRadioButton.CheckedChanged += new System.EventHandler(this.startAtCursorRadioButton_CheckedChanged);
            // 
            // startAtPositionRadioButton
            // 
            this.startAtPositionRadioButton.Location = new System.Drawing.Point(10, 44);
            this.startAtPositionRadioButton.Name = "startAtPositionRadioButton";
            this.startAtPositionRadioButton.Size = new System.Drawing.Size(160, 20);
            this.startAtPositionRadioButton.TabIndex = 1;
            this.startAtPositionRadioButton.Text = "startAtPositionRadioButton";
            // 
            // startPositionTextBox
            // 
            this.startPositionTextBox.Location = new System.Drawing.Point(28, 67);
            this.startPositionTextBox.Name = "startPositionTextBox";
            this.startPositionTextBox.Size = new System.Drawing.Size(140, 20);
            this.startPositionTextBox.TabIndex = 2;
            this.startPositionTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.settingTextBox_KeyDown);
            this.startPositionTextBox.Leave += new System.EventHandler(this.settingTextBox_Leave);
            // 
            // lengthGroupBox
            // 
            this.lengthGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lengthGroupBox.Controls.Add(this.pictureLengthRadioButton);
            this.lengthGroupBox.Controls.Add(this.secsPerSlideTextBox);
            this.lengthGroupBox.Controls.Add(this.totalLengthRadioButton);
            this.lengthGroupBox.Controls.Add(this.totalLengthTextBox);
            this.lengthGroupBox.Controls.Add(this.overlapLabel);
            this.lengthGroupBox.Controls.Add(this.overlapTextBox);
            this.lengthGroupBox.Controls.Add(this.computedPictureLengthLabel);
            this.lengthGroupBox.Controls.Add(this.computedPictureLengthTextBox);
            this.lengthGroupBox.Controls.Add(this.actualSlideshowLengthLabel);
            this.lengthGroupBox.Controls.Add(this.actualSlideshowLengthTextBox);
            this.lengthGroupBox.Location = new System.Drawing.Point(192, 270);
            this.lengthGroupBox.Name = "lengthGroupBox";
            this.lengthGroupBox.Size = new System.Drawing.Size(270, 164);
            this.lengthGroupBox.TabIndex = 3;
            this.lengthGroupBox.TabStop = false;
            this.lengthGroupBox.Text = "lengthGroupBox";
            // 
            // pictureLengthRadioButton
            // 
            this.pictureLengthRadioButton.Location = new System.Drawing.Point(10, 20);
            this.pictureLengthRadioButton.Name = "pictureLengthRadioButton";
            this.pictureLengthRadioButton.Size = new System.Drawing.Size(155, 20);
            this.pictureLengthRadioButton.TabIndex = 0;
            this.pictureLengthRadioButton.Text = "pictureLengthRadioButton";
            this.pictureLengthRadioButton.CheckedChanged += new System.EventHandler(this.pictureLengthRadioButton_CheckedChanged);
            // 
            // secsPerSlideTextBox
            // 
            this.secsPerSlideTextBox.Location = new System.Drawing.Point(170, 19);
            this.secsPerSlideTextBox.Name = "secsPerSlideTextBox";
            this.secsPerSlideTextBox.Size = new System.Drawing.Size(90, 20);
            this.secsPerSlideTextBox.TabIndex = 1;
            this.secsPerSlideTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.settingTextBox_KeyDown);
            this.secsPerSlideTextBox.Leave += new System.EventHandler(this.settingTextBox_Leave);
            // 
            // totalLengthRadioButton
            // 
            this.totalLengthRadioButton.Location = new System.Drawing.Point(10, 46);
            this.totalLengthRadioButton.Name = "totalLengthRadioButton";
            this.totalLengthRadioButton.Size = new System.Drawing.Size(155, 20);
            this.totalLengthRadioButton.TabIndex = 2;
            this.totalLengthRadioButton.Text = "totalLengthRadioButton";
            // 
            // totalLengthTextBox
            // 
            this.totalLengthTextBox.Location = new System.Drawing.Point(170, 45);
            this.totalLengthTextBox.Name = "totalLengthTextBox";
            this.totalLengthTextBox.Size = new System.Drawing.Size(90, 20);
            this.totalLengthTextBox.TabIndex = 3;
            this.totalLengthTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.settingTextBox_KeyDown);
            this.totalLengthTextBox.Leave += new System.EventHandler(this.settingTextBox_Leave);
            // 
            // overlapLabel
            // 
            this.overlapLabel.AutoSize = true;
            this.overlapLabel.Location = new System.Drawing.Point(8, 75);
            this.overlapLabel.Name = "overlapLabel";
            this.overlapLabel.Size = new System.Drawing.Size(150, 13);
            this.overlapLabel.TabIndex = 4;
            this.overlapLabel.Text = "overlapLabel";
            // 
            // overlapTextBox
            // 
            this.overlapTextBox.Location = new System.Drawing.Point(170, 72);
            this.overlapTextBox.Name = "overlapTextBox";
            this.overlapTextBox.Size = new System.Drawing.Size(90, 20);
            this.overlapTextBox.TabIndex = 5;
            this.overlapTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.settingTextBox_KeyDown);
            this.overlapTextBox.Leave += new System.EventHandler(this.settingTextBox_Leave);
            // 
            // computedPictureLengthLabel
            // 
            this.computedPictureLengthLabel.AutoSize = true;
            this.computedPictureLengthLabel.Location = new System.Drawing.Point(8, 104);
            this.computedPictureLengthLabel.Name = "computedPictureLengthLabel";
            this.computedPictureLengthLabel.Size = new System.Drawing.Size(150, 13);
            this.computedPictureLengthLabel.TabIndex = 6;
            this.computedPictureLengthLabel.Text = "computedPictureLengthLabel";
            // 
            // computedPictureLengthTextBox
            // 
            this.computedPictureLengthTextBox.Location = new System.Drawing.Point(170, 101);
            this.computedPictureLengthTextBox.Name = "computedPictureLengthTextBox";
            this.computedPictureLengthTextBox.ReadOnly = true;
            this.computedPictureLengthTextBox.Size = new System.Drawing.Size(90, 20);
            this.computedPictureLengthTextBox.TabIndex = 7;
            // 
            // actualSlideshowLengthLabel
            // 
            this.actualSlideshowLengthLabel.AutoSize = true;
            this.actualSlideshowLengthLabel.Location = new System.Drawing.Point(8, 133);
            this.actualSlideshowLengthLabel.Name = "actualSlideshowLengthLabel";
            this.actualSlideshowLengthLabel.Size = new System.Drawing.Size(150, 13);
            this.actualSlideshowLengthLabel.TabIndex = 8;
            this.actualSlideshowLengthLabel.Text = "actualSlideshowLengthLabel";
            // 
            // actualSlideshowLengthTextBox
            // 
            this.actualSlideshowLengthTextBox.Location = new System.Drawing.Point(170, 130);
            this.actualSlideshowLengthTextBox.Name = "actualSlideshowLengthTextBox";
            this.actualSlideshowLengthTextBox.ReadOnly = true;
            this.actualSlideshowLengthTextBox.Size = new System.Drawing.Size(90, 20);
            this.actualSlideshowLengthTextBox.TabIndex = 9;
            // 
            // effectLabel
            // 
            this.effectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.effectLabel.AutoSize = true;
            this.effectLabel.Location = new System.Drawing.Point(470, 276);
            this.effectLabel.Name = "effectLabel";
            this.effectLabel.Size = new System.Drawing.Size(160, 13);
            this.effectLabel.TabIndex = 4;
            this.effectLabel.Text = "effectLabel";
            // 
            // effectComboBox
            // 
            this.effectComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.effectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.effectComboBox.Location = new System.Drawing.Point(470, 294);
            this.effectComboBox.Name = "effectComboBox";
            this.effectComboBox.Size = new System.Drawing.Size(164, 21);
            this.effectComboBox.TabIndex = 5;
            this.effectComboBox.SelectedIndexChanged += new System.EventHandler(this.effectComboBox_SelectedIndexChanged);
            // 
            // saveDefaultsButton
            // 
            this.saveDefaultsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveDefaultsButton.Location = new System.Drawing.Point(470, 382);
            this.saveDefaultsButton.Name = "saveDefaultsButton";
            this.saveDefaultsButton.Size = new System.Drawing.Size(164, 23);
            this.saveDefaultsButton.TabIndex = 6;
            this.saveDefaultsButton.Text = "saveDefaultsButton";
            this.saveDefaultsButton.UseVisualStyleBackColor = true;
            this.saveDefaultsButton.Click += new System.EventHandler(this.saveDefaultsButton_Click);
            // 
            // createButton
            // 
            this.createButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.createButton.Location = new System.Drawing.Point(470, 411);
            this.createButton.Name = "createButton";
            this.createButton.Size = new System.Drawing.Size(164, 23);
            this.createButton.TabIndex = 7;
            this.createButton.Text = "createButton";
            this.createButton.UseVisualStyleBackColor = true;
            this.createButton.Click += new System.EventHandler(this.createButton_Click);
            // 
            // SlideshowView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.createButton);
            this.Controls.Add(this.saveDefaultsButton);
            this.Controls.Add(this.effectComboBox);
            this.Controls.Add(this.effectLabel);
            this.Controls.Add(this.lengthGroupBox);
            this.Controls.Add(this.startGroupBox);
            this.Controls.Add(this.picturesPanel);
            this.Controls.Add(this.commandToolStrip);
            this.Name = "SlideshowView";
            this.Size = new System.Drawing.Size(640, 440);
            this.startGroupBox.ResumeLayout(false);
            this.startGroupBox.PerformLayout();
            this.lengthGroupBox.ResumeLayout(false);
            this.lengthGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
