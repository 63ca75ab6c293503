using System;

namespace QuadeTo
{
    /// <summary>
    /// The base fields are never assigned, so they stay zero and _MAX_FACTOR stays 1. Subclasses
    /// hold their own private constants instead.
    /// </summary>
    public abstract class SignalPathLossSettings
    {
        private readonly int _MAX_FACTOR = 1;
        private readonly int _MIN_FACTOR;
        private readonly int _DEVICE_OFFSET;
        private readonly double _SCALE_FACTOR_LOSS;
        private readonly double _SCALE_OFFSET_LOSS;

        protected SignalPathLossSettings()
        {
        }
#region LossDialogCalcs
#region Pathloss
        /// <summary>
        /// Divides by 1, so without an override this is the plain work-area width.
        /// </summary>
        public virtual double ADJUST_FACTOR => Form1.Workarea_Width / _MAX_FACTOR; //Adjust size of icons
        public virtual int MAX_FACTOR => _MAX_FACTOR;

        public virtual int MIN_FACTOR => _MIN_FACTOR;
        #endregion
        /*Calculate pathloss(see diagram in screenshare session) tx is reference, meaning this is the power
            * needed to target . tx + device_small(tx antenna gain) = RTPL(remote terminal path loss) = 100db in the working prototype*/
        public virtual double LINK_BUDGET { get; set; }
        /*Constants for Link Budget dialog box*/
        public virtual int GOOD_LIMIT { get; }

        public virtual int LOW_LIMIT { get; }

        public virtual double TX_ANT_GAIN { get; }

        public virtual double RX_ANT_GAIN { get; }

        public virtual double DEV_SMALL { get; }

        /// <summary>
        /// _DEVICE_OFFSET is zero here, so this yields 0 unless a subclass overrides it.
        /// </summary>
        public virtual int DEVICE_OFFSET =>
            (int)Math.Round(_DEVICE_OFFSET * Form1.Workarea_Width / _MAX_FACTOR);

        public virtual int MIN_DISTANCE { get; }

        public virtual int MAX_DISTANCE { get; }

        public virtual double SCALE_FACTOR { get; }

        public virtual double SCALE_OFFSET { get; }

        /*Constants for Loss Budget dialog box*/
        public virtual double LINK_BUDGET_LOSS { get; }

        public virtual int MIN_LOSS { get; }

        public virtual int MAX_LOSS { get; }

        public virtual double SCALE_FACTOR_LOSS => Math.Round(_SCALE_FACTOR_LOSS * Form1.Workarea_Width / _MAX_FACTOR, 4);

        /// <summary>
        /// The result is never below _MIN_FACTOR and is rounded to 4 decimals.
        /// </summary>
        public virtual double SCALE_OFFSET_LOSS =>
            Math.Round(Math.Max(_SCALE_OFFSET_LOSS * Form1.Workarea_Width / _MAX_FACTOR, _MIN_FACTOR), 4);

        #endregion
    }
}
