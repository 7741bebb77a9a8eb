/*
 * Declares the paging contract: four page navigation methods that each return a bool, plus
 * read-only item count and page index and a settable page size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using EventArgs = System.EventArgs;
using IList = System.Collections.IList;

namespace Syncfusion.Maui.Data
{
    internal interface IPagedCollectionView
    {
        bool MoveToFirstPage();
        bool MoveToLastPage();
        bool MoveToNextPage();
        bool MoveToPreviousPage();

        int ItemCount { get;  }
        int PageIndex { get;  }
        int PageSize { get; set; }
    }

}
