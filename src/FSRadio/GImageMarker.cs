using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace FSRadio
{
    /// <summary>
    /// A picture on the map (a waypoint pin, a play), centred on its position unless the caller
    /// sets another Offset.
    /// </summary>
    public class GImageMarker : GMapMarker
    {
        private readonly Image image;

        public GImageMarker(PointLatLng position, Image image) : base(position)
        {
            this.image = image;
            Size = image.Size;
            Offset = new Point(-image.Width / 2, -image.Height / 2);
        }

        public override void OnRender(Graphics g)
        {
            g.DrawImage(image, LocalArea);
        }
    }
}
