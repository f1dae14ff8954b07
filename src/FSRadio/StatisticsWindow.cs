using System;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Totals over this user's flight history from the server: flights, hours flown and distance,
    /// overall and per aircraft.
    /// </summary>
    public class StatisticsWindow : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public StatisticsWindow()
        {
            Text = "Statistics";
            StartPosition = FormStartPosition.Manual;
            list.Columns.Add("Aircraft", 250);
            list.Columns.Add("Flights", 70);
            list.Columns.Add("Hours", 70);
            list.Columns.Add("Distance (nm)", 100);
            Controls.Add(list);
        }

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
            var history = FSRadioMain.Instance.RestController.GetHistory(true);
            if (history == null) return;
            list.Items.Add(Row("All aircraft", history));
            foreach (var group in history.GroupBy(h => h.Aircraft?.FriendlyName ?? h.Aircraft?.AtcModel ?? "Unknown").OrderBy(g => g.Key))
            {
                list.Items.Add(Row(group.Key, group));
            }
        }

        private static ListViewItem Row(string name, System.Collections.Generic.IEnumerable<History> flights)
        {
            double hours = flights.Where(h => h.EndTime > h.StartTime).Sum(h => (h.EndTime - h.StartTime).TotalHours);
            return new ListViewItem(new[] { name, flights.Count().ToString(), hours.ToString("0.0"), flights.Sum(h => h.DistanceTravelled).ToString("0") });
        }
    }
}
