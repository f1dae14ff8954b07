namespace FSRadio
{
    /// <summary>
    /// Volume change request object
    /// </summary>
    public class VolumeRequest
    {
        public int Volume { get; set; }
        /// <summary>
        /// Carries the requested Volume and whether to notify about the change.
        /// </summary>
        public bool SendNotification { get; set; }
    }
}
