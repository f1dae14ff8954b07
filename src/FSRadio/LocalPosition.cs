/*
 * Internal holder for an IP2Location value and a connecting flag.
 */
using GMap.NET;

namespace FSRadio
{
    internal class LocalPosition
    {
        public bool IsConnecting { get; set; }
        public IP2Location Location { get; set; }
    }
}
