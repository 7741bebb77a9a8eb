#if MAUI
using Microsoft.Maui.Graphics;
#elif NETSTANDARD
using Color = System.Windows.Media.Color;
using StringAlignment = System.Drawing.StringAlignment;
using Colors = Syncfusion.Maui.PdfViewer.Internal.MauiColors;
#else
using Color = System.Windows.Media.Color;
using Colors = Syncfusion.Maui.PdfViewer.Internal.MauiColors;
#endif
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the settings for customizing the appearance and behavior of redacted regions from the page.
    /// </summary>
    public sealed class RedactionSettings
    {
        #region Fields

        private Color m_fillColor = Colors.Black;
        private string m_overlayText = string.Empty;
        private string m_fontFamily = "Helvetica";
        private double m_fontSize = 12;
        private bool m_isOverlay;
        private bool m_isRepeat;
        private Color m_fontColor = Colors.Red;
        private Color m_markerBorderColor = Colors.Red;
        private Color m_markerFillColor = Colors.Transparent;
        private float m_markerOpacity = 1f;
        private float m_strokeThickness = 1.5f;
        #endregion
        /// <summary>
        /// Gets or sets the fill color within the redaction annotation.
        /// </summary>
        /// <value>The color used to fill the marked text region in the PDF.</value>
        /// <returns>The <see cref="Color.Color"/> used to fill the redaction annotation.
        /// The default value is <see cref="Colors.Black"/>.</returns>
        public Color FillColor
        {
            get
            {
                return m_fillColor;
            }

            set
            {
                if (value != m_fillColor)
                {
                    m_fillColor = value;
                }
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
                if (value != m_overlayText)
                {
                    m_overlayText = value;
                    if (string.IsNullOrEmpty(m_overlayText))
                    {
                        m_isOverlay = false;
                    }
                    else
                    {
                        m_isOverlay = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>Font family for the redaction overlay text.
        /// <returns> Gets or sets the font family. The default value is <see cref="Interfaces.Event.PdfFontFamily.Helvetica"/>.</returns>
        public string FontFamily
        {
            get
            {
                return m_fontFamily;
            }

            set
            {
                if (value != m_fontFamily)
                {
                    m_fontFamily = value;
                    m_fontFamily = GetValidFontFamilyText(m_fontFamily);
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
                if (value != m_isOverlay)
                {
                    m_isOverlay = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        /// <returns>Gets or sets the size of redaction overlay text. The default value is 12.</returns>
        public double FontSize
        {
            get
            {
                return m_fontSize;
            }

            set
            {
                if (value != m_fontSize)
                {
                    m_fontSize = value;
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
                if (value != m_isRepeat)
                {
                    m_isRepeat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>The color of the redaction overlay text.
        /// <returns>Gets or sets the color of the redaction overlay text.
        /// The default value is <see cref="Color"/>.Red</returns>
        public Color FontColor
        {
            get
            {
                return m_fontColor;
            }

            set
            {
                if (value != m_fontColor)
                {
                    m_fontColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the unredacted region of the page.
        /// </summary>
        /// <value>The border color of the unredacted region of the page.
        /// <returns>Gets or sets the border color of the unredacted region of the page.
        /// The default value is <see cref="Color"/>.Red</returns>
        public Color MarkerBorderColor
        {
            get
            {
                return m_markerBorderColor;
            }

            set
            {
                if (value != m_markerBorderColor)
                {
                    m_markerBorderColor = value;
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
                if (value != m_markerFillColor)
                {
                    m_markerFillColor = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the fill opacity of the unredacted region of the page.
        /// </summary>
        /// <value>The fill opacity of the unredacted region  of the page.
        /// <returns>Gets or sets thefill  opacity of the unredacted region of the page.
        /// The default value is 1f.</returns>
        public float MarkerOpacity
        {
            get
            {
                return m_markerOpacity;
            }

            set
            {
                if (value != m_markerOpacity)
                {


                    if (value < 0 || value > 1)
                    {
                        m_markerOpacity = 1;
                    }
                    else
                    {
                        m_markerOpacity = value;
                    }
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

        internal float StrokeThickness
        {
            get
            {
                return m_strokeThickness;
            }
        }
    }
}
