using System.ComponentModel;
using System.Collections.Generic;
using Syncfusion.Pdf.Graphics;
#if MAUI
using Syncfusion.Maui.PdfViewer.Internal;
using Microsoft.Maui.Graphics;
using CoreGraphics = Microsoft.Maui.Graphics;
#elif NETSTANDARD
using System.Windows;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using StringAlignment = System.Drawing.StringAlignment;
using Colors = Syncfusion.Maui.PdfViewer.Internal.MauiColors;
#else
using Color = System.Windows.Media.Color;
using Colors = Syncfusion.Maui.PdfViewer.Internal.MauiColors;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The redaction mark class.
    /// </summary>
    public sealed class RedactionMark : INotifyPropertyChanged
    {
        #region Fields
        private bool m_isOverlay;
        private bool m_isRepeat;
        private int m_pageNumber;
        private Color m_fillColor = Colors.Transparent;
        private string m_overlayText = string.Empty;
        private string m_fontFamily = "";
        private double m_fontSize = -1;
        private float m_strokeThickness = 1.5f;
        private Color m_fontColor = Colors.Transparent;
        private Color m_markerBorderColor = Colors.Transparent;
        private Color m_markerFillColor = Colors.Transparent;
        private float m_markerOpacity = -1f;
        private RectF m_bounds = Rect.Zero;
        private List<RectF> m_lineBounds = new List<RectF>();
        #endregion

        #region Events
        /// <summary>
        /// A notify property should be raised to notify the changes of the property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Internal Properties
        internal int ZOrder { get; set; } = -1;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RedactionMark"/> class.
        /// </summary>
        /// <param name="bounds">The Bounds of the Redaction Mark.</param>
        /// <param name="pageNumber">The page number.</param>
        public RedactionMark(RectF bounds, int pageNumber)
        {
            m_bounds = bounds;
            m_pageNumber = pageNumber;
        }

        internal RedactionMark(List<RectF> textBounds,int pageNumber)
        {
            m_lineBounds = textBounds;
            m_bounds = ConversionUtil.GetBoundingBox(textBounds);
            m_pageNumber = pageNumber;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        /// <value>The color in which the redaction annotation is filled.</value>
        /// <returns>The <see cref="Color.Color"/> used to fill the redaction annotation.
        /// The default value is <see cref="Colors.Transparent"/>.</returns>
        public Color FillColor
        {
            get
            {
                return m_fillColor;
            }

            set
            {
                if (m_fillColor != value)
                {
                    Color preValue = m_fillColor;
                    m_fillColor = value;
                    OnPropertyChanged("FillColor", preValue, m_fillColor);
                }
            }
        }

        internal bool IsOverlay
        {
            get
            {
                return m_isOverlay;
            }

            set
            {
                if (m_isOverlay != value)
                {
                    bool preValue = m_isOverlay;
                    m_isOverlay = value;
                    OnPropertyChanged("IsOverlay", preValue, m_isOverlay);
                }
            }
        }

        internal float StrokeThickness
        {
            get
            {
                return m_strokeThickness;
            }

            set
            {
                m_strokeThickness = value;
            }
        }

        /// <summary>
        /// Gets or sets the text that is placed over the redaction annotation.
        /// </summary>
        /// <value>The text which should be placed on top of the redaction page.</value>
        /// <returns>The text which should be placed on top of the redaction page.
        /// The default value is <see cref="string.Empty"/>.</returns>
        public string OverlayText
        {
            get
            {
                return m_overlayText;
            }

            set
            {
                if (m_overlayText != value)
                {
                    string preValue = m_overlayText;
                    m_overlayText = value;
                    if (string.IsNullOrEmpty(m_overlayText))
                    {
                        m_isOverlay = false;
                    }
                    else
                    {
                        m_isOverlay = true;
                    }
                    OnPropertyChanged("OverlayText", preValue, m_overlayText);
                }
            }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>Font family for the redaction overlay text.
        /// <returns> Gets or sets the font family. The default value is <see cref="string.Empty"/>.</returns>
        public string FontFamily
        {
            get
            {
                return m_fontFamily;
            }

            set
            {
                if (m_fontFamily != value)
                {
                    string preValue = m_fontFamily;
                    m_fontFamily = value;
                    m_fontFamily = GetValidFontFamilyText(m_fontFamily);
                    OnPropertyChanged("FontFamily", preValue, m_fontFamily);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        /// <returns>Gets or sets the size of redaction overlay text. The default value is -1.</returns>
        public double FontSize
        {
            get
            {
                return m_fontSize;
            }

            set
            {
                if (m_fontSize != value)
                {
                    double preValue = m_fontSize;
                    m_fontSize = value;
                    OnPropertyChanged("FontSize", preValue, m_fontSize);
                }
            }
        }
        /// <summary>
        /// Gets or sets the value whether, the redaction overlay text should be repeated.
        /// </summary>
        /// <value>The <see cref="bool" /> value indicating whether the redaction overlay text should be repeated.</value>
        /// <returns>Gets or sets the value whether the redaction overlay text should be repeated.
        /// The default value is <see langword="false"/>.</returns>
        public bool IsRepeat
        {
            get
            {
                return m_isRepeat;
            }

            set
            {
                if (m_isRepeat != value)
                {
                    bool preValue = m_isRepeat;
                    m_isRepeat = value;
                    OnPropertyChanged("IsRepeat", preValue, m_isRepeat);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>The color of the redaction overlay text.
        /// <returns>Gets or sets the color of the redaction overlay text.
        /// The default value is <see cref="Color"/>.Transparent</returns>
        public Color FontColor
        {
            get
            {
                return m_fontColor;
            }

            set
            {
                if (m_fontColor != value)
                {
                    Color preValue = m_fontColor;
                    m_fontColor = value;
                    OnPropertyChanged("FontColor", preValue, m_fontColor);
                }
            }
        }
        /// <summary>
        /// Gets or sets the border color of the unredacted region of the page.
        /// </summary>
        /// <value>The border color of the unredacted region of the page.
        /// <returns>Gets or sets the border color of the unredacted region of the page.
        /// The default value is <see cref="Color"/>.Transparent</returns>
        public Color MarkerBorderColor
        {
            get
            {
                return m_markerBorderColor;
            }

            set
            {
                if (m_markerBorderColor != value)
                {
                    Color preValue = m_markerBorderColor;
                    m_markerBorderColor = value;
                    OnPropertyChanged("MarkerBorderColor", preValue, m_markerBorderColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill color of the unredacted region of the page.
        /// </summary>
        /// <value>The fill color of the unredacted region of the page.
        /// <returns>Gets or sets the fill color of the unredacted region of the page.
        /// The default value is <see cref="Color"/>.Transparent</returns>
        public Color MarkerFillColor
        {
            get
            {
                return m_markerFillColor;
            }

            set
            {
                if (m_markerFillColor != value)
                {
                    Color preValue = m_markerFillColor;
                    m_markerFillColor = value;
                    OnPropertyChanged("MarkerFillColor", preValue, m_markerFillColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill opacity of the unredacted region of the page.
        /// </summary>
        /// <value>The fill opacity of the unredacted region  of the page.
        /// <returns>Gets or sets thefill  opacity of the unredacted region of the page.
        /// The default value is -1f.</returns>
        public float MarkerOpacity
        {
            get
            {
                return m_markerOpacity;
            }

            set
            {
                if (m_markerOpacity != value)
                {
                    float preValue = m_markerOpacity;
                    if (value < 0 || value > 1)
                    {
                        m_markerOpacity = 1;
                    }
                    else
                    {
                        m_markerOpacity = value;
                    }
                    OnPropertyChanged("MarkerOpacity", preValue, m_markerOpacity);
                }
            }
        }

        /// <summary>
        /// Gets the bounds of the redacted region.
        /// </summary>
        /// <value>The Bounds of the Redaction region.
        /// <returns>Gets the bounds of the Redaction region.
        /// The default Bounds is <see cref="Rect.Zero"/> .</returns>
        public RectF Bounds
        {
            get
            {
                return m_bounds;
            }
        }

        /// <summary>
        /// Gets the page number.
        /// </summary>
        /// <value>The page number in which the redaction annotation to be added.</value>
        /// <returns>The page number in which the redaction annotation to be added.</returns>
        public int PageNumber
        {
            get
            {
                return m_pageNumber;
            }
        }

        internal List<RectF> TextBoundsCollection
        {
            get
            {
                return m_lineBounds;
            }
        }
        #endregion

        #region Methods
        internal void OnPropertyChanged(string property, object preValue = null, object newValue = null)
        {
            var e = new RedactionPropertyChangedEventArgs(property, preValue, newValue);
            PropertyChanged?.Invoke(this, e);
        }
        internal PdfFontFamily PdfFontFamily
        {
            get
            {
				switch(m_fontFamily)
                {
                    case "Courier":
                        return PdfFontFamily.Courier;
                    case "Times New Roman":
                        return PdfFontFamily.TimesRoman;
                    case "Symbol":
                        return PdfFontFamily.Symbol;
                    default:
                        return PdfFontFamily.Helvetica;
                }
            }
        }
        internal string GetValidFontFamilyText(string fontFamily)
        {
            switch (fontFamily)
            {
                case "Courier":
                    return "Courier";
                case "Times New Roman":
                    return "Times New Roman";
                case "Symbol":
                    return "Symbol";
                default:
                    return "Helvetica";
            }
        }
        #endregion
    }
}
