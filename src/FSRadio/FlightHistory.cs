using System;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;

namespace FSRadio
{
    /// <summary>
    /// This user's past flights from the server, listed beside a map in the main window's map
    /// provider; choosing a flight centres the map where its aircraft was last seen.
    /// </summary>
    public class FlightHistory : Form
    {
        private readonly GMapControl map = new GMapControl { Dock = DockStyle.Fill, MinZoom = 2, MaxZoom = 18, Zoom = 4 };
        private readonly ListView list = new ListView { Dock = DockStyle.Left, Width = 420, View = View.Details, FullRowSelect = true, MultiSelect = false };

        public double Zoom { get => map.Zoom; set => map.Zoom = value; }

        public FlightHistory()
        {
            Text = "History";
            StartPosition = FormStartPosition.Manual;
            list.Columns.Add("Start", 120);
            list.Columns.Add("End", 120);
            list.Columns.Add("Aircraft", 110);
            list.Columns.Add("nm", 60);
            list.SelectedIndexChanged += List_SelectedIndexChanged;
            Controls.Add(map);
            Controls.Add(list);
            SetMapProvider(FSRadioMain.Instance.GetCurrentMapProvider());
        }

        public void SetMapProvider(GMapProvider provider) => map.MapProvider = provider;

        /// <summary>
        /// Loads the tiles again, so overlays switched on or off in the provider show.
        /// </summary>
        public void RefreshOverlays() => map.ReloadMap();

        /// <summary>
        /// The user's close only hides the window: the main window keeps it to show again and
        /// disposes of it at the end. Each showing lists the flights as the server has them then.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible) return;
            list.Items.Clear();
            map.Position = new PointLatLng(FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value);
            foreach (var flight in FSRadioMain.Instance.RestController.GetHistory(true) ?? new System.Collections.Generic.List<History>())
            {
                list.Items.Add(new ListViewItem(new[] { flight.StartTime.ToString("g"), flight.EndTime > flight.StartTime ? flight.EndTime.ToString("g") : string.Empty,
                    flight.Aircraft?.FriendlyName ?? flight.Aircraft?.AtcModel, flight.DistanceTravelled.ToString("0") }) { Tag = flight });
            }
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (list.SelectedItems.Count == 1 && list.SelectedItems[0].Tag is History flight && flight.Aircraft != null)
            {
                map.Position = new PointLatLng(flight.Aircraft.Latitude, flight.Aircraft.Longitude);
            }
        }
    }
}
