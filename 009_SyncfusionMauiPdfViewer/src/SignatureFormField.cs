/*
 * Models a PDF signature field and ties it to the ink or stamp annotation that serves as its
 * signature. The constructor creates one Widget per signature item, or a single widget from the
 * field's own bounds when there are none. It also subscribes to the field's own PropertyChanged so
 * that ReadOnly and IsHidden are mirrored onto the attached annotation. Setting Signature flags
 * the annotation as a form-field signature and fits it inside the first widget's bounds: ink
 * points are rescaled at once, while a stamp is fitted when its view reports a size change. Save
 * writes visibility and border styling back to the loaded field.
 */
using Microsoft.Maui.Graphics;
using System.Linq;
using Syncfusion.Maui.Core;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents an signature field.
    /// </summary>
    public sealed class SignatureFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Current signature annotation, expected to be an InkAnnotation or StampAnnotation; other
        /// objects are stored but get no flags or scaling.
        /// </summary>
        object signature;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the associated signature with the signature field.
        /// </summary>

        internal object AssociatedSignature { get; private set; }

        /// <summary>
        /// Gets the signature from the signature form field.
        /// </summary>
        public object Signature
        {
            get
            {
                return signature;
            }
            set
            {
                // Read-only fields and assignments of the current value are ignored entirely, with
                // no event raised.
                if (signature != value && !ReadOnly)
                {
                    object oldValue = signature;
                    // Detaches the size handler from the outgoing stamp first, so a replaced stamp
                    // can no longer trigger rescaling of the new signature.
                    if (oldValue is StampAnnotation oldStamp && oldStamp.View != null)
                        oldStamp.View.SizeChanged -= StampView_SizeChanged;
                    if (value == null)
                    {
                        // Clearing the signature removes the form-field flag from the outgoing
                        // annotation, so it is no longer marked as belonging to this field.
                        if (signature is InkAnnotation inkAnnotation)
                            inkAnnotation.IsFormFieldSignature = false;
                        else if (signature is StampAnnotation stampAnnotation)
                            stampAnnotation.IsFormFieldSignature = false;
                    }
                    signature = value;
                    if (signature != null)
                    {
                        // AssociatedSignature only follows non-null values, so after the signature
                        // is cleared it still refers to the last one attached.
                        AssociatedSignature = value;
                        if (signature is InkAnnotation ink)
                        {
                            ink.IsSignature = true;
                            ink.IsFormFieldSignature = true;
                            // Runs after the signature field is assigned, because the scaling
                            // reads the Signature property.
                            ScalePointsToFitSignatureField();
                        }
                        else if (signature is StampAnnotation stamp)
                        {
                            stamp.IsSignature = true;
                            stamp.IsCustomStamp = true;
                            stamp.IsFormFieldSignature = true;
                            // Fitting a stamp is deferred to StampView_SizeChanged; a stamp
                            // without a view is not fitted here.
                            if (stamp.View != null)
                            {
                                stamp.View.SizeChanged += StampView_SizeChanged;
                            }
                        }
                    }
                    OnPropertyChanged("Signature", oldValue, signature);
                }
            }
        }

        private void StampView_SizeChanged(object sender, EventArgs e)
        {
            // Rescales only while the stamp's bounds location is empty, so a stamp that already
            // has a position keeps it.
            if (signature is StampAnnotation stamp && stamp.Bounds.Location.IsEmpty)
            {
                ScaleStampSignatureToFitSiagntureField();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns the annotation directly, skipping the ReadOnly check, change notification,
        /// signature flags and scaling that the Signature setter performs.
        /// </summary>
        internal void SetSignature(Annotation annotation)
        {
            signature = annotation;
            AssociatedSignature = annotation;
        }

        #endregion

        #region Constructor

        internal SignatureFormField(PdfLoadedSignatureField field, int index, double scale, CancellationToken token) : base(field, index, scale)
        {
            bool visible = (field.Visibility == PdfFormFieldVisibility.Hidden || !field.Visible) ? true : false;
            SetHidden(visible);
            // A field without items gets one widget built from the field's own bounds, placed on
            // the page given by the index argument.
            if (field.Items.Count == 0)
            {
                RectF bounds = new RectF((float)field.Bounds.X, (float)field.Bounds.Y, (float)field.Bounds.Width, (float)field.Bounds.Height);
                bounds = (RectF)ConversionUtil.AdjustForRotation(field.Page.Size.Width, field.Page.Size.Height, field.Page.Rotation, bounds);
                var widget = new Widget(this, bounds, index);
                widget.SetBorderColor(new Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
                widget.SetBorderWidth(field.BorderWidth);
                Widgets.Add(widget);
            }
            else
            {
                foreach (PdfLoadedSignatureItem signatureItem in field.Items)
                {
                    // On cancellation the constructor returns early, keeping the widgets built so
                    // far and skipping the PropertyChanged subscription below.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    else
                    {
                        RectF bounds = new RectF((float)signatureItem.Bounds.X, (float)signatureItem.Bounds.Y, (float)signatureItem.Bounds.Width, (float)signatureItem.Bounds.Height);
                        bounds = (RectF)ConversionUtil.AdjustForRotation(signatureItem.Page.Size.Width, signatureItem.Page.Size.Height, signatureItem.Page.Rotation, bounds);
                        var widget = new Widget(this, bounds, signatureItem.PageIndex);
                        // Border colour always comes from the field, while border width is taken
                        // from each item.
                        widget.SetBorderColor(new Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
                        widget.SetBorderWidth(signatureItem.BorderWidth);
                        Widgets.Add(widget);
                    }
                }
            }
            this.PropertyChanged += SignatureFormField_PropertyChanged;
        }

        private void SignatureFormField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the field's read-only state on to the attached annotation whenever ReadOnly
            // changes.
            if (e.PropertyName == "ReadOnly")
            {
                if (Signature is InkAnnotation inkAnnotation)
                {
                    inkAnnotation.IsOnReadOnlySignatureField = ReadOnly;
                }
                else if (Signature is StampAnnotation stampAnnotation)
                {
                    stampAnnotation.IsOnReadOnlySignatureField = ReadOnly;
                }
            }
            // Keeps the annotation's visibility in step with the field's hidden state.
            if (e.PropertyName == "IsHidden")
            {
                if (Signature is InkAnnotation inkAnnotation)
                {
                    inkAnnotation.Hidden = IsHidden;
                }
                else if (Signature is StampAnnotation stampAnnotation)
                {
                    stampAnnotation.Hidden = IsHidden;
                }
            }
        }
        #endregion

        #region override methods

        internal override void Reset()
        {
            base.Reset();
            // Goes through the setter, so a read-only field keeps its signature after a reset.
            Signature = null;
        }
        internal override void Save()
        {
            base.Save();
            if (LoadedField is PdfLoadedSignatureField field)
            {
                field.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;
                // Each widget writes the same field-level border properties, so with several
                // widgets the last one's values are what get saved.
                foreach (var widget in Widgets)
                {
                    // Apply border properties from the widget to the loaded field item
                    field.BorderWidth = widget.BorderWidth;
                    // Border colour is written only when it is visible and the width is positive;
                    // otherwise the field keeps its existing colour. Alpha is not carried over.
                    if (widget.BorderColor != null && widget.BorderColor.Alpha > 0f && widget.BorderWidth > 0f)
                    {
                        field.BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
                    }
                }
            }
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Fits the ink strokes into the first widget's bounds, keeping their aspect ratio and
        /// centring them. PointsCollection holds each stroke as a flat list of alternating x, y
        /// values, so even indices are x and odd ones are y. The strokes are first shifted so their
        /// bounding box starts at 0,0, and then scaled into a box inset by half a unit on every
        /// side.
        /// </summary>
        void ScalePointsToFitSignatureField()
        {
            if (Signature is InkAnnotation inkAnnotation)
            {
                List<List<float>> newPoints = new List<List<float>>();
                // Takes the bounding box over every stroke; Min and Max throw on an empty
                // sequence, so at least one point is required.
                float minX = inkAnnotation.PointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Min();
                float minY = inkAnnotation.PointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Min();
                float maxX = inkAnnotation.PointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Max();
                float maxY = inkAnnotation.PointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Max();
                // Normalize points
                foreach (var stroke in inkAnnotation.PointsCollection)
                {
                    // Shifts the original stroke lists in place; new lists replace them at the
                    // end.
                    for (int i = 0; i < stroke.Count; i += 2)
                    {
                        stroke[i] -= minX;
                        stroke[i + 1] -= minY;
                    }
                }
                Rect signatureRect = new Rect(0, 0, maxX - minX, maxY - minY);
                Rect signatureFieldRect = (Rect)Widgets[0].Bounds;
                float signatureFieldRectInverseAspectRatio = (float)(signatureFieldRect.Width / signatureFieldRect.Height);
                float signatureRectInverseAspectRatio = (float)(signatureRect.Width / signatureRect.Height);
                double boundsX = 0;
                double boundsY = 0;
                double boundsWidth = 0;
                double boundsHeight = 0;
                // Compares width-to-height ratios. A relatively wider field is filled by height
                // and centred horizontally; otherwise it is filled by width and centred
                // vertically. Example: a 200×50 field at (10,20) and a 100×100 signature give
                // ratios 4 and 1, so height 50, width 50, x = 10 + 75 = 85 and y = 20.
                if (signatureFieldRectInverseAspectRatio > signatureRectInverseAspectRatio)
                {
                    boundsHeight = signatureFieldRect.Height;
                    boundsWidth = signatureFieldRect.Height * signatureRectInverseAspectRatio;
                    boundsY = signatureFieldRect.Y;
                    boundsX = signatureFieldRect.X + ((signatureFieldRect.Width - boundsWidth) / 2);
                }
                else
                {
                    boundsWidth = signatureFieldRect.Width;
                    boundsHeight = signatureFieldRect.Width / signatureRectInverseAspectRatio;
                    boundsX = signatureFieldRect.X;
                    boundsY = signatureFieldRect.Y + ((signatureFieldRect.Height - boundsHeight) / 2);
                }
                // Insets the box by 0.5 on each side, so the example becomes (85.5, 20.5, 49, 49)
                // and each scale factor is 49 / 100 = 0.49.
                Rect newAnnotBounds = new Rect(boundsX + 0.5, boundsY + 0.5, boundsWidth - 1, boundsHeight - 1);
                float wFactor = (float)(newAnnotBounds.Width / signatureRect.Width);
                float hFactor = (float)(newAnnotBounds.Height / signatureRect.Height);
                for (int i = 0; i < inkAnnotation.PointsCollection.Count; i++)
                {
                    List<float> stroke = inkAnnotation.PointsCollection[i];
                    List<float> newStroke = new List<float>();
                    for (int j = 0; j < stroke.Count; j += 2)
                    {
                        // signatureRect starts at the origin, so each shifted point is scaled and
                        // then offset into the target box; in the example a point at (100,100)
                        // maps to (134.5, 69.5).
                        float newX = (float)((stroke[j] - signatureRect.X) * wFactor + newAnnotBounds.X);
                        float newY = (float)((stroke[j + 1] - signatureRect.Y) * hFactor + newAnnotBounds.Y);
                        newStroke.Add(newX);
                        newStroke.Add(newY);
                    }
                    newPoints.Add(newStroke);
                }
                inkAnnotation.PointsCollection = newPoints;
            }
        }

        /// <summary>
        /// Applies the same aspect-preserving fit and half-unit inset to the stamp's bounding box,
        /// storing the result in SignatureBounds instead of moving points.
        /// </summary>
        void ScaleStampSignatureToFitSiagntureField()
        {
            if (Signature is StampAnnotation stampAnnotation)
            {
                Rect signatureRect = new(0, 0, stampAnnotation.BoundingBox.Width, stampAnnotation.BoundingBox.Height);
                Rect signatureFieldRect = (Rect)Widgets[0].Bounds;
                float signatureFieldRectInverseAspectRatio = (float)(signatureFieldRect.Width / signatureFieldRect.Height);
                float signatureRectInverseAspectRatio = (float)(signatureRect.Width / signatureRect.Height);
                double boundsX = 0;
                double boundsY = 0;
                double boundsWidth = 0;
                double boundsHeight = 0;
                if (signatureFieldRectInverseAspectRatio > signatureRectInverseAspectRatio)
                {
                    boundsHeight = signatureFieldRect.Height;
                    boundsWidth = signatureFieldRect.Height * signatureRectInverseAspectRatio;
                    boundsY = signatureFieldRect.Y;
                    boundsX = signatureFieldRect.X + ((signatureFieldRect.Width - boundsWidth) / 2);
                }
                else
                {
                    boundsWidth = signatureFieldRect.Width;
                    boundsHeight = signatureFieldRect.Width / signatureRectInverseAspectRatio;
                    boundsX = signatureFieldRect.X;
                    boundsY = signatureFieldRect.Y + ((signatureFieldRect.Height - boundsHeight) / 2);
                }
                stampAnnotation.SignatureBounds = new RectF((float)(boundsX + 0.5), (float)(boundsY + 0.5), (float)(boundsWidth - 1), (float)(boundsHeight - 1));
            }
        }
        #endregion
    }
}
