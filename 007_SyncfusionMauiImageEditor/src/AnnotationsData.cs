namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The serialized annotations of the editor.
    /// </summary>
    [DataContract]
    internal sealed class AnnotationsData
    {
        /// <summary>
        /// Gets or sets the annotations, lowest first.
        /// </summary>
        [DataMember]
        internal List<AnnotationDetails>? Annotations { get; set; }
    }
}
