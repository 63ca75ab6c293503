using System;

namespace QuadeTo
{
    /// <summary>
    /// The base class cannot read these private fields, so every member that uses one is overridden
    /// here.
    /// </summary>
    public class SignalPathLossSettingsMeters : SignalPathLossSettings
    {
        /// <summary>
        /// This is the only settable value. It starts at 130 and keeps whatever is assigned.
        /// </summary>
        public override double
            LINK_BUDGET { get; set; } = 130;

        private readonly int _GOOD_LIMIT = 20;
        private readonly int _LOW_LIMIT = 1;
        private readonly double _TX_ANT_GAIN = 1;
        private readonly double _RX_ANT_GAIN = 1;
        private readonly double _DEV_SMALL = 0.7;
        private readonly int _DEVICE_OFFSET = 34;

        /*Also see Settings > SIGNAL STRENGTH DIALOGS > Signal strength "Max meters" value*/
        private readonly int _MIN_DISTANCE = 1;
        private readonly int _MAX_DISTANCE = 100;

        private readonly double _SCALE_FACTOR = 10.5; //For converting LossData value to distance in meters
        private readonly double _LINK_BUDGET_LOSS = 80;
        private readonly double _SCALE_OFFSET = 300;

        /*Also see Settings > SIGNAL STRENGTH DIALOGS > Pathloss "Max millimeters" value*/
        private readonly int _MIN_LOSS = 1; //Changed to 1, since lower won't make difference in dB setting.
        private readonly int _MAX_LOSS = 80;
        private readonly double _SCALE_FACTOR_LOSS = 13.5;
        private readonly double _SCALE_OFFSET_LOSS = 300; //circle is drawn slightly signal left of midpoint

        /// <summary>
        /// Reference work-area width: screen-scaled values equal their constants when
        /// Workarea_Width is 1545.
        /// </summary>
        private readonly int _MAX_FACTOR = 1545; //Ratio is about x5 to x8(e.g. 300px at 30ft, if 1ft = 10px, then 100ft=1,000px)
        private readonly int _MIN_FACTOR = 220;
        #region Pathloss
        /*Adjust size of icons*/
        public override double ADJUST_FACTOR => Form1.Workarea_Width / _MAX_FACTOR;

        public override int MAX_FACTOR => _MAX_FACTOR;

        public override int MIN_FACTOR => _MIN_FACTOR;
        #endregion
        /*Calculate pathloss(see diagram in screenshare session) tx is reference, meaning this is the power
            * needed to target . tx + device_small(tx antenna gain) = RTPL(remote terminal path loss) = 100db in the working prototype*/
        /*Constants for Link Budget dialog box*/
        public override int GOOD_LIMIT => _GOOD_LIMIT;

        public override int LOW_LIMIT => _LOW_LIMIT;

        public override double TX_ANT_GAIN => _TX_ANT_GAIN;

        public override double RX_ANT_GAIN => _RX_ANT_GAIN;

        public override double DEV_SMALL => _DEV_SMALL;

        /// <summary>
        /// Example: a work-area width of 1545 gives 34, and 3090 gives 68.
        /// </summary>
        public override int DEVICE_OFFSET =>
            (int)Math.Round(_DEVICE_OFFSET * Form1.Workarea_Width / _MAX_FACTOR);

        public override int MIN_DISTANCE => _MIN_DISTANCE;

        public override int MAX_DISTANCE => _MAX_DISTANCE;

        public override double SCALE_FACTOR => _SCALE_FACTOR;

        public override double SCALE_OFFSET => _SCALE_OFFSET;

        /*Constants for Loss Budget dialog box*/
        public override double LINK_BUDGET_LOSS => _LINK_BUDGET_LOSS;

        public override int MIN_LOSS => _MIN_LOSS;

        public override int MAX_LOSS => _MAX_LOSS;

        /// <summary>
        /// These return the fixed 13.5 and 300. Unlike the feet version, they are not scaled to the
        /// work area.
        /// </summary>
        public override double SCALE_FACTOR_LOSS => _SCALE_FACTOR_LOSS;

        public override double SCALE_OFFSET_LOSS => _SCALE_OFFSET_LOSS;
    }
}
