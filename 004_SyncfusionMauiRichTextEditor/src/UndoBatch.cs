using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents a batch of related editor actions that should be undone/redone together.
    /// </summary>
    internal sealed class UndoBatch
    {
        /// <summary>
        /// Kept in arrival order; the first entry fixes the type and the before state, and later
        /// entries only move the after state forward.
        /// </summary>
        private readonly List<EditorAction> _actions;

        /// <summary>
        /// Gets the unique identifier for this batch.
        /// </summary>
        internal Guid Id { get; }

        /// <summary>
        /// Gets the timestamp when this batch was created (UTC).
        /// </summary>
        internal DateTime CreatedAt { get; }

        /// <summary>
        /// Gets the timestamp when this batch was last modified (UTC).
        /// </summary>
        internal DateTime LastModified { get; private set; }

        /// <summary>
        /// Gets the primary action type for this batch.
        /// </summary>
        internal ActionType PrimaryActionType { get; }

        /// <summary>
        /// Gets the editor state before any actions in this batch.
        /// </summary>
        internal string BeforeContent { get; }

        /// <summary>
        /// Gets the editor state after all actions in this batch.
        /// </summary>
        internal string AfterContent { get; private set; }

        /// <summary>
        /// Gets the cursor position before any actions in this batch.
        /// </summary>
        internal int BeforeCursorPosition { get; }

        /// <summary>
        /// Gets the cursor position after all actions in this batch.
        /// </summary>
        internal int AfterCursorPosition { get; private set; }

        /// <summary>
        /// Gets the number of actions in this batch.
        /// </summary>
        internal int ActionCount => _actions.Count;

        /// <summary>
        /// Gets combined data from all actions in this batch.
        /// </summary>
        internal string Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the UndoBatch class.
        /// </summary>
        internal UndoBatch(EditorAction firstAction)
        {
            if (firstAction == null)
                throw new ArgumentNullException(nameof(firstAction));

            // Before state, type and start time are fixed here and never change, so a batch never
            // changes its primary type.
            Id = Guid.NewGuid();
            CreatedAt = DateTime.UtcNow;
            LastModified = CreatedAt;
            PrimaryActionType = firstAction.Type;
            BeforeContent = firstAction.BeforeContent;
            AfterContent = firstAction.AfterContent;
            BeforeCursorPosition = firstAction.BeforeCursorPosition;
            AfterCursorPosition = firstAction.AfterCursorPosition;
            Data = firstAction.Data;

            // A batch is never empty, since the first action is stored when it is built.
            _actions = new List<EditorAction> { firstAction };
        }

        /// <summary>
        /// Determines if an action can be batched with this batch based on timing and action compatibility.
        /// </summary>
        internal bool CanBatchWith(EditorAction action, TimeSpan batchTimeWindow)
        {
            if (action == null)
                return false;

            // Check action type compatibility
            if (!IsActionTypeBatchable(action.Type))
                return false;

            // Check action type consistency
            if (PrimaryActionType != action.Type)
                return false;

            // Check time window
            var timeDifference = Math.Abs((action.Timestamp - LastModified).TotalMilliseconds);
            // The window is measured from the last added action, not from creation, so a steady
            // run of typing can keep one batch open past the window. With a 500 ms window, actions
            // at 0, 400 and 800 ms all join.
            if (timeDifference > batchTimeWindow.TotalMilliseconds)
                return false;

            // Additional checks for text operations
            if (IsTextOperation(action.Type))
            {
                // Check cursor position compatibility for text operations
                return IsCursorPositionCompatible(action);
            }

            // Every batchable type is also a text operation, so with the current lists this line
            // is only reached if the two lists stop matching.
            return true;
        }

        /// <summary>
        /// Adds an action to this batch.
        /// </summary>
        internal bool AddAction(EditorAction action)
        {
            // This does not recheck CanBatchWith; callers must test compatibility first or the
            // merged before and after states may not line up.
            if (action == null)
                return false;

            _actions.Add(action);
            AfterContent = action.AfterContent;
            AfterCursorPosition = action.AfterCursorPosition;
            LastModified = action.Timestamp;

            // Merge data if needed
            if (!string.IsNullOrEmpty(action.Data) && action.Data != Data)
            {
                // Only a value that differs from the whole joined string is added, so repeats are
                // not always dropped. From "a", adding "b" then "a" gives "a;b;a".
                Data = string.IsNullOrEmpty(Data) ? action.Data : $"{Data};{action.Data}";
            }

            return true;
        }

        /// <summary>
        /// Creates the final EditorAction representing the entire batch.
        /// </summary>
        internal EditorAction CreateBatchAction()
        {
            // Only the first before state and the last after state are kept, so one undo jumps
            // across the whole run and the states in between are lost.
            return new EditorAction(
                PrimaryActionType,
                BeforeContent,
                AfterContent,
                BeforeCursorPosition,
                AfterCursorPosition,
                Data);
        }

        /// <summary>
        /// Gets estimated memory usage of this batch.
        /// </summary>
        internal long GetEstimatedSize()
        {
            // Strings count two bytes per character (UTF-16), plus each action's own estimate and
            // a flat 128. Contents of 10 and 12 characters with empty data and no action cost give
            // 20 + 24 + 128 = 172.
            return (BeforeContent?.Length ?? 0) * 2 + // String data
                   (AfterContent?.Length ?? 0) * 2 +
                   (Data?.Length ?? 0) * 2 +
                   _actions.Sum(a => a.GetEstimatedSize()) + // All actions
                   128; // Estimated HTML overhead
        }

        #region Private Methods

        /// <summary>
        /// Any type not listed here, including ones added later, falls to the default and is never
        /// batched.
        /// </summary>
        private static bool IsActionTypeBatchable(ActionType actionType)
        {
            return actionType switch
            {
                ActionType.TextInsert => true,
                ActionType.TextDelete => true,
                ActionType.ContentReplace => true,
                ActionType.PasteOperation => false, // Paste operations should not batch
                ActionType.FormatChange => false, // Format changes should not batch - each operation is atomic
                ActionType.MediaInsert => false,
                ActionType.MediaDelete => false,
                ActionType.TableOperation => false,
                ActionType.LinkOperation => false,
                _ => false
            };
        }

        private static bool IsTextOperation(ActionType actionType)
        {
            return actionType == ActionType.TextInsert ||
                   actionType == ActionType.TextDelete ||
                   actionType == ActionType.ContentReplace;
        }

        /// <summary>
        /// Both checks allow a gap of up to 50 positions. An insert starting at 10 joins a batch
        /// whose cursor ended at 55, but not at 61.
        /// </summary>
        private bool IsCursorPositionCompatible(EditorAction action)
        {
            // For text insertion, cursor should advance predictably
            if (PrimaryActionType == ActionType.TextInsert && action.Type == ActionType.TextInsert)
            {
                // Allow some flexibility in cursor position (auto-correction might adjust)
                return Math.Abs(action.BeforeCursorPosition - AfterCursorPosition) <= 50;
            }

            // For deletion, cursor should remain stable
            if (PrimaryActionType == ActionType.TextDelete && action.Type == ActionType.TextDelete)
            {
                // A delete is checked against the cursor from before the batch began, not the
                // latest position, so a run of deletes stops batching once it drifts more than 50
                // from that start.
                return Math.Abs(action.AfterCursorPosition - BeforeCursorPosition) <= 50;
            }

            // For content replacement (transformations), always batch - this is used for hyperlink pattern detection
            if (PrimaryActionType == ActionType.ContentReplace && action.Type == ActionType.ContentReplace)
            {
                // Replacements skip the cursor check entirely, so only the time window limits
                // them.
                return true;
            }

            return false; // Don't batch other different text operations
        }

        #endregion

        public override string ToString()
        {
            // Zero for a batch with only its first action, because LastModified starts equal to
            // CreatedAt.
            var duration = (LastModified - CreatedAt).TotalMilliseconds;
            return $"Batch {Id:N} - {PrimaryActionType} ({ActionCount} actions, {duration:F0}ms)";
        }
    }
}
