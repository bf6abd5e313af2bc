using System;
using System.Collections.Generic;
using Sony.Vegas;
using System.Collections;

namespace Sony.Vegas.Slideshow {
	/// <summary>
	/// Class holding comparer to sort images
	/// This class has a native implementation defering to the C Runtime Library (CRT) provided by Windows
	/// to do the comparison of two image file names.
	/// 
	/// Reference: http://msdn.microsoft.com/en-us/library/hx0439t4.aspx
	/// </summary>
	internal class Alpha : Comparer<Picture> {
		/// <summary>
		/// < zero, The string specified by str1 is less than the string specified by str2.
		/// zero	The string specified by str1 is equal to the string specified by str2.
		/// > zero	The string specified by str1 is greater than the string specified by str2.
		/// </summary>
		public override int Compare( Picture x, Picture y ) {
			// Logical comparison orders embedded numbers by value, so "img2" comes before "img10".
			return SafeNativeMethods.StrCmpLogicalW( x.Filename, y.Filename );
		}
	}
	/// <summary>
	/// Class holding comparer to sort images
	/// </summary>
	internal class ReverseAlpha : Comparer<Picture> {
		/// <summary>
		/// < zero, The string specified by str1 is greater than the string specified by str2.
		/// zero	The string specified by str1 is equal to the string specified by str2.
		/// > zero	The string specified by str1 is less than the string specified by str2.
		/// </summary>
		public override int Compare( Picture x, Picture y ) {
			// Negating the logical comparison gives descending file name order.
			return -SafeNativeMethods.StrCmpLogicalW( x.Filename, y.Filename );
		}
	}
	/// <summary>
	/// Class holding comparer to sort images
	/// </summary>
	internal class Chronological : Comparer<Picture> {
		public override int Compare( Picture x, Picture y ) {
			return (x.PhotoDate).CompareTo( y.PhotoDate );
		}
	}
	/// <summary>
	/// Class holding comparer to sort images
	/// </summary>
	internal class ReverseChronological : Comparer<Picture> {
		public override int Compare( Picture x, Picture y ) {
			// Negation reverses the order; pictures with equal dates keep no guaranteed order
			// because List.Sort is unstable.
			return -(x.PhotoDate).CompareTo( y.PhotoDate );
		}
	}
	/// <summary>
	/// Ordered collection of the pictures in the slideshow; it owns them and disposes them on
	/// RemoveAt and Dispose.
	/// </summary>
	internal class PictureList : IEnumerable<Picture> {
		private List<Picture> _list;
		private SortOrder sortBy;
		/// <summary>
		/// Create new empty picture list
		/// </summary>
		public PictureList() {
			_list = new List<Picture>();
		}
		/// <summary>
		/// Create new picture list from Pictures
		/// </summary>
		/// <param name="pictures">collection of pictures to add to list</param>
		public PictureList( IEnumerable<Picture> pictures ) {
			_list = new List<Picture>( pictures );
		}
		/// <summary>
		/// Does not use Picture.CompareTo to check for equality!
		/// </summary>
		/// <param name="p">Picture object to find</param>
		public int IndexOf( Picture p ) {
			// Matches by reference, as Picture does not override Equals.
			return _list.IndexOf( p );
		}
		/// <summary>
		/// Retrieve the picture at index i in the list
		/// </summary>
		/// <param name="i">Index of the picture to fetch</param>
		/// <returns>Picture object at given index</returns>
		public Picture this[int i] {
			get { return _list[i]; }
			set { _list[i] = value; }
		}
		public int Count {
			get { return _list.Count; }
		}
		/// <summary>
		/// Create and add Picture objects to back of list from file paths
		/// </summary>
		/// <param name="paths">Paths to pictures</param>
		/// <returns>A list of the Picture objects added to the list</returns>
		public IList<Picture> Add( ICollection<string> paths ) {
            IList<Picture> result = new List<Picture>();
            Picture picture;
			// A path that fails to load throws and stops the loop; pictures added before it stay
			// in the list.
			foreach (string path in paths) {
				picture = new Picture(path);
				_list.Add(picture);
                result.Add(picture);
			}
            return result;
		}
		/// <summary>
		/// Removes a Picture from the PictureList
		/// </summary>
		/// <param name="picture">Picture to be removed</param>
		/// <returns>true if the Picture is found and removed, false otherwise</returns>
		public bool Remove( Picture picture ) {
			// Unlike RemoveAt, this does not dispose the removed picture.
			return _list.Remove( picture );
		}
		/// <summary>
		/// Removes a Picture from the PictureList at the given index
		/// </summary>
		/// <param name="index">index of Picture to be removed</param>
		public void RemoveAt( int index ) {
			// Dispose before removing, since the index no longer reaches the picture afterwards.
			_list[index].Dispose();
			_list.RemoveAt( index );
		}
		/// <summary>
		/// Randomize the order of the pictures in the picture list. Uses .NET framework
		/// pseudorandom number generator.
		/// </summary>
		private void RandomizePictures() {
			Random r = new Random();
			List<Picture> NewPictures = new List<Picture>();
			List<int> Remaining = new List<int>( _list.Count );
			for (int i = 0; i < _list.Count; i++) {
				Remaining.Add( i );
			}

			int j, next;
			// The loop variable is unused; iterating _list only counts out one pick per picture.
			foreach (Picture p in _list) {
				next = r.Next( Remaining.Count );
				j = Remaining[next];
				Remaining.RemoveAt( next );
				NewPictures.Add( this._list[j] );
			}
			_list = NewPictures;
		}
		/// <summary>
		/// Getter:	SortOrder, the sorting criteria for images in the PictureList.
		/// Setter: Alphabetical   : Sorts the list using the user's default locale in alphabetical order using Alpha
		/// ReverseAlphabetical: Sorts the list using the user's default locale in reverse alphabetical order using ReverseAlpha
		/// Chronological      : Sorts images using their PhotoDate recorded by the camera using Chronological
		/// ReverseChronological: Sorts images using their Reverse PhotoDate recorded by the camera using ReverseChronological
		/// Unknown	           : No defined sort criteria. Occurs when images are added or removed from
		///					     PictureList
		/// Random		       : Randomize order of pictures in PictureList.
		/// </summary>
		public SortOrder SortBy {
			get { return sortBy; }
			set {
				switch (value) {
					case SortOrder.Alphabetical:
					case SortOrder.ReverseAlphabetical:
					case SortOrder.Chronological:
					case SortOrder.ReverseChronological:
						this._list.Sort( GetComparer( value ) );
						sortBy = value;
						break;
					case SortOrder.Unknown:
						sortBy = value;
						break;
					case SortOrder.Random:
						RandomizePictures();
						// A shuffled list has no sort criterion to keep, so Random is stored as
						// Unknown.
						sortBy = SortOrder.Unknown;
						break;
					// Values not listed leave both the list and SortBy unchanged.
					default:
						break;
				}
			}
		}
		/// <summary>
		/// Unknown and unlisted values throw; the SortBy setter only passes the four sortable
		/// orders.
		/// </summary>
		private Comparer<Picture> GetComparer( SortOrder sortBy ) {
			switch (sortBy) {
				case SortOrder.Alphabetical:
					return new Alpha();
				case SortOrder.ReverseAlphabetical:
					return new ReverseAlpha();
				case SortOrder.Chronological:
					return new Chronological();
				case SortOrder.ReverseChronological:
					return new ReverseChronological();
				case SortOrder.Unknown:
					throw new Exception( "Unknown is an unsupported sort type" );
				default:
					throw new Exception( "Unexpected SortOrder value" );
			}
		}

		/// <summary>
		/// Move the selected index to the dest index
		/// </summary>
		/// <param name="source">Index of the source object</param>
		/// <param name="destination">Index where the source object should be placed</param>
		public void MoveTo( int source, int destination ) {
			// Check for the irrational conditions
			if (source < 0 || this._list.Count <= source
				|| destination < 0 || this._list.Count <= destination) {
				throw new IndexOutOfRangeException( String.Format( "MoveTo: source<{0}> or destination<{1}> was out of range", source, destination ) );
			}
			else if (source == destination) {
				return; // no need to sort.
			}

			// Adjacent swaps shift every item between the two indexes by one place, like removing
			// and reinserting.
			if (source < destination) {
				// Using the source's position down to the destination
				for (int i = source; i < destination; i++) {
					swap( i, i + 1 );
				}
			}
			else {
				// Using the source's position up to the dest
				for (int i = source; i > destination; i--) {
					swap( i, i - 1 );
				}
			}
		}
		/// <summary>
		/// Place multiple images at destination
		/// </summary>
		/// <param name="indexesToMove">List of integers to holding the indexes of items needing to be moved,
		/// should be sorted and store values between 0 and _list.Count</param>
		/// <param name="destination">New index of value to move</param>
		/// <returns>the new index of the first selected image</returns>
		internal int MoveTo( List<int> indexesToMove, int destination ) {
			// Unselected items between the first selection and a later destination slide left
			// ahead of the block; for an earlier destination this range is empty.
			List<int> contigLeft = GetNonSelectedInRange( indexesToMove, indexesToMove[0], destination );
			// Unselected items between an earlier destination and the last selection slide right
			// after the block; for a later destination this range is empty.
			List<int> contigRight = GetNonSelectedInRange( indexesToMove, destination, indexesToMove[indexesToMove.Count-1] );
			int newStart = Math.Min( destination, indexesToMove[0] );
			int newEnd = Math.Max( destination, indexesToMove[indexesToMove.Count-1] );
			// Selected items outside the start to end window are rewritten too, so the written run
			// always covers newStart to newEnd.
			List<Picture> accumulation = new List<Picture>( newEnd - newStart + 1 );
			for (int i = 0; i < contigLeft.Count; i++) {
				accumulation.Add( _list[contigLeft[i]] );
			}
			for (int i = 0; i < indexesToMove.Count; i++) {
				accumulation.Add( _list[indexesToMove[i]] );
			}
			for (int i = 0; i < contigRight.Count; i++) {
				accumulation.Add( _list[contigRight[i]] );
			}

			// Every item in the window is written back in one pass, so no item is lost or
			// duplicated as long as the selections are distinct.
			int cursor = newStart;
			for (int i = 0; i < accumulation.Count; i++) {
				_list[cursor] = accumulation[i];
				cursor += 1;
			}

			// The selected block begins right after the unselected items placed before it.
			return newStart + contigLeft.Count;
		}

		/// <summary>
		///  w 
		///  w s1 s2 s3
		///  w        e1 e2
		///  w
		/// o1 o2 o3 o4 o5
		/// Where:
		///  o* indicates NOT Selected Image
		///  w indicates window to consider
		///  s* indicates selected
		///  e* indicates this will NOT be returned
		/// </summary>
		/// <param name="selected">All the selected indices</param>
		/// <param name="start">The starting index</param>
		/// <param name="end">The ending index</param>
		/// <returns></returns>
		private List<int> GetNonSelectedInRange( List<int> selected, int start, int end ) {
			List<int> result = new List<int>();
			int inner = 0;
			for (int i = start; i < end; i++) {
				// Once all selections lie behind i, every remaining index is unselected.
				if (inner >= selected.Count) {
					result.Add( i );
					continue;
				}
				for (int j = inner; j < selected.Count; j++) {
					if (selected[j] == i) {
						inner = j+1;
						break;
					}
					else if (selected[j] > i) {
						result.Add( i );
						break;
					}
					// Selections below i are skipped and never looked at again.
					inner = j+1;
				}
			}
			return result;
		}

		private void swap( int p1, int p2 ) {
			Picture temp = this._list[ p1 ];
			this._list[ p1 ] = this._list[ p2 ];
			this._list[ p2 ] = temp;
		}
		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator() {
			return this._list.GetEnumerator();
		}
		#endregion
		#region IEnumerable<Picture> Members
		IEnumerator<Picture> IEnumerable<Picture>.GetEnumerator() {
			return this._list.GetEnumerator();
		}
		#endregion
        /// <summary>
        /// Disposes the images but leaves them in the list, so the list should not be used
        /// afterwards.
        /// </summary>
        internal void Dispose() {
			foreach (Picture picture in this._list) {
				picture.Dispose();
			}
        }
	}
}
