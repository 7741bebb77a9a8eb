using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represents the enumerator to enumerate all the nodes in the tree view.
    /// </summary>
    internal sealed class TreeNodesEnumerator : IEnumerator<TreeViewNode>
    {
        #region fields

        private TreeNodesTraversalHelper helper;
        private TreeViewNode current;
        private TreeViewNode next;
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance of TreeNodesEnumerator class.
        /// </summary>
        /// <param name="collection">The collection of nodes that needs to be enumerated.</param>
        public TreeNodesEnumerator(TreeViewNodeCollection collection)
        {
            this.RootNodes = collection;
            this.helper = new TreeNodesTraversalHelper(RootNodes);
            // An empty collection leaves next null, so MoveNext returns false at once.
            if (collection.Count == 0)
            {
                next = null;
            }
            else
            {
                // Enumeration starts at the first root that is not filtered out; the helper
                // supplies each following node.
                this.next = collection.FirstOrDefault(n => !n.IsFilteredOut);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of nodes which has to be enumerated.
        /// </summary>
        public TreeViewNodeCollection RootNodes { get; private set; }
        #endregion

        #region IEnumerator Implementation

        /// <summary>
        /// Gets the current node in the list.
        /// </summary>
        public TreeViewNode Current
        {
            get { return (TreeViewNode)((IEnumerator)this).Current; }
        }

        /// <summary>
        /// Gets the current node in the list.
        /// </summary>
        object IEnumerator.Current
        {
            get { return this.current; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Releases all resources used by the class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Moves to next node.
        /// </summary>
        /// <returns>Returns true if it moves next else returns false.</returns>
        public bool MoveNext()
        {
            if (next == null)
            {
                return false;
            }

            current = next;
            // next is computed ahead, so changes made to the tree during enumeration can be
            // skipped over.
            next = helper.GetNext(next);
            return true;
        }

        /// <summary>
        /// Resets the enumerator.
        /// </summary>
        public void Reset()
        {
            // Reset starts again from the first root that is not filtered out, the same node the
            // constructor picks.
            next = RootNodes.FirstOrDefault(n => !n.IsFilteredOut);
            current = null;
        }

        /// <summary>
        /// Disposes the observable collection explicitly.
        /// </summary>
        /// <param name="disposing">Denotes whether disposed or not.</param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.helper.Dispose();
                this.helper = null;
                this.current = null;
                RootNodes = null;
                // The node still pending in next belongs to the tree; it is only released here.
                this.next = null;
            }
        }
        #endregion
    }
}
