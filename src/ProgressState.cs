/*
 * Pairs an index with an image; the constructor sets both, and either can be replaced afterward.
 */
using System;
using System.Drawing;

namespace Sony.Vegas.Slideshow {
    internal class ProgressState {
        public ProgressState(int index, Image image) {
            this.Index = index;
            this.Image = image;
        }
        public int Index { get; set; }
        public Image Image { get; set; }
    }
}
