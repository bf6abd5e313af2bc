/*
 * Gathers the slideshow's fixed settings in one static class: default timing values, file names,
 * thumbnail and scroll sizes, the list of image file patterns, and a table from transition names
 * to GUIDs. The static constructor fills the pattern list before any member is first read, and
 * callers only ever get a read-only view of it. The transition table is built on its first read,
 * and every later read returns that same instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Sony.Vegas.Slideshow {
	/// <summary>
	/// Holds a member variables that are not shared elsewhere in the code.
	/// </summary>
	internal class SlideshowConstants {
		// Debug
		public static bool PRINT_DEBUG_MESSAGES = false;

		// System
		public const double MILLISECONDS_PER_SECOND = 1000.0, DEFAULT_START_POSITION = 0.0;
        public const double DEFAULT_DURATION = 3.0, DEFAULT_OVERLAP = 1.0, DEFAULT_TOTAL_LENGTH = 60.0;
        public static SlideshowLengthSetting DEFAULT_LENGTH_SETTING = SlideshowLengthSetting.PictureLength;
        public const bool DEFAULT_START_AT_CURSOR = true;
        public const int DEFAULT_EFFECT_INDEX = 4;
		/// <summary>
		/// Standard fixed-point format with two decimals, so 3.0 is shown as 3.00 and 2.5 as 2.50.
		/// </summary>
		public const string SECS_PER_SLIDE_FORMAT_STRING = "F2";
        public const float PAN_SCALE_AMOUNT = 0.95f;
        public const uint IDH_IDD_NEW_SLIDESHOW = 99073;
        public const string SETTINGS_FILE = "SlideshowSettings.xml", TRANSITIONS_FILE = "Sony.Vegas.Slideshow.xml";
		private static List<string> _imageFormats;
		/// <summary>
		/// Each read wraps the list in a new read-only view, so callers can read and enumerate the
		/// patterns but any attempt to add or remove throws NotSupportedException.
		/// </summary>
		public static IList<string> ImageFormats {
			get {
				return _imageFormats.AsReadOnly();
			}
		}
        public const string DOCK_VIEW_INSTANCE_NAME = "NewSlideshow";

		// UI
		public const int THUMBNAIL_DIMENSION = 92;
		public const int PICTURE_PADDING = 3;
		public const int PICTURE_EXP_SCROLL_SMALL = 10;
		public const int PICTURE_EXP_SCROLL_LARGE = 50;
		public const int PICTURE_EXP_SCROLL_AREA = 40;
		public const int PICTURE_EXP_SCROLL_AREA_SMALL = 10;

		private static Dictionary<string, Guid> _dictionary;
		/// <summary>
		/// Callers get the shared instance itself, so an entry they add or remove is seen by every
		/// later reader. Keys use the default case-sensitive string comparison, so a name must be
		/// spelled exactly as listed.
		/// </summary>
		public static Dictionary<string, Guid> TransitionDict {
			get {
				if (_dictionary == null) {
					_dictionary = new Dictionary<string, Guid>();
					// Add throws on a duplicate key, so each name below must stay distinct or the
					// first read of TransitionDict fails.
					_dictionary.Add( "Sony Page Roll", new Guid( "1683f168-fa47-4a82-98f4-be52a7f36a31" ) );
					_dictionary.Add( "Sony Page Peel", new Guid( "99418c6a-19fd-4c62-b692-24a0d315a878" ) );
					_dictionary.Add( "Sony Page Loop", new Guid( "f8e30798-ee56-49e1-82be-bd56e52e4007" ) );
					_dictionary.Add( "Sony Portals", new Guid( "5856937c-3603-4378-83cf-889423820f39" ) );
					_dictionary.Add( "Sony Swap", new Guid( "59caf1a5-1c2f-11d4-817e-00b0d0205515" ) );
					_dictionary.Add( "Sony Split", new Guid( "af080382-201f-11d4-817e-00b0d0205515" ) );
					_dictionary.Add( "Sony Slide", new Guid( "3f2b7302-211c-11d4-817e-00b0d0205515" ) );
					_dictionary.Add( "Sony Spiral", new Guid( "1d96d3e2-227c-11d4-817e-00b0d0205515" ) );
					_dictionary.Add( "Sony Cross Effect", new Guid( "e6206561-24cf-11d4-817e-00b0d0205515" ) );
					_dictionary.Add( "Sony Venetian Blinds", new Guid( "bf8ef6da-4ed5-4f9c-b549-919490f88b2f" ) );
					_dictionary.Add( "Sony 3D Cascade", new Guid( "f4d82040-d40f-44ad-bb24-6aab29dc21f1" ) );
					_dictionary.Add( "Sony 3D Fly In/Out", new Guid( "573fa5a1-f314-4539-9bb1-77fa92d4e7cd" ) );
					_dictionary.Add( "Sony 3D Shuffle", new Guid( "e38b2b4a-ba99-4f67-b533-1997297850dd" ) );
					_dictionary.Add( "Sony 3D Blinds", new Guid( "c843a552-aaeb-411c-8481-cf4c52a336e3" ) );
					_dictionary.Add( "Sony Flash", new Guid( "51a37fe8-9c77-430d-b32a-ab5db25739e9" ) );
					_dictionary.Add( "Sony Dissolve", new Guid( "a6c9ef42-1467-47be-8dff-0fc2fec07502" ) );
					_dictionary.Add( "Sony Clock Wipe", new Guid( "af87b431-d301-11d2-8305-00c04f68f454" ) );
					_dictionary.Add( "Sony Iris", new Guid( "b520e402-3dee-11d3-afd4-00c04f6b807e" ) );
					_dictionary.Add( "Sony Push", new Guid( "f611a8e3-d63c-11d2-8305-00c04f68f454" ) );
					_dictionary.Add( "Sony Squeeze", new Guid( "f611a8e7-d63c-11d2-8305-00c04f68f454" ) );
					_dictionary.Add( "Sony Linear Wipe", new Guid( "a09106d0-5344-11d2-95cc-00c04f8edc2d" ) );
					_dictionary.Add( "Sony Barn Door", new Guid( "b3b78e01-d147-11d2-8305-00c04f68f454" ) );
					_dictionary.Add( "Sony Zoom", new Guid( "f611a8e5-d63c-11d2-8305-00c04f68f454" ) );
					_dictionary.Add( "Sony Gradient Wipe", new Guid( "e97a8331-d099-440d-aac5-9b7cc856ae9f" ) );
					_dictionary.Add( "Sony Morph Wipe", new Guid( "ef2e7a99-d7af-41bc-ae9a-b1f91bd1df8b" ) );
					_dictionary.Add( "Sony Heart Wipe", new Guid( "b3a9f74b-1a34-4279-bc6b-98655d002767" ) );
				}
				return _dictionary;
			}
		}

		public static readonly Color DRAG_HIGHLIGHT = SystemColors.ControlText;

		/// <summary>
		/// Runs once before any static member is first used, so ImageFormats never reads a null
		/// list.
		/// </summary>
		static SlideshowConstants() {
			string[] s = new string[]{"*.jpeg",
         "*.jpg",
         "*.jpe", "*.gif", "*.bmp", "*.exif",
         "*.tif",
         "*.tiff",
         "*.png"};
			// The list takes its own copy of the patterns and keeps their order, from jpeg first
			// to png last.
			_imageFormats = new List<string>( s );
		}
	}
}
