// Stand-in for the host editor's API: UndoBlock, which groups timeline edits so they can be
// taken back together, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace Sony.Vegas
{
    /// <summary>
    /// While a block is open, added tracks and events record how to take themselves back in the
    /// innermost open block. Disposing a block with Cancel set takes back everything added in
    /// it, newest first; a block closed without Cancel inside another hands its records on.
    /// </summary>
    public class UndoBlock : IDisposable
    {
        [ThreadStatic]
        private static List<UndoBlock> openBlocks;

        private readonly List<Action> undoActions = new List<Action>();
        private bool disposed;

        public UndoBlock(string name)
        {
            this.Name = name;
            UndoBlock.OpenBlocks.Add(this);
        }

        public string Name { get; private set; }

        public bool Cancel { get; set; }

        private static List<UndoBlock> OpenBlocks
        {
            get
            {
                if (UndoBlock.openBlocks == null)
                {
                    UndoBlock.openBlocks = new List<UndoBlock>();
                }
                return UndoBlock.openBlocks;
            }
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;

            // Blocks opened inside this one and not yet closed are closed with it.
            List<UndoBlock> open = UndoBlock.OpenBlocks;
            int index = open.LastIndexOf(this);
            while (index >= 0 && open.Count - 1 > index)
            {
                open[open.Count - 1].Dispose();
            }
            if (index >= 0)
            {
                open.RemoveAt(index);
            }

            if (this.Cancel)
            {
                for (int i = this.undoActions.Count - 1; i >= 0; i--)
                {
                    this.undoActions[i]();
                }
            }
            else if (open.Count > 0)
            {
                open[open.Count - 1].undoActions.AddRange(this.undoActions);
            }
            this.undoActions.Clear();
        }

        /// <summary>
        /// Records how to take back an edit in the innermost open block, if any.
        /// </summary>
        internal static void Record(Action undo)
        {
            List<UndoBlock> open = UndoBlock.OpenBlocks;
            if (open.Count > 0)
            {
                open[open.Count - 1].undoActions.Add(undo);
            }
        }
    }
}
