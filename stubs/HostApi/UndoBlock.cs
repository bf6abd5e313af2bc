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
        private static UndoBlock innermost;

        private readonly UndoBlock outer;
        private readonly List<Action> undoActions = new List<Action>();
        private bool disposed;

        public UndoBlock(string name)
        {
            this.Name = name;
            this.outer = UndoBlock.innermost;
            UndoBlock.innermost = this;
        }

        public string Name { get; private set; }

        public bool Cancel { get; set; }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            UndoBlock.innermost = this.outer;

            if (this.Cancel)
            {
                for (int i = this.undoActions.Count - 1; i >= 0; i--)
                {
                    this.undoActions[i]();
                }
            }
            else if (this.outer != null)
            {
                this.outer.undoActions.AddRange(this.undoActions);
            }
            this.undoActions.Clear();
        }

        /// <summary>
        /// Records how to take back an edit in the innermost open block, if any.
        /// </summary>
        internal static void Record(Action undo)
        {
            if (UndoBlock.innermost != null)
            {
                UndoBlock.innermost.undoActions.Add(undo);
            }
        }
    }
}
