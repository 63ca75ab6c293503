namespace QuadeTo
{
    public partial class InfoStruct
    {
        /// <summary>
        /// The device the setting belongs to, where a row needs it.
        /// </summary>
        public CaldaTia.TELLERABasicDevice Device;
    }
}
