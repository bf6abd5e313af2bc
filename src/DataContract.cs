/*
 * Event argument types that each carry one change from a sender to its handlers: a formatted
 * setting value, deleted or moved picture indexes, a rotated picture, picture counts, added
 * pictures, start mode, length setting or chosen effect set. Most properties have private setters,
 * so handlers can only read them. PicturesMovedEventArgs and PictureListChangedEventArgs expose
 * public setters instead.
 */
using System;

namespace Sony.Vegas.Slideshow
{
    internal class SettingValueChangedEventArgs : EventArgs
    {
        public SettingValueChangedEventArgs(string formattedValue)
        {
            this.FormattedValue = formattedValue;
        }

        public string FormattedValue
        { get; private set; }
    }

    internal class PicturesDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the caller's collection reference, so later changes to that collection show
        /// through DeletedIndexes.
        /// </summary>
        public PicturesDeletedEventArgs(System.Collections.Generic.ICollection<int> indexes)
        {
            this.DeletedIndexes = indexes;
        }

        public System.Collections.Generic.ICollection<int> DeletedIndexes
        { get; private set; }
    }

    internal class PicturesRotatedEventArgs : EventArgs
    {
        public PicturesRotatedEventArgs(int index, Picture p)
        {
            this.Index = index;
            this.RotatedPicture = p;
        }

        public int Index
        { get; private set; }

        public Picture RotatedPicture
        { get; private set; }
    }

    /// <summary>
    /// Describes a single picture moving from OldIndex to NewIndex; a moved range uses
    /// PicturesMovedEventArgs.
    /// </summary>
    internal class PictureMovedEventArgs : EventArgs
    {
        public PictureMovedEventArgs(int oldIndex, int newIndex)
        {
            this.OldIndex = oldIndex;           
            this.NewIndex = newIndex;
        }

        public int OldIndex
        { get; private set; }

        public int NewIndex
        { get; private set; }
    }

    internal class PicturesMovedEventArgs : EventArgs
    {
        public PicturesMovedEventArgs(int start, int end, int firstSelectedIndex)
        {
            this.Start = start;
            this.End = end;
            this.FirstSelectedIndex = firstSelectedIndex;
        }
        public int Start
        { get; set; }

        public int End
        { get; set; }

        public int FirstSelectedIndex
        { get; set; }
    }

    internal class PictureListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Parameters come as total then selected, the reverse of the assignment order; passing
        /// them the other way round silently swaps the two counts.
        /// </summary>
        public PictureListChangedEventArgs(int totalCount, int selectedCount)
        {
            SelectedCount = selectedCount;
            TotalCount = totalCount;
        }

        public int TotalCount
        { get; set; }

        public int SelectedCount
        { get; set; }
    }

    internal class PictureAddedEventArgs : EventArgs
    {
        private System.Collections.Generic.IEnumerable<Picture> _pictures;
        /// <summary>
        /// Stores the sequence without enumerating it, so a lazy sequence is evaluated again by
        /// each handler that walks Pictures.
        /// </summary>
        public PictureAddedEventArgs(System.Collections.Generic.IEnumerable<Picture> pictures)
        {
            this._pictures = pictures;
        }

        public System.Collections.Generic.IEnumerable<Picture> Pictures
        { get { return this._pictures; } }
    }

    internal class StartModeChangedEventArgs : EventArgs
    {
        public StartModeChangedEventArgs(bool isStartAtCursor)
        {
            this.StartAtCursor = isStartAtCursor;
        }
        public bool StartAtCursor
        { get; private set; }
    }

    internal class LengthSettingChangedEventArgs : EventArgs
    {
        public LengthSettingChangedEventArgs(SlideshowLengthSetting lengthSetting)
        {
            this.LengthSetting = lengthSetting;
        }

        public SlideshowLengthSetting LengthSetting
        { get; private set; }
    }

    internal class SelectedEffectChangedEventArgs : EventArgs
    {
        public SelectedEffectChangedEventArgs(SlideshowTransitionSet selectedEffect)
        {
            this.SelectedEffect = selectedEffect;
        }

        public SlideshowTransitionSet SelectedEffect
        { get; private set; }
    }
}
