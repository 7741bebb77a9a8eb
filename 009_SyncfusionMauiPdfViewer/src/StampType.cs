using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the image stamp annotation style.
    /// </summary>
    public enum StampType
    {
        /// <summary>
        /// Represents the image stamp annotation style with approved stamp.
        /// </summary>
        Approved,

        /// <summary>
        /// Represents the image stamp annotation style with a stamp asis.
        /// </summary>
        AsIs,

        /// <summary>
        /// Represents the image stamp annotation style with confidential stamp.
        /// </summary>
        Confidential,

        /// <summary>
        /// Represents the image stamp annotation style with departmental stamp.
        /// </summary>
        Departmental,

        /// <summary>
        /// Represents the image stamp annotation style with a draft stamp.
        /// </summary>
        Draft,

        /// <summary>
        /// Represents the image stamp annotation style with experimental stamp.
        /// </summary>
        Experimental,

        /// <summary>
        /// Represents the image stamp annotation style with expired stamp.
        /// </summary>
        Expired,

        /// <summary>
        /// Represents the image stamp annotation style with final stamp.
        /// </summary>
        Final,

        /// <summary>
        /// Represents the image stamp annotation style with for comment.
        /// </summary>
        ForComment,

        /// <summary>
        /// Represents the image stamp annotation style with for public release.
        /// </summary>
        ForPublicRelease,

        /// <summary>
        /// Represents the image stamp annotation style with not approved.
        /// </summary>
        NotApproved,

        /// <summary>
        /// Represents the image stamp annotation style with not for public release.
        /// </summary>
        NotForPublicRelease,

        /// <summary>
        /// Represents the image stamp annotation style with sold stamp.
        /// </summary>
        Sold,

        /// <summary>
        /// Represents the image stamp annotation style with top secret stamp.
        /// </summary>
        TopSecret,

        /// <summary>
        /// Represents the image stamp annotation style with completed.
        /// </summary>
        Completed,

        /// <summary>
        /// Represents the image stamp annotation style with void stamp.
        /// </summary>
        Void,

        /// <summary>
        /// Represents the image stamp annotation style with information only.
        /// </summary>
        InformationOnly,

        /// <summary>
        /// Represents the image stamp annotation style with preliminary results stamp.
        /// </summary>
        PreliminaryResults,

        /// <summary>
        /// Represents a stamp the user made in the custom stamp dialog.
        /// </summary>
        CustomStamps,

        /// <summary>
        /// Represents the sign-here stamp of the mobile stamp dialog's signing tab.
        /// </summary>
        SignHere,
    }
}
