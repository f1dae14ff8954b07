/*
 * Carries search query text and a flag saying whether to send a notification.
 */
namespace FSRadio
{
    public class GpsSearchRequest
    {
        public string Query { get; set; }
		public bool SendNotification { get; set; }
	}
}
