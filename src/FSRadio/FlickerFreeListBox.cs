/*
 * Draws a scrollable list of ActiveFlightsListBoxItem rows and keeps at most one of them selected,
 * held by reference. Changes to Items reach Items_CollectionChanged, which runs UpdateList on the
 * UI thread to drop a selection that has left the list and to resize the scroll extent. OnPaint
 * draws only the rows in view, using AutoScrollPosition and ItemHeight. OnMouseDown and
 * Invalidate(item) reverse the same arithmetic to turn a point into a row and a row into a
 * rectangle.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Double-buffered list of the aircraft on the map. Items is observed, so adding or removing
    /// aircraft (from any thread) redraws the list; one row can be redrawn with
    /// Invalidate(item). A click selects the row under the mouse and raises SelectedIndexChanged
    /// before MouseDown.
    /// </summary>
    public class FlickerFreeListBox : UserControl
    {
        private ActiveFlightsListBoxItem selectedItem;
        /// <summary>
        /// -1 means no explicit height was set, so ItemHeight falls back to the font height plus 4.
        /// </summary>
        private int itemHeight = -1;

        public event EventHandler SelectedIndexChanged;

        public ObservableRangeCollection<ActiveFlightsListBoxItem> Items { get; } = new ObservableRangeCollection<ActiveFlightsListBoxItem>();
        /// <summary>
        /// Name of the item property shown; empty shows the item's ToString().
        /// </summary>
        public string DisplayMember { get; set; } = string.Empty;
        public string ValueMember { get; set; } = string.Empty;
        public DrawMode DrawMode { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.One;
        /// <summary>
        /// Row height in pixels; zero or less follows the font.
        /// </summary>
        public int ItemHeight { get => itemHeight > 0 ? itemHeight : Font.Height + 4; set { itemHeight = value; UpdateList(); } }

        public ActiveFlightsListBoxItem SelectedItem { get => selectedItem; set => SetSelectedItem(value, false); }

        public int SelectedIndex
        {
            // Returns -1 when nothing is selected; otherwise it costs a linear search of Items.
            get => selectedItem == null ? -1 : Items.IndexOf(selectedItem);
            // An out-of-range index clears the selection instead of throwing, and a set from code
            // never raises SelectedIndexChanged.
            set => SetSelectedItem(value >= 0 && value < Items.Count ? Items[value] : null, false);
        }

        public FlickerFreeListBox()
        {
            DoubleBuffered = true;
            Items.CollectionChanged += Items_CollectionChanged;
        }

        public void SetSelectedItem(ActiveFlightsListBoxItem item, bool report)
        {
            selectedItem = item;
            Invalidate();
            if (report) SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Invalidate(ActiveFlightsListBoxItem item)
        {
            int index = Items.IndexOf(item);
            // The row's top is index times ItemHeight shifted by AutoScrollPosition.Y, which is
            // zero or negative once scrolled: row 3 at height 20, scrolled by 30, starts at y =
            // 30. An item not in the list redraws nothing.
            if (index >= 0) Invalidate(new Rectangle(0, index * ItemHeight + AutoScrollPosition.Y, ClientSize.Width, ItemHeight));
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Off the UI thread the update is posted with BeginInvoke, which needs a window
            // handle, so a change arriving before the handle exists is not posted.
            if (!InvokeRequired) UpdateList();
            else if (IsHandleCreated) BeginInvoke(new MethodInvoker(UpdateList));
        }

        private void UpdateList()
        {
            // Without this, a removed item would stay selected, paint nowhere and give a
            // SelectedIndex of -1.
            if (selectedItem != null && !Items.Contains(selectedItem)) selectedItem = null;
            // The virtual height is rows times row height: 50 items at 20 px give 1000 px to
            // scroll through.
            AutoScrollMinSize = new Size(0, Items.Count * ItemHeight);
            Invalidate();
        }

        private string GetText(ActiveFlightsListBoxItem item) =>
            string.IsNullOrEmpty(DisplayMember) ? item.ToString() : Convert.ToString(item.GetType().GetProperty(DisplayMember)?.GetValue(item));

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int height = ItemHeight;
            // Starts at the first row in view: at height 20 and AutoScrollPosition.Y = -45, i
            // starts at 2 (spanning y -5 to 15). The loop stops at the first row whose top lies
            // below the client area.
            for (int i = Math.Max(0, -AutoScrollPosition.Y / height); i < Items.Count && i * height + AutoScrollPosition.Y < ClientSize.Height; i++)
            {
                var bounds = new Rectangle(0, i * height + AutoScrollPosition.Y, ClientSize.Width, height);
                bool selected = ReferenceEquals(Items[i], selectedItem);
                if (selected)
                {
                    // The selected row is drawn inverted: the row is filled in ForeColor and its
                    // text is drawn in BackColor.
                    using (var brush = new SolidBrush(ForeColor)) e.Graphics.FillRectangle(brush, bounds);
                }
                TextRenderer.DrawText(e.Graphics, GetText(Items[i]), Font, bounds, selected ? BackColor : ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // This is the paint arithmetic in reverse: a click at y = 10 with the view scrolled by
            // 45 and rows 20 px high gives (10 + 45) / 20 = row 2. A click below the last row
            // clears the selection.
            int index = (e.Y - AutoScrollPosition.Y) / ItemHeight;
            SetSelectedItem(index >= 0 && index < Items.Count ? Items[index] : null, true);
            // Selecting before calling base means MouseDown handlers already see the new
            // SelectedItem.
            base.OnMouseDown(e);
        }
    }
}
