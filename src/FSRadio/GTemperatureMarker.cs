using System.Drawing;
using GMap.NET;

namespace FSRadio
{
    /// <summary>
    /// The outside air temperature, in the map's top-left corner under the wind.
    /// </summary>
    public class GTemperatureMarker : GIndicatorMarker
    {
        public GTemperatureMarker(PointLatLng position) : base(position)
        {
        }

        /// <summary>
        /// In the TemperatureScale's degrees.
        /// </summary>
        public double Temperature { get; set; }

        public TemperatureScale TemperatureScale { get; set; }

        public override void OnRender(Graphics g)
        {
            DrawPanel(g, new Rectangle(10, 96, 80, 22), string.Format("{0:0}°{1}", Temperature, TemperatureScale == TemperatureScale.Celcius ? "C" : "F"));
        }
    }
}
