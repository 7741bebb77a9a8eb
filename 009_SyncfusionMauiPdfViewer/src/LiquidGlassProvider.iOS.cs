#if IOS || MACCATALYST

using Microsoft.Maui.Handlers;
using Foundation;
using Syncfusion.Maui.Core;
using UIKit;


namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a custom Grid view in the PdfViewer.
    /// </summary>
    internal partial class CustomGrid : Microsoft.Maui.Controls.Grid
    {
        private bool isLiquidGlassEffectEnabled;

        private UIView? visualEffectsView;

        /// <summary>
        /// Occurs when the Liquid Glass Effect configuration is changed.
        /// </summary>
        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the Liquid Glass Effect is applied to the grid.
        /// </summary>
        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);
                    if (value)
                    {
                        ApplyLiquidGlassEffectView();
                    }
                    else
                    {
                        RemoveLiquidGlassEffectView();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tint color applied to the Liquid Glass Effect.
        /// </summary>
        internal Color LiquidGlassTintColor { get; } = LiquidGlassConstants.GlassViewColor;

        /// <summary>
        /// Gets or sets the LiquidGlassEffectType.
        /// </summary>
        internal LiquidGlassEffectType LiquidGlassEffectType { get; } = LiquidGlassEffectType.Regular;

        /// <summary>
        /// Gets or sets a value indicating whether the norman effect will have the interaction effect in ios 26+ versions.
        /// </summary>
        internal bool IsLiquidGlassInteractionEnabled { get; } = true;

        /// <summary>
        /// Gets or sets the corner radius of the Liquid Glass Effect.
        /// </summary>
        internal double LiquidGlassCornerRadius { get; set; } = 34;

        /// <summary>
        /// Method raise when handler changed.
        /// </summary>
        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
            if (Handler != null)
            {
                ApplyLiquidGlassEffectView();
            }
            else
            {
                RemoveLiquidGlassEffectView();
            }
        }

        /// <summary>
        /// Removes the dismiss visual effects view.
        /// </summary>
        void RemoveLiquidGlassEffectView()
        {
            if (visualEffectsView is null)
            {
                return;
            }

            visualEffectsView.RemoveFromSuperview();
            visualEffectsView.Dispose();

            // Suppress the memory Zone warning.
            visualEffectsView = null;
        }
    }

    internal partial class CustomBorder : Microsoft.Maui.Controls.Border
    {
        private bool isLiquidGlassEffectEnabled;

        private UIView? visualEffectsView;

        /// <summary>
        /// Occurs when the Liquid Glass Effect configuration is changed.
        /// </summary>
        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the Liquid Glass Effect is applied to the PdfViewer.
        /// </summary>
        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);
                    if (value)
                    {
                        ApplyLiquidGlassEffectView();
                    }
                    else
                    {
                        RemoveLiquidGlassEffectView();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tint color applied to the Liquid Glass Effect.
        /// </summary>
        internal Color LiquidGlassTintColor { get; } = LiquidGlassConstants.GlassViewColor;

        /// <summary>
        /// Gets or sets the LiquidGlassEffectType.
        /// </summary>
        internal LiquidGlassEffectType LiquidGlassEffectType { get; } = LiquidGlassEffectType.Regular;

        /// <summary>
        /// Gets or sets a value indicating whether the norman effect will have the interaction effect in ios 26+ versions.
        /// </summary>
        internal bool IsLiquidGlassInteractionEnabled { get; } = true;

        /// <summary>
        /// Gets or sets the corner radius of the Liquid Glass Effect.
        /// </summary>
        internal double LiquidGlassCornerRadius { get; set; } = 34;

        /// <summary>
        /// Method raise when handler changed.
        /// </summary>
        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
            if (Handler != null)
            {
                ApplyLiquidGlassEffectView();
            }
            else
            {
                RemoveLiquidGlassEffectView();
            }
        }

        /// <summary>
        /// Removes the dismiss visual effects view.
        /// </summary>
        void RemoveLiquidGlassEffectView()
        {
            if (visualEffectsView is null)
            {
                return;
            }

            visualEffectsView.RemoveFromSuperview();
            visualEffectsView.Dispose();

            // Suppress the memory Zone warning.
            visualEffectsView = null;
        }
    }
    /// <summary>
    /// Represents a custom stack layout in the PdfViewer.
    /// </summary>
    internal partial class CustomStackLayout : Microsoft.Maui.Controls.StackLayout
    {
        private bool isLiquidGlassEffectEnabled;

        private UIView? visualEffectsView;

        /// <summary>
        /// Occurs when the Liquid Glass Effect configuration is changed.
        /// </summary>
        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the Liquid Glass Effect is applied to the viewer widget.
        /// </summary>
        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);

                    if (value)
                    {
                        this.ApplyLiquidGlassEffectView();
                    }
                    else
                    {
                        this.RemoveLiquidGlassEffectView();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tint color applied to the Liquid Glass Effect.
        /// </summary>
        internal Color LiquidGlassTintColor { get; } = LiquidGlassConstants.GlassViewColor;

        /// <summary>
        /// Gets or sets the LiquidGlassEffectType.
        /// </summary>
        internal LiquidGlassEffectType LiquidGlassEffectType { get; } = LiquidGlassEffectType.Regular;

        /// <summary>
        /// Gets or sets a value indicating whether the norman effect will have the interaction effect in ios 26+ versions.
        /// </summary>
        internal bool IsLiquidGlassInteractionEnabled { get; } = true;

        /// <summary>
        /// Gets or sets the corner radius of the Liquid Glass Effect.
        /// </summary>
        internal double LiquidGlassCornerRadius { get; set; }

        /// <summary>
        /// Removes the dismiss visual effects view.
        /// </summary>
        void RemoveLiquidGlassEffectView()
        {
            if (visualEffectsView is null)
            {
                return;
            }

            visualEffectsView.RemoveFromSuperview();
            visualEffectsView.Dispose();

            // Suppress the memory Zone warning.
            visualEffectsView = null;
        }
    }
}
#else
namespace Syncfusion.Maui.PdfViewer
{
    // Without the platform glass effect, these views only keep the setting and report its changes.
    internal partial class CustomGrid : Microsoft.Maui.Controls.Grid
    {
        private bool isLiquidGlassEffectEnabled;

        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);
                }
            }
        }

        internal double LiquidGlassCornerRadius { get; set; } = 34;
    }

    internal partial class CustomBorder : Microsoft.Maui.Controls.Border
    {
        private bool isLiquidGlassEffectEnabled;

        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);
                }
            }
        }

        internal double LiquidGlassCornerRadius { get; set; } = 34;
    }

    internal partial class CustomStackLayout : Microsoft.Maui.Controls.StackLayout
    {
        private bool isLiquidGlassEffectEnabled;

        public event EventHandler<bool>? IsLiquidGlassEffectEnabledChanged;

        internal bool IsLiquidGlassEffectEnabled
        {
            get => isLiquidGlassEffectEnabled;
            set
            {
                if (value != isLiquidGlassEffectEnabled)
                {
                    isLiquidGlassEffectEnabled = value;
                    IsLiquidGlassEffectEnabledChanged?.Invoke(this, value);
                }
            }
        }

        internal double LiquidGlassCornerRadius { get; set; }
    }
}
#endif
