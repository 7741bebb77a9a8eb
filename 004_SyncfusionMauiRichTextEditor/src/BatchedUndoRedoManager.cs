using System;
using System.Collections.Generic;
using System.Threading;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Manages batched undo/redo operations for the rich text editor with memory optimization
    /// </summary>
    internal sealed class BatchedUndoRedoManager : IDisposable
    {
        /// <summary>
        /// Each entry is a whole batch, so one Undo or Redo call reverses or reapplies every
        /// grouped keystroke together.
        /// </summary>
        private readonly Stack<UndoBatch> _undoStack;
        private readonly Stack<UndoBatch> _redoStack;
        /// <summary>
        /// Every stack and batch access takes this lock, because both timer callbacks run on
        /// thread-pool threads.
        /// </summary>
        private readonly object _lockObject;
        private readonly Timer _cleanupTimer;
        private readonly Timer _batchCommitTimer;
        private UndoBatch _currentBatch;
        private bool _disposed = false;

        /// <summary>
        /// Event raised when undo/redo state changes
        /// </summary>
        internal event EventHandler StateChanged;

        /// <summary>
        /// Gets or sets maximum number of history states to keep (default: 100)
        /// </summary>
        internal int MaxHistorySize { get; set; } = 100;

        /// <summary>
        /// Gets or sets maximum memory usage in bytes (default: 10MB)
        /// </summary>
        internal long MaxMemorySize { get; set; } = 10 * 1024 * 1024;

        /// <summary>
        /// Gets or sets batch time window for consecutive operations (default: 1000ms)
        /// </summary>
        internal TimeSpan BatchTimeWindow { get; set; } = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Gets or sets batch commit timeout for automatic batching (default: 2000ms)
        /// </summary>
        internal TimeSpan BatchCommitTimeout { get; set; } = TimeSpan.FromMilliseconds(2000);

        /// <summary>
        /// Gets or sets whether to enable automatic batching (default: true)
        /// </summary>
        internal bool EnableBatching { get; set; } = true;

        /// <summary>
        /// Gets whether undo operation is available
        /// </summary>
        internal bool CanUndo
        {
            get
            {
                lock (_lockObject)
                {
                    // A batch still open counts as undoable, because Undo commits it before
                    // popping.
                    return _undoStack.Count > 0 || _currentBatch != null;
                }
            }
        }

        /// <summary>
        /// Gets whether redo operation is available
        /// </summary>
        internal bool CanRedo
        {
            get
            {
                lock (_lockObject)
                {
                    return _redoStack.Count > 0;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of BatchedUndoRedoManager
        /// </summary>
        internal BatchedUndoRedoManager()
        {
            _undoStack = new Stack<UndoBatch>();
            _redoStack = new Stack<UndoBatch>();
            _lockObject = new object();

            // Cleanup timer for memory management
            _cleanupTimer = new Timer(PerformCleanup, null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));

            // Batch commit timer for automatic batching
            _batchCommitTimer = new Timer(CommitCurrentBatch, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Records a new editor action in the undo history with automatic batching
        /// </summary>
        /// <param name="action">Action to record</param>
        internal void RecordAction(EditorAction action)
        {
            if (_disposed || action == null)
                return;

            lock (_lockObject)
            {
                // Typing, deleting and content replacement merge into the open batch; every other
                // action type closes that batch and gets an entry of its own.
                if (EnableBatching && ShouldBatchAction(action))
                {
                    // Try to batch with current batch
                    RecordBatchedAction(action);
                }
                else
                {
                    // Commit current batch and record immediately
                    CommitCurrentBatchInternal();
                    // Committing before this push keeps the undo order matching the order the
                    // actions happened.
                    RecordImmediateAction(action);
                }

                // Raised while the lock is held, so handlers run on the caller's thread and must
                // not block on this manager from another thread.
                OnStateChanged();
            }
        }

        /// <summary>
        /// Performs undo operation with batch support
        /// </summary>
        /// <returns>Actions to undo (as a batch)</returns>
        internal UndoBatch Undo()
        {
            if (_disposed)
                return null;

            lock (_lockObject)
            {
                // Commit current batch first
                CommitCurrentBatchInternal();

                if (_undoStack.Count == 0)
                    return null;

                // The popped batch moves to the redo stack so Redo can reapply exactly the same
                // batch.
                var batch = _undoStack.Pop();
                _redoStack.Push(batch);

                OnStateChanged();
                return batch;
            }
        }

        /// <summary>
        /// Performs redo operation with batch support
        /// </summary>
        /// <returns>Actions to redo (as a batch)</returns>
        internal UndoBatch Redo()
        {
            if (_disposed)
                return null;

            lock (_lockObject)
            {
                // Commit current batch first
                CommitCurrentBatchInternal();

                if (_redoStack.Count == 0)
                    return null;

                var batch = _redoStack.Pop();
                _undoStack.Push(batch);

                OnStateChanged();
                return batch;
            }
        }

        /// <summary>
        /// Gets current memory usage estimate
        /// </summary>
        /// <returns>Estimated memory usage in bytes</returns>
        internal long GetEstimatedMemoryUsage()
        {
            lock (_lockObject)
            {
                // The total covers undo, redo and the open batch, so redo history also counts
                // toward MaxMemorySize.
                long size = 0;
                foreach (var batch in _undoStack)
                    size += batch.GetEstimatedSize();
                foreach (var batch in _redoStack)
                    size += batch.GetEstimatedSize();
                if (_currentBatch != null)
                    size += _currentBatch.GetEstimatedSize();
                return size;
            }
        }

        #region Private Methods

        /// <summary>
        /// Determines whether an action should be considered for batching
        /// </summary>
        /// <param name="action">Action to evaluate</param>
        /// <returns>True if action can be batched</returns>
        private static bool ShouldBatchAction(EditorAction action)
        {
            // Only continuous editing actions return true here; any type not listed falls to false
            // and is recorded on its own.
            return action.Type switch
            {
                ActionType.TextInsert => true,    // Typing can be batched
                ActionType.TextDelete => true,    // Deleting can be batched
                ActionType.ContentReplace => true, // Content replacement can be batched
                ActionType.FormatChange => false, // Formatting should be separate
                ActionType.PasteOperation => false, // Pasting should be separate
                ActionType.MediaInsert => false,  // Media operations should be separate
                ActionType.MediaDelete => false,  // Media operations should be separate
                ActionType.TableOperation => false, // Table operations should be separate
                ActionType.LinkOperation => false, // Link operations should be separate
                _ => false
            };
        }

        /// <summary>
        /// Records an action in the current batch or creates a new batch
        /// </summary>
        /// <param name="action">Action to record</param>
        private void RecordBatchedAction(EditorAction action)
        {
            // Check if we can add to current batch
            if (_currentBatch == null || !_currentBatch.CanBatchWith(action, BatchTimeWindow))
            {
                // Commit current batch and start new one
                CommitCurrentBatchInternal();
                _currentBatch = new UndoBatch(action);

                // Set timer to commit batch after timeout
                _batchCommitTimer.Change(BatchCommitTimeout, Timeout.InfiniteTimeSpan);
            }
            else
            {
                // Add to current batch
                _currentBatch.AddAction(action);

                // Reset timer
                _batchCommitTimer.Change(BatchCommitTimeout, Timeout.InfiniteTimeSpan);
            }

            // Clear redo stack when new action is recorded
            _redoStack.Clear();
        }

        /// <summary>
        /// Records an action immediately without batching
        /// </summary>
        /// <param name="action">Action to record</param>
        private void RecordImmediateAction(EditorAction action)
        {
            // The action becomes a single-action batch on top of the undo stack.
            var batch = new UndoBatch(action);
            _undoStack.Push(batch);

            // Clear redo stack when new action is recorded
            _redoStack.Clear();

            // Enforce size limits
            EnforceLimits();
        }

        /// <summary>
        /// Commits the current batch to the undo stack (called by timer)
        /// </summary>
        /// <param name="state">Timer state</param>
        private void CommitCurrentBatch(object state)
        {
            // A timer callback can still fire after Dispose has begun, so this guard stops it from
            // touching the cleared state.
            if (_disposed)
                return;

            lock (_lockObject)
            {
                CommitCurrentBatchInternal();
                OnStateChanged();
            }
        }

        /// <summary>
        /// Internal method to commit current batch
        /// </summary>
        private void CommitCurrentBatchInternal()
        {
            if (_currentBatch == null)
                return;

            // Clearing _currentBatch here keeps a later commit from pushing the same batch twice.
            _undoStack.Push(_currentBatch);
            _currentBatch = null;

            // Stop the timer
            _batchCommitTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

            // Enforce size limits
            EnforceLimits();
        }

        /// <summary>
        /// Enforces memory and history size limits
        /// </summary>
        private void EnforceLimits()
        {
            // Enforce history size limit
            while (_undoStack.Count > MaxHistorySize)
            {
                var tempStack = new Stack<UndoBatch>();
                while (_undoStack.Count > 0)
                {
                    tempStack.Push(_undoStack.Pop());
                }
                if (tempStack.Count > 0) tempStack.Pop(); // Remove oldest
                while (tempStack.Count > 0)
                {
                    _undoStack.Push(tempStack.Pop());
                }
            }

            // Enforce memory limit with proper null checks
            while (GetEstimatedMemoryUsage() > MaxMemorySize && _undoStack.Count > 1)
            {
                var tempStack = new Stack<UndoBatch>();
                while (_undoStack.Count > 0)
                {
                    tempStack.Push(_undoStack.Pop());
                }
                if (tempStack.Count > 0) tempStack.Pop(); // Remove oldest
                while (tempStack.Count > 0)
                {
                    _undoStack.Push(tempStack.Pop());
                }
            }
        }

        /// <summary>
        /// Performs periodic cleanup to prevent memory leaks
        /// </summary>
        /// <param name="state">Timer state</param>
        private void PerformCleanup(object state)
        {
            if (_disposed)
                return;

            lock (_lockObject)
            {
                EnforceLimits();

                // Force garbage collection if memory usage is high
                if (GetEstimatedMemoryUsage() > MaxMemorySize * 0.8)
                {
                    // This forced full collection runs on the timer thread while the lock is held,
                    // so editing calls wait until it finishes.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Raises the StateChanged event
        /// </summary>
        private void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the BatchedUndoRedoManager and releases resources
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            // The flag is set before the timers are disposed, so callbacks already queued return
            // early.
            _disposed = true;

            // Dispose timers
            _cleanupTimer?.Dispose();
            _batchCommitTimer?.Dispose();

            // Clear collections
            lock (_lockObject)
            {
                _currentBatch = null;
                _undoStack.Clear();
                _redoStack.Clear();
            }
        }

        #endregion
    }
}
