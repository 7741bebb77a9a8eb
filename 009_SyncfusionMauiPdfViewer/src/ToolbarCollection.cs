namespace Syncfusion.Maui.PdfViewer
{
    using System.Collections.Generic;

    using System;
    using System.Linq;

    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Toolbar;

    /// <summary>
    /// Specifies the collection of toolbar implements
    /// </summary>
    /// <remarks>
    /// This contains all tool bars managed by <see cref="DocumentToolbarCollection" /> and
    /// <see cref="AnnotationToolbarCollection" /> classes
    /// </remarks>
    public class ToolbarCollection
    {
        #region Fields

        /// <summary>
        /// Count is kept separately from this list, so the two only match when toolbars are added
        /// through Add.
        /// </summary>
        List<Toolbar> toolbars = new List<Toolbar>();

        #endregion

        #region Public properties
        /// <summary>
        /// Gets the number of tool bars in the this collection
        /// </summary>
        /// <value>Int value specifies the number of tool bars in this collection</value>
        /// <remarks>
        /// This property contains the total number of registered tool bars
        /// </remarks>
        public int Count { get; internal set; }
        #endregion

        #region Constructor
        internal ToolbarCollection()
        {
        }
        #endregion

        #region Indexers
        /// <summary>
        /// Gets the item located at input index location
        /// </summary>
        /// <param name="index">Position in which the tool bar exists</param>
        /// <returns>returns the <see cref="Toolbar" /> at specific index location</returns>
        /// <exception cref="IndexOutOfRangeException">Thrown when input index value is invalid (i.e.No tool bar in the input specified index location</exception>
        public Toolbar this[int index]
        {
            // Out-of-range indexes throw ArgumentOutOfRangeException from List, not the
            // IndexOutOfRangeException named in the docs.
            get
            {
                return this.toolbars[index];
            }

            // Replaces a toolbar in place without changing Count.
            internal set
            {
                this.toolbars[index] = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the specific tool bar having given name
        /// </summary>
        /// <param name="name">
        /// String that specifies the name in which tool bar matches this value
        /// </param>
        /// <returns>
        /// Specified <see cref="Toolbar" />. null if cannot find the given name
        /// </returns>
        public Toolbar? GetByName(string name)
        {
            // Returns the first match when names repeat; a null name matches toolbars whose Name
            // is null.
            return this.toolbars?.FirstOrDefault(toolbar => toolbar?.Name == name);
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Add a tool bar to this collection
        /// </summary>
        /// <param name="tool">Tool bar to be added</param>
        internal void Add(Toolbar tool)
        {
            // Count goes up before the add, and duplicates are accepted, so the same toolbar can
            // be counted twice.
            this.Count++;

            this.toolbars.Add(tool);
        }

        #endregion
    }
}
