// Stand-in for GMap.NET: the WinForms map control. It draws the tiles of the visible area (each
// loaded off the UI thread, layer by layer from the provider's Overlays), then every overlay's
// routes and markers and the tooltip of the marker under the mouse; it pans by dragging with the
// left button and zooms with the wheel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GMap.NET.MapProviders;
using GMap.NET.ObjectModel;
using GMap.NET.Projections;

namespace GMap.NET.WindowsForms
{
    public class GMapControl : UserControl
    {
        private GMapProvider mapProvider;
        private PointLatLng position;
        private int zoom = 2;
        private float bearing;

        /// <summary>
        /// The loaded tiles of the current zoom, each as its layers bottom first; no layers means
        /// the tile could not be had. Used on the UI thread only.
        /// </summary>
        private readonly Dictionary<(long X, long Y), Bitmap[]> tiles = new Dictionary<(long X, long Y), Bitmap[]>();
        private readonly HashSet<(long X, long Y)> loading = new HashSet<(long X, long Y)>();

        /// <summary>
        /// Counts the times the tiles were dropped, so a load begun before cannot bring back an
        /// old tile.
        /// </summary>
        private int generation;

        private bool leftDown, dragged;
        private Point dragStart;
        private GPoint dragCenter;
        private Point? mouse;
        private GMapMarker hovered;

        public event MapClick OnMapClick;
        public event MarkerClick OnMarkerClick;
        public event PositionChanged OnPositionChanged;
        public event MapDrag OnMapDrag;
        public event MapZoomChanged OnMapZoomChanged;

        public GMapControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            Overlays.CollectionChanged += (sender, e) =>
            {
                foreach (GMapOverlay overlay in e.NewItems ?? new GMapOverlay[0])
                {
                    overlay.Control = this;
                }
                Redraw();
            };
        }

        public ObservableCollectionThreadSafe<GMapOverlay> Overlays { get; } = new ObservableCollectionThreadSafe<GMapOverlay>();

        public GMapProvider MapProvider
        {
            get => mapProvider;
            set
            {
                mapProvider = value;
                ReloadMap();
            }
        }

        public PointLatLng Position
        {
            get => position;
            set
            {
                if (value != position)
                {
                    position = value;
                    Invalidate();
                    OnPositionChanged?.Invoke(position);
                }
            }
        }

        /// <summary>
        /// Whole levels between MinZoom and MaxZoom.
        /// </summary>
        public double Zoom
        {
            get => zoom;
            set
            {
                int level = (int)Math.Round(Math.Max(MinZoom, Math.Min(MaxZoom, value)));
                if (level != zoom)
                {
                    zoom = level;
                    ClearTiles();
                    Invalidate();
                    OnMapZoomChanged?.Invoke();
                }
            }
        }

        public int MinZoom { get; set; } = 2;

        public int MaxZoom { get; set; } = 17;

        /// <summary>
        /// The map is always drawn north up; setting the bearing redraws it.
        /// </summary>
        public float Bearing
        {
            get => bearing;
            set
            {
                bearing = value;
                Invalidate();
            }
        }

        public bool CanDragMap { get; set; } = true;

        /// <summary>
        /// Fills a tile that could not be had.
        /// </summary>
        public Color EmptyTileColor { get; set; } = Color.Navy;

        public bool MarkersEnabled { get; set; } = true;

        public bool RoutesEnabled { get; set; } = true;

        public bool MouseWheelZoomEnabled { get; set; } = true;

        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        // Set by the designer; the stand-in has one way of drawing, so these change nothing.
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public bool PolygonsEnabled { get; set; } = true;
        public bool ShowTileGridLines { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public int LevelsKeepInMemory { get; set; }
        public int RetryLoadTile { get; set; }
        public Color SelectedAreaFillColor { get; set; }

        /// <summary>
        /// The area the control shows.
        /// </summary>
        public RectLatLng ViewArea
        {
            get
            {
                var topLeft = FromLocalToLatLng(0, 0);
                var bottomRight = FromLocalToLatLng(Width, Height);
                return new RectLatLng(topLeft.Lat, topLeft.Lng, bottomRight.Lng - topLeft.Lng, topLeft.Lat - bottomRight.Lat);
            }
        }

        private PureProjection Projection => mapProvider?.Projection ?? MercatorProjection.Instance;

        /// <summary>
        /// The map pixel at the control's top-left corner.
        /// </summary>
        private GPoint Origin
        {
            get
            {
                var center = Projection.FromLatLngToPixel(position, zoom);
                return new GPoint(center.X - Width / 2, center.Y - Height / 2);
            }
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            var pixel = Projection.FromLatLngToPixel(point, zoom);
            var origin = Origin;
            return new GPoint(pixel.X - origin.X, pixel.Y - origin.Y);
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var origin = Origin;
            return Projection.FromPixelToLatLng(new GPoint(origin.X + x, origin.Y + y), zoom);
        }

        /// <summary>
        /// Loads every tile again, from the caches where they still hold it.
        /// </summary>
        public void ReloadMap()
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)ReloadMap);
                return;
            }
            ClearTiles();
            Invalidate();
        }

        /// <summary>
        /// Redraws from any thread.
        /// </summary>
        internal void Redraw() => OnUiThread(Invalidate);

        private void OnUiThread(MethodInvoker action)
        {
            try
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(action);
                }
            }
            catch (InvalidOperationException)
            {
                // the handle went while the call was made
            }
        }

        private void ClearTiles()
        {
            generation++;
            foreach (var layer in tiles.Values.SelectMany(layers => layers))
            {
                layer.Dispose();
            }
            tiles.Clear();
            loading.Clear();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mapProvider != null)
            {
                DrawTiles(e.Graphics);
            }
            foreach (var overlay in Overlays.Snapshot())
            {
                DrawOverlay(e.Graphics, overlay);
            }

            hovered = mouse.HasValue ? HitTest(mouse.Value) : null;
            if (hovered?.ToolTip != null && !string.IsNullOrEmpty(hovered.ToolTipText))
            {
                hovered.ToolTip.OnRender(e.Graphics, hovered.LocalPosition - (Size)hovered.Offset, hovered.ToolTipText);
            }

            if (!string.IsNullOrEmpty(mapProvider?.Copyright))
            {
                TextRenderer.DrawText(e.Graphics, mapProvider.Copyright, Font, ClientRectangle, Color.Black, TextFormatFlags.Right | TextFormatFlags.Bottom);
            }
        }

        private void DrawTiles(Graphics g)
        {
            int size = Projection.TileSize;
            var origin = Origin;
            long last = (1L << zoom) - 1;
            long minX = Math.Max(0, origin.X / size), maxX = Math.Min(last, (origin.X + Width) / size);
            long minY = Math.Max(0, origin.Y / size), maxY = Math.Min(last, (origin.Y + Height) / size);

            for (long x = minX; x <= maxX; x++)
            {
                for (long y = minY; y <= maxY; y++)
                {
                    var bounds = new Rectangle((int)(x * size - origin.X), (int)(y * size - origin.Y), size, size);
                    if (tiles.TryGetValue((x, y), out var layers))
                    {
                        if (layers.Length == 0)
                        {
                            using (var brush = new SolidBrush(EmptyTileColor))
                            {
                                g.FillRectangle(brush, bounds);
                            }
                        }
                        foreach (var layer in layers)
                        {
                            g.DrawImage(layer, bounds);
                        }
                    }
                    else if (loading.Add((x, y)))
                    {
                        LoadTile(x, y);
                    }
                }
            }

            // Tiles more than one beyond the view are dropped, so following an aircraft for hours
            // does not fill the memory.
            foreach (var key in tiles.Keys.Where(k => k.X < minX - 1 || k.X > maxX + 1 || k.Y < minY - 1 || k.Y > maxY + 1).ToList())
            {
                foreach (var layer in tiles[key])
                {
                    layer.Dispose();
                }
                tiles.Remove(key);
            }
        }

        /// <summary>
        /// Gets the tile's layers on a pool thread and hands them to the UI thread; a layer that
        /// fails is left out.
        /// </summary>
        private void LoadTile(long x, long y)
        {
            var provider = mapProvider;
            int level = zoom, loadGeneration = generation;
            ThreadPool.QueueUserWorkItem(state =>
            {
                var layers = new List<Bitmap>();
                foreach (var layer in provider.Overlays)
                {
                    // A load the map has since dropped (new zoom, provider or reload) is not fetched.
                    if (loadGeneration != generation)
                    {
                        break;
                    }
                    try
                    {
                        var data = GMaps.Instance.GetImageFrom(layer, new GPoint(x, y), level);
                        if (data != null)
                        {
                            using (var stream = new MemoryStream(data))
                            using (var image = Image.FromStream(stream))
                            {
                                layers.Add(new Bitmap(image));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // the provider or the image failed; the tile shows without this layer
                    }
                }
                OnUiThread(() =>
                {
                    if (loadGeneration == generation)
                    {
                        tiles[(x, y)] = layers.ToArray();
                        loading.Remove((x, y));
                        Invalidate();
                    }
                    else
                    {
                        layers.ForEach(layer => layer.Dispose());
                    }
                });
            });
        }

        private void DrawOverlay(Graphics g, GMapOverlay overlay)
        {
            if (RoutesEnabled)
            {
                foreach (var route in overlay.Routes.Snapshot())
                {
                    try
                    {
                        var points = route.Points.ToArray().Select(p => FromLatLngToLocal(p)).Select(p => new PointF(p.X, p.Y)).ToArray();
                        if (points.Length > 1)
                        {
                            g.DrawLines(route.Stroke, points);
                        }
                    }
                    catch (Exception)
                    {
                        // the points changed while copied, or lie too far off for GDI+; the next
                        // redraw tries again
                    }
                }
            }
            if (MarkersEnabled)
            {
                foreach (var marker in overlay.Markers.Snapshot())
                {
                    var point = FromLatLngToLocal(marker.Position);
                    marker.LocalPosition = new Point((int)point.X + marker.Offset.X, (int)point.Y + marker.Offset.Y);
                    if (marker.IsVisible)
                    {
                        marker.OnRender(g);
                    }
                }
            }
        }

        /// <summary>
        /// The topmost marker that takes the mouse at the point.
        /// </summary>
        private GMapMarker HitTest(Point point)
        {
            if (!MarkersEnabled)
            {
                return null;
            }
            return Overlays.Snapshot().Reverse().SelectMany(o => o.Markers.Snapshot().Reverse())
                .FirstOrDefault(m => m.IsVisible && m.IsHitTestVisible && m.LocalArea.Contains(point));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Focus();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouse = null;
            if (hovered != null)
            {
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragged = false;
            if (e.Button == MouseButtons.Left)
            {
                leftDown = true;
                dragStart = e.Location;
                dragCenter = Projection.FromLatLngToPixel(position, zoom);
            }
        }

        /// <summary>
        /// The form's MouseMove handlers run first, so one that turns CanDragMap off stops the pan.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (leftDown && CanDragMap && (dragged || Math.Abs(e.X - dragStart.X) + Math.Abs(e.Y - dragStart.Y) > SystemInformation.DragSize.Width))
            {
                dragged = true;
                Position = Projection.FromPixelToLatLng(new GPoint(dragCenter.X - (e.X - dragStart.X), dragCenter.Y - (e.Y - dragStart.Y)), zoom);
                OnMapDrag?.Invoke();
            }
            mouse = e.Location;
            if (HitTest(e.Location) != hovered)
            {
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                leftDown = false;
            }
        }

        /// <summary>
        /// A click that ended no drag goes to the marker under it, or else to the map.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (dragged)
            {
                return;
            }
            var marker = HitTest(e.Location);
            if (marker != null)
            {
                OnMarkerClick?.Invoke(marker, e);
            }
            else
            {
                OnMapClick?.Invoke(FromLocalToLatLng(e.X, e.Y), e);
            }
        }

        /// <summary>
        /// Centres the map on the point under the mouse and zooms one level per notch.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (MouseWheelZoomEnabled)
            {
                Position = FromLocalToLatLng(e.X, e.Y);
                Zoom = zoom + Math.Sign(e.Delta);
            }
        }
    }
}
