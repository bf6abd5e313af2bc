/*
 * Connects a slideshow dock panel to the host editor by holding one SlideshowSettings object,
 * changing it through small setter methods and raising a matching change event after each change
 * so subscribers can redraw. Pictures are added, rotated, moved and deleted in the settings'
 * picture list, and each operation reports the affected indices or pictures through its own event.
 * CreateSlideshow reads those settings to place one video event per picture on a track inside a
 * single undo block, and ApplyEffects gives each event a random transition, framing, pan and zoom.
 * Transition sets load lazily from an XML file, and SetEffectsList relies on that list having been
 * loaded through EffectsList first.
 */
namespace Sony.Vegas.Slideshow {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;

    internal class SlideshowMediator : CustomCommand {
        /// <summary>
        /// This list loads lazily from the XML beside the install directory and is sorted once. A
        /// read failure is swallowed, so _effects stays null, this access returns null and the next
        /// access tries again.
        /// </summary>
        internal List<SlideshowTransitionSet> EffectsList {
            get {
                // The read and sort run only while the cache is empty, so a file that loaded once
                // is not read again.
                if(this._effects == null) {
                    try {
                        // Sort uses the ordering that SlideshowTransitionSet defines for itself.
                        this._effects = SlideshowTransitionSet.ReadFromXml(this.GetTransitionsPath());
                        this._effects.Sort();
                    } catch(Exception) {
                    }
                }
                // Validation runs on every access, not only after a fresh load, so transitions are
                // checked against the host's plug-ins each time the list is read.
                if(this._effects != null) {
                    this.ValidateEffects();
                }
                return this._effects;
            }
        }

        /// <summary>
        /// Removes from each cached set every transition whose plug-in class the host cannot find,
        /// and every transition whose preset index is larger than the plug-in's preset count. A
        /// Preset of -1 means no preset and skips the preset check. The sets are changed in place,
        /// so removals last for as long as the cache does.
        /// </summary>
        private void ValidateEffects() {
            List<SlideshowTransition> toRemove;
            PlugInNode plugInNode;
            foreach(SlideshowTransitionSet transitions in this._effects) {
                toRemove = new List<SlideshowTransition>();
                foreach(SlideshowTransition transition in transitions.Transitions) {
                    plugInNode = this._vegas.Transitions.GetChildByClassID(transition.ClassID);
                    // A preset equal to the preset count passes this test. ApplyEffects later
                    // checks the same index against the count again before it uses it.
                    if((plugInNode == null) || ((transition.Preset != -1) && (plugInNode.Presets.Count < transition.Preset))) {
                        toRemove.Add(transition);
                    }
                }

                // Removal happens after the scan, so the collection being enumerated is never
                // changed inside its own loop.
                foreach(SlideshowTransition removal in toRemove) {
                    transitions.Transitions.Remove(removal);
                    SlideshowDebug.Print("Removing transition from transition set ({0}) (classID: ({1}), preset: ({2})", transitions.Name, removal.ClassID, removal.Preset);
                }
            }
        }

        /// <summary>
        /// One shared instance backs every coin flip, so repeated calls draw from the same sequence
        /// instead of reseeding.
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// The command is registered under Tools but kept off the toolbar, the menus and the
        /// keybindings. The settings start as a fresh default object; saved defaults are applied
        /// only when LoadDefaultSettings runs.
        /// </summary>
        public SlideshowMediator(Vegas vegas) : base(CommandCategory.Tools, "Slideshow") {
            this.CanAddToToolbar = false;
            this.CanAddToMenu = false;
            this.CanAddToKeybindings = false;
            SlideshowDebug.Print("Entering...");
            this._settings = new SlideshowSettings();
            this._vegas = vegas;
            SlideshowDebug.Print("Project Properties: {0} x {1}", vegas.Project.Video.Width, vegas.Project.Video.Height);
        }

        internal System.Windows.Forms.IWin32Window VegasMainWindow {
            get {
                return this._vegas.MainWindow;
            }
        }

        /// <summary>
        /// Reads and writes the host's stored folder for adding pictures.
        /// </summary>
        internal string LastAddPicturesDirectory {
            get {
                string path;
                Vegas.COM.GetLastAddPicturesDirectory(out path);
                // An empty stored path, or one whose folder no longer exists, falls back to the
                // user's My Pictures folder. The fallback is returned but not written back.
                if((string.IsNullOrEmpty(path)) || !Directory.Exists(path)) {
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                }
                return path;
            }
            set {
                SlideshowDebug.Print("Setting Last Add Pictures Directory to ({0})", value);
                Vegas.COM.SetLastAddPicturesDirectory(value);
            }
        }

        /// <summary>
        /// Shows the slideshow dock view, building one only when the host cannot activate an
        /// existing view with the same instance name. This prevents a second panel from being
        /// loaded on each invoke.
        /// </summary>
        protected override void OnInvoked(EventArgs args) {
            SlideshowDebug.Print("Entering...");
            try {
                if(!this._vegas.ActivateDockView(SlideshowConstants.DOCK_VIEW_INSTANCE_NAME)) {
                    SlideshowDebug.Print("OnInvoked::ActivateDockView() Failed");
                    SlideshowDockWnd view = new SlideshowDockWnd(this, SlideshowConstants.DOCK_VIEW_INSTANCE_NAME);
                    this._vegas.LoadDockView(view);
                } else {
                    SlideshowDebug.Print("OnInvoked::ActivateDockView() Succeeded");
                }
            } catch(Exception ex) {
                // Any failure while building or loading the view is shown to the user in an error
                // dialog and is not rethrown.
                this._vegas.ShowError(LRZ("errInvoked"), ex.ToString());
            } finally {
                // The base handler runs in every case, including when the dock view fails to load.
                base.OnInvoked(args);
            }
        }

        /// <summary>
        /// The defaults are copied into the existing settings object rather than replacing it, so
        /// code holding a reference to it sees the new values. Every change event is then raised so
        /// listeners refresh.
        /// </summary>
        internal void LoadDefaultSettings() {
            SlideshowDebug.Print("Entering...");
            this._settings.CopySettings(DefaultSettings.GetDefaults(this.GetSettingsPath()));
            this.OnRefreshAllSettings();
        }

        /// <summary>
        /// Raises each setting's change event once, from the current settings. An event with no
        /// subscribers is skipped by its own null check.
        /// </summary>
        private void OnRefreshAllSettings() {
            this.OnStartModeChanged();
            this.OnStartPosChanged();
            this.OnLengthSettingChanged();
            this.OnSecsPerSlideChanged();
            this.OnTotalSlideshowLengthChanged();
            this.OnComputedPictureLengthChanged();
            this.OnOverlapChanged();
            this.OnSelectedEffectChanged();
            this.OnActualSlideshowLengthChanged();
        }

        private EventHandler<SelectedEffectChangedEventArgs> _selectedEffectChanged;

        internal event EventHandler<SelectedEffectChangedEventArgs> SelectedEffectChanged {
            // Synchronized accessors lock the instance while a handler is added or removed.
            // Raising the event takes no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._selectedEffectChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._selectedEffectChanged -= value; }
        }

        private void OnSelectedEffectChanged() {
            if(this._selectedEffectChanged != null) {
                this._selectedEffectChanged(this, new SelectedEffectChangedEventArgs(this._settings.Effects));
            }
        }

        private EventHandler<StartModeChangedEventArgs> _startModeChanged;

        internal event EventHandler<StartModeChangedEventArgs> StartModeChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._startModeChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._startModeChanged -= value; }
        }

        private void OnStartModeChanged() {
            if(this._startModeChanged != null) {
                this._startModeChanged(this, new StartModeChangedEventArgs(this._settings.StartAtCursor));
            }
        }

        /// <summary>
        /// Uses prompt mode, so any missing or unreadable picture aborts the build with an
        /// exception listing the errors.
        /// </summary>
        internal void CreateSlideshow() {
            this.CreateSlideshow(CreateSlideshowMode.PromptForBadFiles);
        }

        /// <summary>
        /// Places one event per picture on the destination track. Each event starts one slideStep
        /// after the previous one, so consecutive events overlap by SecsOfOverlap. The picture's
        /// orientation is written to its media streams before the event receives its take and
        /// effects. All edits share one undo block.
        /// </summary>
        internal void CreateSlideshow(CreateSlideshowMode mode) {
            using(UndoBlock block = new UndoBlock(LRZ("undoTitle"))) {
                SlideshowDebug.Print("Entering...");
                Project project = this._vegas.Project;
                VideoTrack destinationTrack = this.GetDestinationTrack(project);
                Timecode transportPosition;
                // The start is either the live cursor position or the stored start timecode,
                // depending on the StartAtCursor setting.
                if(this._settings.StartAtCursor) {
                    transportPosition = this._vegas.Transport.CursorPosition;
                } else {
                    transportPosition = this._settings.SlideshowStartTimecode;
                }

                Timecode clipTimecode = this._settings.ActualPictureLength;
                // Example: a 5 s picture length with 1 s of overlap gives a step of 4 s, so events
                // start at 0, 4 and 8 s and each runs 5 s.
                Timecode slideStep = clipTimecode - Timecode.FromSeconds(this._settings.SecsOfOverlap);
                List<PictureError> errors = new List<PictureError>();
                List<int> badPhotos = new List<int>();
                // The host preference is read once and applied to every event in this pass.
                bool reduceInterlace = this.ReduceInterlaceFlicker();
                for(int i = 0; i < this._settings.Pictures.Count; ++i) {
                    Picture pict = this._settings.Pictures[i];

                    bool error = false;
                    if(!File.Exists(pict.Path)) {
                        errors.Add(new PictureError(pict.Path, PictureErrorCode.FileNotFound));
                        error = true;
                    }

                    Media media = null;
                    VideoEvent vEvent = null;
                    if(!error) {
                        // Media already in the project's pool is reused, so a path that appears
                        // twice shares one media object.
                        media = this._vegas.Project.MediaPool.Find(pict.Path);
                        if(media == null) {
                            media = new Media(pict.Path);
                        }

                        // An unreadable file is recorded too, and the mode below treats it as
                        // a missing one.
                        if((!media.IsValid()) || (media.IsOffline())) {
                            errors.Add(new PictureError(pict.Path, PictureErrorCode.CouldNotRead));
                            error = true;
                        }
                    }

                    if(!error) {
                        vEvent = destinationTrack.AddVideoEvent(transportPosition, clipTimecode);
                        transportPosition += slideStep;
                    } else {
                        // InsertEmptyEventsForBadFiles keeps an empty event and advances the position, so later
                        // slides keep their planned timing. SkipBadFiles adds no event and
                        // advances nothing, so the slides that follow close the gap. Only the
                        // index is kept, so the picture can be removed from the list after the
                        // loop.
                        if(CreateSlideshowMode.InsertEmptyEventsForBadFiles == mode) {
                            vEvent = destinationTrack.AddVideoEvent(transportPosition, clipTimecode);
                            transportPosition += slideStep;
                        } else if(CreateSlideshowMode.SkipBadFiles == mode) {
                            badPhotos.Add(i);
                        }
                        // In prompt mode neither branch above runs. The loop still checks every
                        // remaining picture, so all errors are collected in one pass.
                        continue;
                    }

                    // Orientation is written to every stream of the media. Shared media therefore
                    // carries the rotation of the last picture that used it.
                    foreach(VideoStream stream in media.Streams) {
                        if(stream.Rotation != pict.Orientation) {
                            stream.Rotation = pict.Orientation;
                        }
                    }
                    // Only the first video stream becomes the event's take.
                    vEvent.AddTake(media.GetVideoStreamByIndex(0));

                    this.ApplyEffects(vEvent, this._settings.Effects);
                    vEvent.ReduceInterlace = reduceInterlace;
                }

                // The errors are thrown only in prompt mode. The caller can show them and call
                // again with InsertEmptyEventsForBadFiles or SkipBadFiles.
                if((errors.Count > 0) && (CreateSlideshowMode.PromptForBadFiles == mode)) {
                    // Cancel is set before the throw so the undo block, which the using statement
                    // then disposes, does not keep the events already placed in this pass.
                    block.Cancel = true;
                    throw new CreateSlideshowException(errors);
                }

                // Indices were collected in ascending order. DeletePhotos re-sorts them, and its
                // deletion events update listeners.
                if(CreateSlideshowMode.SkipBadFiles == mode) {
                    this.DeletePhotos(badPhotos);
                }

                // Moves the cursor to the end of the last placed event. Example: three 5 s slides
                // with a 4 s step from 0 leave the position at 12; 12 - 4 + 5 = 13 s, the end of
                // the third event.
                this._vegas.Transport.CursorPosition = transportPosition - slideStep + this._settings.ActualPictureLength;
                this._vegas.Transport.ViewCursor(false);
                this.OnSlideshowCreated();
            }
        }

        /// <summary>
        /// Gives one event a random fade-in transition from the set, then sizes its first motion
        /// keyframe to the project frame, then adds pan and zoom keyframes if the set asks for
        /// them. The pan and zoom steps act on bounds that have already been framed, so the framing
        /// must come first.
        /// </summary>
        private void ApplyEffects(VideoEvent vEvent, SlideshowTransitionSet effects) {
            // A new Effect is built for each event, so events never share one transition instance.
            if(effects.HasTransitions) {
                SlideshowTransition transition = effects.GetRandomTransition();
                PlugInNode plugInNode = this._vegas.Transitions.GetChildByClassID(transition.ClassID);
                Effect transitionEffect = new Effect(plugInNode);
                vEvent.FadeIn.Transition = transitionEffect;
                // An out-of-range preset, including -1, leaves the transition on the plug-in's own
                // default settings and is only logged.
                if((0 <= transition.Preset) && (transition.Preset < plugInNode.Presets.Count)) {
                    transitionEffect.Preset = plugInNode.Presets[transition.Preset].Name;
                } else {
                    SlideshowDebug.Print("presetIndex {0} was out of range", transition.Preset);
                }
            }

            Size projectSize = new Size(this._vegas.Project.Video.Width, this._vegas.Project.Video.Height);
            double projectAspectRatio = (double)projectSize.Width / projectSize.Height;
            double projectPixelAspectRatio = this._vegas.Project.Video.PixelAspectRatio;
            SlideshowDebug.Print("Project Dimensions: {0} x {1}\nProject Aspect Ratio: {2}\nProject Pixel Aspect Ratio: {3}", projectSize.Width, projectSize.Height, projectAspectRatio, projectPixelAspectRatio);

            if(effects.CropToFill()) {
                //first calculate the aspect ratio of the project as expressed by bounds
                double projectMediaPixelAspectRatio = 1.0;
                if(vEvent.ActiveTake.Media.HasVideo()) {
                    projectMediaPixelAspectRatio = vEvent.ActiveTake.Media.GetVideoStreamByIndex(0).PixelAspectRatio;
                    // A missing or near-zero media pixel aspect ratio is treated as square pixels,
                    // so the ratio below cannot collapse to zero.
                    if(0.001 > projectMediaPixelAspectRatio) {
                        projectMediaPixelAspectRatio = 1.0;
                    }
                }

                // Example: 720 x 480 at pixel aspect 0.9 with square media gives 720 × 0.9 / 480 =
                // 1.35.
                double aspect = (projectSize.Width * projectPixelAspectRatio) / (projectSize.Height) * projectMediaPixelAspectRatio;
                if(0.001 < aspect) {
                    //Now change the first keyframes bounds to maintain project aspect ratio
                    VideoMotionBounds bounds = vEvent.VideoMotion.Keyframes[0].Bounds;
                    SlideshowDebug.Print("aspect: {0}", aspect);

                    // The width is first fitted to the full height. If that width would exceed the
                    // current width, the width is kept and the height is derived from it instead.
                    // Example: 1000 x 1000 bounds at aspect 1.5 give 1500, which is clamped to
                    // 1000 with a height of 666.7. The 1600 x 900 bounds at aspect 1.333 give 1200
                    // x 900.
                    double bottomRightY = bounds.BottomRight.Y;
                    double bottomRightX = aspect * bottomRightY;
                    if(bottomRightX > bounds.BottomRight.X) {
                        bottomRightX = bounds.BottomRight.X;
                        bottomRightY = bottomRightX / aspect;
                    }

                    SlideshowDebug.Print("Old bounds: {0} x {1} New bounds: {2} x {3}", bounds.BottomRight.X, bounds.BottomRight.Y, bottomRightX, bottomRightY);
                    // ScaleBy takes ratios of new size to old, so the example above scales by (1,
                    // 0.667) or (0.75, 1).
                    vEvent.VideoMotion.Keyframes[0].ScaleBy(new VideoMotionVertex((float)(bottomRightX / bounds.BottomRight.X), (float)bottomRightY / bounds.BottomRight.Y));
                }
            } else {
                // Without crop-to-fill, the longer side of the bounds is kept and the other side
                // is set to match the project's display aspect. Square bounds take the "taller"
                // branch.
                VideoMotionBounds bounds = vEvent.VideoMotion.Keyframes[0].Bounds;
                VideoMotionVertex cropWindow = new VideoMotionVertex(bounds.BottomRight.X, bounds.BottomRight.Y);
                if(bounds.BottomRight.X > bounds.BottomRight.Y) { // Bounds wider than high
                    // Example: a 1920 x 1080 project with square pixels and 4000 x 3000 bounds
                    // gives round(4000 / 1.778) = 2250, a scale of (1, 0.75).
                    cropWindow.Y = (float)Math.Round(cropWindow.X / projectPixelAspectRatio / projectAspectRatio);
                } else { // Taller than wide
                    // Example: the same project with 3000 x 4000 bounds gives round(4000 × 1.778)
                    // = 7111, a scale of about (2.37, 1).
                    cropWindow.X = (float)Math.Round(cropWindow.Y * projectPixelAspectRatio * projectAspectRatio);
                }

                // Scale the clip motion effect to match the cropWindow size
                SlideshowDebug.Print("Old bounds: {0} x {1} New bounds: {2} x {3}", bounds.BottomRight.X, bounds.BottomRight.Y, cropWindow.X, cropWindow.Y);
                vEvent.VideoMotion.Keyframes[0].ScaleBy(new VideoMotionVertex(cropWindow.X / bounds.BottomRight.X, cropWindow.Y / bounds.BottomRight.Y));
            }

            // Pan runs before zoom, so the zoom step usually finds the second keyframe that the
            // pan step already created.
            if(effects.HasPan) {
                this.ApplyRandomPan(vEvent.VideoMotion);
            }

            if(effects.HasZoom) {
                this.ApplyZoom(vEvent.VideoMotion);
            }
        }

        /// <summary>
        /// Raised after a slideshow build completes.
        /// </summary>
        internal event EventHandler<EventArgs> SlideshowCreated;

        private void OnSlideshowCreated() {
            if(this.SlideshowCreated != null) {
                this.SlideshowCreated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reads the cache field directly, so EffectsList must already have loaded successfully.
        /// The default index must fall within the loaded list.
        /// </summary>
        internal void SetEffectsList() {
            this._settings.Effects = this._effects[SlideshowConstants.DEFAULT_EFFECT_INDEX];
        }

        internal void SetSlideLength(double slideLength) {
            SlideshowDebug.Print("Entering...");
            this._settings.SecsPerSlide = slideLength;
            this.OnSecsPerSlideChanged();
            this.OnActualSlideshowLengthChanged();
        }

        /// <summary>
        /// Text that does not parse is logged and becomes a slide length of 0.0, which is still
        /// stored and broadcast.
        /// </summary>
        internal void SetSlideLength(string slideLength) {
            SlideshowDebug.Print("Entering...");
            double length = 0.0;
            if(!double.TryParse(slideLength, out length)) {
                SlideshowDebug.Print("Error, could not parse slide duration value <{0}> to double", slideLength);
            }
            this.SetSlideLength(length);
        }
        private EventHandler<SettingValueChangedEventArgs> _secsPerSlideChanged;

        internal event EventHandler<SettingValueChangedEventArgs> SecsPerSlideChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._secsPerSlideChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._secsPerSlideChanged -= value; }
        }

        private void OnSecsPerSlideChanged() {
            if(this._secsPerSlideChanged != null) {
                SettingValueChangedEventArgs args = new SettingValueChangedEventArgs(this._settings.SecsPerSlide.ToString());
                this._secsPerSlideChanged(this, args);
            }
        }

        /// <summary>
        /// Routes through the string overload, so the number is read by Timecode.FromString from
        /// its default text form.
        /// </summary>
        internal void SetStartPos(double startPos) {
            SlideshowDebug.Print("Entering...");
            this.SetStartPos(startPos.ToString());
        }

        internal void SetStartPos(string startPos) {
            SlideshowDebug.Print("Entering...");
            Timecode time = Timecode.FromString(startPos);
            this._settings.SlideshowStartTimecode = time;
            this.OnStartPosChanged();
        }

        private EventHandler<SettingValueChangedEventArgs> _startPosChanged;

        internal event EventHandler<SettingValueChangedEventArgs> StartPosChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._startPosChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._startPosChanged -= value; }
        }

        private void OnStartPosChanged() {
            if(this._startPosChanged != null) {
                SettingValueChangedEventArgs args = new SettingValueChangedEventArgs(this._settings.SlideshowStartTimecode.ToString());
                this._startPosChanged(this, args);
            }
        }

        private EventHandler<SettingValueChangedEventArgs> _totalSlideshowLengthChanged;

        internal event EventHandler<SettingValueChangedEventArgs> TotalSlideshowLengthChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._totalSlideshowLengthChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._totalSlideshowLengthChanged -= value; }
        }

        /// <summary>
        /// Only the total length is stored. The computed picture length and the actual length
        /// derive from it, so their events are raised as well.
        /// </summary>
        internal void SetTotalLength(Timecode totalLength) {
            SlideshowDebug.Print("Entering...");
            this.SetTotalLength(totalLength.ToString());
        }

        internal void SetTotalLength(string totalLength) {
            SlideshowDebug.Print("Entering...");
            this._settings.TotalSlideshowLength = Timecode.FromString(totalLength);
            this.OnTotalSlideshowLengthChanged();
            this.OnComputedPictureLengthChanged();
            this.OnActualSlideshowLengthChanged();
        }

        private void OnTotalSlideshowLengthChanged() {
            if(this._totalSlideshowLengthChanged != null) {
                this._totalSlideshowLengthChanged(this, new SettingValueChangedEventArgs(this._settings.TotalSlideshowLength.ToString()));
            }
        }

        /// <summary>
        /// Rejects an index outside the validated list. No change event is raised, so listeners are
        /// not told of the new selection.
        /// </summary>
        internal void SetSelectedEffect(int index) {
            SlideshowDebug.Print("Entering...");
            if((index < 0) || (this.EffectsList.Count <= index)) {
                throw new ArgumentOutOfRangeException("index", index, "value was out of EffectsList range");
            }

            this._settings.Effects = this.EffectsList[index];
        }

        /// <summary>
        /// Listeners receive only the pictures that this call added. The per-picture and total
        /// lengths are then re-sent, since both depend on the picture count.
        /// </summary>
        internal void AddPhotos(ICollection<string> paths) {
            SlideshowDebug.Print("Entering...");
            IList<Picture> pictures = this._settings.Pictures.Add(paths);
            this.OnPicturesAdded(pictures);
            this.OnComputedPictureLengthChanged();
            this.OnActualSlideshowLengthChanged();
        }
        private EventHandler<PictureAddedEventArgs> _picturesAdded;
        internal event EventHandler<PictureAddedEventArgs> PicturesAdded {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._picturesAdded += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._picturesAdded -= value; }
        }

        private void OnPicturesAdded(IList<Picture> pictures) {
            if(this._picturesAdded != null) {
                this._picturesAdded(this, new PictureAddedEventArgs(pictures));
            }
        }

        /// <summary>
        /// Removes pictures by index. The indices are sorted in descending order so that each
        /// removal leaves the smaller indices still to be removed in place. Example: {1, 3} removes
        /// 3 first, then 1.
        /// </summary>
        internal void DeletePhotos(ICollection<int> indexes) {
            SlideshowDebug.Print("Entering...");
            List<int> killList = new List<int>(indexes);
            killList.Sort();
            killList.Reverse();
            foreach(int index in killList) {
                SlideshowDebug.Print("Attempting to delete element {0}", index);
                this._settings.Pictures.RemoveAt(index);
            }
            // Listeners receive the indices in the same descending order they were removed in.
            this._picturesDeleted(this, new PicturesDeletedEventArgs(killList));
            this.OnComputedPictureLengthChanged();
            this.OnActualSlideshowLengthChanged();
        }

        private EventHandler<PicturesDeletedEventArgs> _picturesDeleted;

        internal event EventHandler<PicturesDeletedEventArgs> PicturesDeleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._picturesDeleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._picturesDeleted -= value; }
        }

        private EventHandler<SettingValueChangedEventArgs> _computedPictureLengthChanged;

        internal event EventHandler<SettingValueChangedEventArgs> ComputedPictureLengthChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._computedPictureLengthChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._computedPictureLengthChanged -= value; }
        }

        /// <summary>
        /// The computed length is formatted with the shared seconds-per-slide format string, not
        /// the default ToString.
        /// </summary>
        private void OnComputedPictureLengthChanged() {
            SlideshowDebug.Print("Entering...");
            if(this._computedPictureLengthChanged != null) {
                this._computedPictureLengthChanged(this, new SettingValueChangedEventArgs(this._settings.GetComputedPictureLength().ToString(SlideshowConstants.SECS_PER_SLIDE_FORMAT_STRING)));
            }
        }

        internal void RotatePictureClockwise(ICollection<int> indexes) {
            SlideshowDebug.Print("Entering...");
            this.RotateThumb(indexes, true);
        }

        internal void RotatePictureCounterClockwise(ICollection<int> indexes) {
            SlideshowDebug.Print("Entering...");
            this.RotateThumb(indexes, false);
        }

        /// <summary>
        /// Rotates each listed picture a quarter turn by its own method and raises one event per
        /// index carrying that picture. Orientation reaches the timeline only when CreateSlideshow
        /// copies it to the media streams.
        /// </summary>
        private void RotateThumb(ICollection<int> indexes, bool isClockwise) {
            SlideshowDebug.Print("Entering...");
            Picture pict;
            foreach(int index in indexes) {
                pict = this._settings.Pictures[index];
                if(isClockwise) {
                    pict.RotateClockwise();
                } else {
                    pict.RotateCounterClockwise();
                }
                this._picturesRotated(this, new PicturesRotatedEventArgs(index, pict));
            }
        }

        private EventHandler<PicturesRotatedEventArgs> _picturesRotated;

        internal event EventHandler<PicturesRotatedEventArgs> PicturesRotated {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._picturesRotated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._picturesRotated -= value; }
        }

        /// <summary>
        /// Moves one picture to the slot after destination, and does nothing when that slot would
        /// be past the end of the list.
        /// </summary>
        private void MovePictureForward(int index, int destination) {
            SlideshowDebug.Print("Entering...");
            if(destination + 1 < this._settings.Pictures.Count) {
                this._settings.Pictures.MoveTo(index, destination + 1);
                this._pictureMoved(this, new PictureMovedEventArgs(index, destination + 1));
            }
        }

        /// <summary>
        /// Sorts the caller's list in place into descending order, so the highest picture moves
        /// first and frees the slot the next one needs. remainingIndexes tracks where each selected
        /// picture currently sits. Example: {2, 3} in five pictures moves 3 to 4, then 2 to 3.
        /// </summary>
        internal void MovePicturesForward(List<int> indexes) {
            indexes.Sort();
            indexes.Reverse();
            List<int> remainingIndexes = new List<int>(indexes);
            int currentRangeIndex = 0;
            foreach(int currentIndex in indexes) {
                // A picture stays put if it is last or if the slot after it holds another selected
                // picture. Example: {3, 4} in five pictures leaves both where they are, so a block
                // keeps its order at the end.
                if(currentIndex < this._settings.Pictures.Count - 1 && !remainingIndexes.Contains(currentIndex + 1)) {
                    this.MovePictureForward(currentIndex, currentIndex);
                    // The selected entries and the remaining entries share positions, so this
                    // records the picture's new index for the checks that follow.
                    remainingIndexes[currentRangeIndex] += 1;
                }
                currentRangeIndex++;
            }
        }

        /// <summary>
        /// Moves one picture to the slot before destination, and does nothing when that slot would
        /// be below zero.
        /// </summary>
        private void MovePictureBackward(int index, int destination) {
            SlideshowDebug.Print("Entering...");
            if(destination - 1 >= 0) {
                this._settings.Pictures.MoveTo(index, destination - 1);
                this._pictureMoved(this, new PictureMovedEventArgs(index, destination - 1));
            }
        }

        /// <summary>
        /// Mirrors MovePicturesForward in ascending order, so the lowest picture moves first.
        /// Example: {0, 1} stays unchanged, because 0 cannot move and 1 is blocked by 0.
        /// </summary>
        internal void MovePicturesBackward(List<int> indexes) {
            indexes.Sort();
            List<int> remainingIndexes = new List<int>(indexes);
            int currentRangeIndex = 0;
            foreach(int currentIndex in indexes) {
                if(currentIndex > 0 && !remainingIndexes.Contains(currentIndex - 1)) {
                    this.MovePictureBackward(currentIndex, currentIndex);
                    remainingIndexes[currentRangeIndex] -= 1;
                }
                currentRangeIndex++;
            }
        }

        /// <summary>
        /// Sorts the caller's list in place, moves every selected picture as a group, and reports
        /// the span of indices that changed along with the new index the list returned. The list
        /// must hold at least one index.
        /// </summary>
        internal void MovePicturesTo(List<int> indexes, int destination) {
            indexes.Sort();
            int newIndex = this._settings.Pictures.MoveTo(indexes, destination);
            // Example: moving [5, 6] to 2 reports 2..6; moving [1, 2] to 7 reports 1..6.
            int startIndex = Math.Min(indexes[0], destination);
            int endIndex = Math.Max(indexes[indexes.Count - 1], destination - 1);
            this._picturesMoved(this, new PicturesMovedEventArgs(startIndex, endIndex, newIndex));
        }

        private EventHandler<PictureMovedEventArgs> _pictureMoved;
        private EventHandler<PicturesMovedEventArgs> _picturesMoved;

        internal event EventHandler<PictureMovedEventArgs> PictureMoved {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._pictureMoved += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._pictureMoved -= value; }
        }

        internal event EventHandler<PicturesMovedEventArgs> PicturesMoved {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._picturesMoved += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._picturesMoved -= value; }
        }

        /// <summary>
        /// Stores the mode and re-sends only the actual length. LengthSettingChanged is not raised
        /// from here.
        /// </summary>
        internal void SetLengthSetting(SlideshowLengthSetting lengthSetting) {
            SlideshowDebug.Print("Entering...");
            this._settings.LengthSetting = lengthSetting;
            this.OnActualSlideshowLengthChanged();
        }

        private EventHandler<LengthSettingChangedEventArgs> _lengthSettingChanged;

        internal event EventHandler<LengthSettingChangedEventArgs> LengthSettingChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._lengthSettingChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._lengthSettingChanged -= value; }
        }

        private void OnLengthSettingChanged() {
            if(this._lengthSettingChanged != null) {
                this._lengthSettingChanged(this, new LengthSettingChangedEventArgs(this._settings.LengthSetting));
            }
        }

        /// <summary>
        /// Shrinks the first keyframe by the pan scale and shifts it by half the size lost, in a
        /// random direction on each axis. The second keyframe is moved twice as far the other way,
        /// which produces a drift across the picture. Example: if the scale turns a 1000-wide frame
        /// into 900, key 0 moves ±50 and key 1 moves ∓100.
        /// </summary>
        private void ApplyRandomPan(VideoMotion motion) {
            SlideshowDebug.Print("Entering...");
            VideoMotionKeyframe key0 = motion.Keyframes[0];
            // The size is measured from the keyframe's corners before and after scaling, so the
            // shift follows whatever the scale actually changed.
            SizeF size = new SizeF((key0.BottomRight.X - key0.BottomLeft.X), key0.BottomLeft.Y - key0.TopLeft.Y);
            key0.ScaleBy(new VideoMotionVertex(SlideshowConstants.PAN_SCALE_AMOUNT, SlideshowConstants.PAN_SCALE_AMOUNT));

            SizeF newSize = new SizeF((key0.BottomRight.X - key0.BottomLeft.X), key0.BottomLeft.Y - key0.TopLeft.Y);
            PointF delta = new PointF(size.Width - newSize.Width, size.Height - newSize.Height);

            int xRand = this.FlipACoin() ? 1 : -1;
            int yRand = this.FlipACoin() ? 1 : -1;
            double xAdjust = xRand * delta.X / 2.0;
            double yAdjust = yRand * delta.Y / 2.0;
            VideoMotionVertex adjust = new VideoMotionVertex((float)xAdjust, (float)yAdjust);

            key0.MoveBy(adjust);
            // A second keyframe is added at the picture length only if the framing step left just
            // one.
            if(motion.Keyframes.Count < 2) {
                VideoMotionKeyframe key1 = new VideoMotionKeyframe(this._settings.ActualPictureLength);
                motion.Keyframes.Add(key1);
            }

            // The same vertex is reused, so it is flipped and doubled only after key 0 has already
            // been moved by it.
            adjust.X = adjust.X * -2.0f;
            adjust.Y = adjust.Y * -2.0f;
            motion.Keyframes[1].MoveBy(adjust);
        }

        /// <summary>
        /// Makes sure a second keyframe exists, then scales either the end keyframe or, on a coin
        /// flip, the start keyframe by 0.85. The choice decides which end of the event the zoom
        /// moves toward.
        /// </summary>
        private void ApplyZoom(VideoMotion motion) {
            SlideshowDebug.Print("Entering...");
            VideoMotionKeyframe key;
            if(motion.Keyframes.Count == 1) {
                key = new VideoMotionKeyframe(this._settings.ActualPictureLength);
                motion.Keyframes.Add(key);
            } else {
                key = motion.Keyframes[1];
            }

            float scale = 0.85f;
            if(this.FlipACoin()) {
                key = motion.Keyframes[0];
            }
            key.ScaleBy(new VideoMotionVertex(scale, scale));
        }

        /// <summary>
        /// Picks the first selected video track. If none is selected it uses the first video track,
        /// and if the project has no video track it adds a new one.
        /// </summary>
        private VideoTrack GetDestinationTrack(Project project) {
            SlideshowDebug.Print("Entering...");
            VideoTrack destinationTrack = null;
            VideoTrack anyTrack = null;
            foreach(Track track in project.Tracks) {
                if(track.IsVideo()) {
                    if(null == anyTrack) {
                        anyTrack = (VideoTrack)track;
                    }
                    if(track.Selected) {
                        destinationTrack = (VideoTrack)track;
                        break;
                    }
                }
            }

            if(null == destinationTrack) {
                if(null == anyTrack) {
                    destinationTrack = project.AddVideoTrack();
                } else {
                    destinationTrack = anyTrack;
                }
            }

            return destinationTrack;
        }

        /// <summary>
        /// Returns the cursor in seconds. A cursor at or before zero returns 0.0.
        /// </summary>
        internal double GetCursorPosition() {
            SlideshowDebug.Print("Entering...");
            if(this._vegas.Transport.CursorPosition.ToMilliseconds() > 0.0) {
                return this._vegas.Transport.CursorPosition.ToMilliseconds() / SlideshowConstants.MILLISECONDS_PER_SECOND;
            } else {
                return 0.0;
            }
        }

        /// <summary>
        /// Next(0, 2) yields 0 or 1, so each outcome has an even chance.
        /// </summary>
        private bool FlipACoin() {
            return (this.random.Next(0, 2) == 0);
        }

        internal PictureList TempGetPictures() {
            return this._settings.Pictures;
        }

        private string LRZ(string rezID) {
            return SlideshowModule.LRZ(rezID);
        }

        /// <summary>
        /// Unparseable text is logged and becomes an overlap of 0.0.
        /// </summary>
        internal void SetOverlap(string overlap) {
            SlideshowDebug.Print("Entering...");
            double result = 0.0;
            if(!double.TryParse(overlap, out result)) {
                SlideshowDebug.Print("Error, could not parse overlap value <{0}> to double", overlap);
            }
            this.SetOverlap(result);
        }

        /// <summary>
        /// Overlap changes the step between slides, so the computed picture length and the actual
        /// length are re-sent with it.
        /// </summary>
        internal void SetOverlap(double overlap) {
            SlideshowDebug.Print("Entering...");
            this._settings.SecsOfOverlap = overlap;
            this.OnOverlapChanged();
            this.OnComputedPictureLengthChanged();
            this.OnActualSlideshowLengthChanged();
        }
        internal event EventHandler<SettingValueChangedEventArgs> OverlapChanged;

        private void OnOverlapChanged() {
            if(this.OverlapChanged != null) {
                SettingValueChangedEventArgs args = new SettingValueChangedEventArgs(this._settings.SecsOfOverlap.ToString());
                this.OverlapChanged(this, args);
            }
        }

        internal event EventHandler<SettingValueChangedEventArgs> ActualSlideshowLengthChanged;

        private void OnActualSlideshowLengthChanged() {
            SlideshowDebug.Print("Entering...");
            if(this.ActualSlideshowLengthChanged != null) {
                this.ActualSlideshowLengthChanged(this, new SettingValueChangedEventArgs(this.GetActualSlideshowLengthText()));
            }
        }

        private string GetActualSlideshowLengthText() {
            SlideshowDebug.Print("Entering...");
            return this._settings.ActualSlideshowLength.ToString();
        }

        internal void SetStartAtCursor(bool startAtCursor) {
            SlideshowDebug.Print("Entering...");
            this._settings.StartAtCursor = startAtCursor;
        }

        internal void SaveAsDefaults() {
            SlideshowDebug.Print("Entering...");
            DefaultSettings.SaveAsNewDefaults(this.GetSettingsPath(), this._settings);
        }

        /// <summary>
        /// Returns the host's stored path for the settings file. When none is stored, it builds one
        /// under the application data folder, records it with the host and deletes any file already
        /// there. Later calls find the stored path and return it without deleting anything.
        /// </summary>
        private string GetSettingsPath() {
            string settingsPath;
            Vegas.COM.GetSpecialPrefsPath(SpecialPrefsPathID.SlideshowPhotos, out settingsPath);
            if(String.IsNullOrEmpty(settingsPath)) {
                string appDataPath = this._vegas.GetApplicationDataPath(Environment.SpecialFolder.ApplicationData);
                settingsPath = Path.Combine(appDataPath, PROJECT_SETTINGS);
                Vegas.COM.SetSpecialPrefsPath(SpecialPrefsPathID.SlideshowPhotos, settingsPath);

                // Delete any stale settings file left at this location
                try {
                    if(File.Exists(settingsPath)) {
                        File.Delete(settingsPath);
                    }
                } catch(Exception) {
                    // Ignore any errors
                }
            }
            return settingsPath;
        }

        /// <summary>
        /// The transitions file is read from beside the host's installation directory, not from
        /// user data.
        /// </summary>
        private string GetTransitionsPath() {
            return Path.Combine(this._vegas.InstallationDirectory, TRANSITIONS_SETTINGS);
        }

        /// <summary>
        /// Raises Load for subscribers.
        /// </summary>
        public void InvokeLoad() {
            SlideshowDebug.Print("Entering...");
            if(this.Load != null) {
                this.Load(this, new EventArgs());
            }
        }

        internal void GetMainToolBarHIL(out IntPtr HILStd, out IntPtr HILHot, out IntPtr HILDis) {
            Vegas.COM.GetMainToolBarHIL(out HILStd, out HILHot, out HILDis);
        }

        internal event EventHandler<EventArgs> Load;

        /// <summary>
        /// Returns the host's reduce-interlace preference for slideshow events. The value starts as
        /// false before the host writes to it.
        /// </summary>
        private bool ReduceInterlaceFlicker() {
            bool reduceInterlaceFlicker = false;
            Vegas.COM.GetReduceInterlaceSlideshowEvents(out reduceInterlaceFlicker);
            return reduceInterlaceFlicker;
        }

        /// <summary>
        /// The picture list is disposed here and the mediator keeps an empty one, so a panel
        /// opened later starts with no pictures.
        /// </summary>
        internal void Closed() {
            this._settings.Pictures.Dispose();
            this._settings.Pictures = new PictureList();
        }

        private const string PROJECT_SETTINGS = "SlideshowSettings.xml";
        private const string TRANSITIONS_SETTINGS = "Sony.Vegas.Slideshow.xml"; // This file must match the AssemblyName/AssemblyTitle in VisualStudio

        /// <summary>
        /// The host instance that every timeline, transport and dock call goes through.
        /// </summary>
        private readonly Vegas _vegas;
        /// <summary>
        /// The one settings object that every setter writes and every change event reads.
        /// LoadDefaultSettings and Closed update it in place rather than replacing it.
        /// </summary>
        private SlideshowSettings _settings;
        /// <summary>
        /// Cache behind EffectsList. It stays null until a read succeeds.
        /// </summary>
        private List<SlideshowTransitionSet> _effects;
    }
}
