/*
 * Computes the start and end angles of the progress arc and drives them with a looping MAUI
 * animation committed on the owning view. StartAnimate runs "SweepAnimate" from 0 to 270 over 1000
 * ms. Each tick, SweepAnimate rotates both angles back by a fixed step, moves one of them further
 * by that tick's progress delta, and redraws the view. When a pass completes without being
 * aborted, IsInSweeping flips, and that starts the next pass, so successive passes alternate which
 * end gets the extra movement. Reset aborts the animation and restores the starting angles.
 */
namespace Syncfusion.Maui.TreeView
{
    internal sealed class ProgressIndicatorViewAnimation : SfView
    {
        #region Internal variables

        /// <summary>
        /// Angles are in degrees; maxArcLength minus minArcLength gives 270, the range animated in
        /// one pass, and movementAngle 6.5 is the per-tick rotation applied to both ends.
        /// </summary>
        private float startAngle = 90, endAngle, animationDiff, maxArcLength = 290, minArcLength = 20, movementAngle = 6.5f;
        private bool inProgress = false;
        private bool isInSweeping = false;
        private SfView view;

        #endregion

        #region Constructor
        public ProgressIndicatorViewAnimation(SfView view)
        {
            // The initial end is 90 - 20 = 70, so the arc starts 20 degrees long.
            this.EndAngle = this.StartAngle - this.minArcLength;
            this.view = view;
        }
        #endregion

        #region Properties

        internal float StartAngle
        {
            get
            {
                return this.startAngle;
            }

            set
            {
                this.startAngle = this.ConvertAngleBasedOnQuadrant(value);
            }
        }

        internal float EndAngle
        {
            get
            {
                return this.endAngle;
            }

            set
            {
                this.endAngle = this.ConvertAngleBasedOnQuadrant(value);
            }
        }

        internal bool InProgress
        {
            set
            {
                if (this.inProgress != value)
                {
                    this.inProgress = value;
                    if (!value)
                    {
                        this.Reset();
                    }
                    else
                    {
                        this.StartAnimate();
                    }
                }
            }
        }

        internal bool IsInSweeping
        {
            get
            {
                return this.isInSweeping;
            }

            set
            {
                if (value != this.isInSweeping)
                {
                    this.isInSweeping = value;
                    this.StartAnimate();
                }
            }
        }

        #endregion

        #region Methods

        private void StartAnimate()
        {
            double start = 0, end = this.maxArcLength - this.minArcLength;
            animationDiff = 0;
            var animation = new Animation(this.SweepAnimate, start, end);
            // The animation ticks every 15 ms for 1000 ms; sweeping passes use CubicIn easing and
            // the others use CubicOut.
            animation.Commit(this.view, "SweepAnimate", 15, 1000, this.isInSweeping ? Easing.CubicIn : Easing.CubicOut, OnAnimationCompleted);
        }

        /// <summary>
        /// An aborted run, from Reset or a detached window, must not flip IsInSweeping, because
        /// flipping starts another animation.
        /// </summary>
        private void OnAnimationCompleted(double progress, bool isAborted)
        {
            if (!isAborted)
            {
                this.IsInSweeping = !isInSweeping;
            }
        }

        private void SweepAnimate(double value)
        {
            value = Math.Round(value, 3);
            // On entry animationDiff still holds the previous tick's value, so subtracting turns
            // it into this tick's delta; for example, a previous value of 10.0 and a current value
            // of 12.5 give 2.5.
            this.animationDiff = (float)value - this.animationDiff;

            // While sweeping, only the start angle takes the delta on top of the 6.5 step: a start
            // of 90 with delta 2.5 becomes 90 - 6.5 - 2.5 = 81. Otherwise only the end angle takes
            // the delta.
            this.StartAngle = this.StartAngle - this.movementAngle - (this.IsInSweeping ? this.animationDiff : 0);
            this.EndAngle = this.EndAngle - this.movementAngle - (this.IsInSweeping ? 0 : this.animationDiff);

            // The absolute value is stored again so that the next tick can compute its delta.
            this.animationDiff = (float)value;
            this.view.InvalidateDrawable();
        }

        /// <summary>
        /// Brings the angle into range and rounds it to one decimal: -10 becomes 350, 370 becomes
        /// 10, and 360 is kept as is.
        /// </summary>
        private float ConvertAngleBasedOnQuadrant(float value)
        {
            if (value < 0)
            {
                value = 360 + value;
            }
            else if (value > 360)
            {
                value = value % 360;
            }

            return (float)Math.Round(value,1);
        }

        private void Reset()
        {
            if (this.view.AnimationIsRunning("SweepAnimate"))
            {
                this.view.AbortAnimation("SweepAnimate");
            }

            this.StartAngle = 90;
            this.EndAngle = this.StartAngle - this.minArcLength;
            // This assigns the field rather than IsInSweeping, because the setter would start a
            // new animation right after the abort.
            this.isInSweeping = false;
        }
        #endregion
    }
}
