using System.Windows.Forms;

namespace FSRadio
{
	public partial class FSRadioMain : Form
	{
		#region Hotkeys

		private void btnSetToggleStationsKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleStationsKey,
				ButtonName = GetButtonName(btnSetToggleStationsKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleStationsKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleStationsKey2,
				ButtonName = GetButtonName(btnSetToggleStationsKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleStationsKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleStationsKey3,
				ButtonName = GetButtonName(btnSetToggleStationsKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleFavoritesKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleFavoritesKey,
				ButtonName = GetButtonName(btnSetToggleFavoritesKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleFavoritesKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleFavoritesKey2,
				ButtonName = GetButtonName(btnSetToggleFavoritesKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleFavoritesKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleFavoritesKey3,
				ButtonName = GetButtonName(btnSetToggleFavoritesKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchKey,
				ButtonName = GetButtonName(btnSetToggleSearchKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchKey2,
				ButtonName = GetButtonName(btnSetToggleSearchKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchKey3,
				ButtonName = GetButtonName(btnSetToggleSearchKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleDevicesKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleDevicesKey,
				ButtonName = GetButtonName(btnSetToggleDevicesKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleDevicesKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleDevicesKey2,
				ButtonName = GetButtonName(btnSetToggleDevicesKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleDevicesKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleDevicesKey3,
				ButtonName = GetButtonName(btnSetToggleDevicesKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleLibraryKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleLibraryKey,
				ButtonName = GetButtonName(btnSetToggleLibraryKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleLibraryKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleLibraryKey2,
				ButtonName = GetButtonName(btnSetToggleLibraryKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleLibraryKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleLibraryKey3,
				ButtonName = GetButtonName(btnSetToggleLibraryKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleQueueKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleQueueKey,
				ButtonName = GetButtonName(btnSetToggleQueueKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleQueueKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleQueueKey2,
				ButtonName = GetButtonName(btnSetToggleQueueKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleQueueKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleQueueKey3,
				ButtonName = GetButtonName(btnSetToggleQueueKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleModeKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleModeKey,
				ButtonName = GetButtonName(btnSetToggleModeKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleModeKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleModeKey2,
				ButtonName = GetButtonName(btnSetToggleModeKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleModeKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleModeKey3,
				ButtonName = GetButtonName(btnSetToggleModeKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeUpKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeUpKey,
				ButtonName = GetButtonName(btnSetModeUpKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeUpKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeUpKey2,
				ButtonName = GetButtonName(btnSetModeUpKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeUpKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeUpKey3,
				ButtonName = GetButtonName(btnSetModeUpKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeDownKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeDownKey,
				ButtonName = GetButtonName(btnSetModeDownKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeDownKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeDownKey2,
				ButtonName = GetButtonName(btnSetModeDownKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetModeDownKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetModeDownKey3,
				ButtonName = GetButtonName(btnSetModeDownKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchGpsKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchGpsKey,
				ButtonName = GetButtonName(btnSetToggleSearchGpsKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchGpsKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchGpsKey2,
				ButtonName = GetButtonName(btnSetToggleSearchGpsKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleSearchGpsKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleSearchGpsKey3,
				ButtonName = GetButtonName(btnSetToggleSearchGpsKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleWeatherKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleWeatherKey,
				ButtonName = GetButtonName(btnSetToggleWeatherKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleWeatherKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleWeatherKey2,
				ButtonName = GetButtonName(btnSetToggleWeatherKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleWeatherKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleWeatherKey3,
				ButtonName = GetButtonName(btnSetToggleWeatherKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleActiveFlightsKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleActiveFlightsKey,
				ButtonName = GetButtonName(btnSetToggleActiveFlightsKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleActiveFlightsKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleActiveFlightsKey2,
				ButtonName = GetButtonName(btnSetToggleActiveFlightsKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetToggleActiveFlightsKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetToggleActiveFlightsKey3,
				ButtonName = GetButtonName(btnSetToggleActiveFlightsKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetRecenterMapKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetRecenterMapKey,
				ButtonName = GetButtonName(btnSetRecenterMapKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetRecenterMapKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetRecenterMapKey2,
				ButtonName = GetButtonName(btnSetRecenterMapKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetRecenterMapKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetRecenterMapKey3,
				ButtonName = GetButtonName(btnSetRecenterMapKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapInKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapInKey,
				ButtonName = GetButtonName(btnSetZoomMapInKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapInKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapInKey2,
				ButtonName = GetButtonName(btnSetZoomMapInKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapInKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapInKey3,
				ButtonName = GetButtonName(btnSetZoomMapInKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapOutKey_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapOutKey,
				ButtonName = GetButtonName(btnSetZoomMapOutKey)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapOutKey2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapOutKey2,
				ButtonName = GetButtonName(btnSetZoomMapOutKey2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomMapOutKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetZoomMapOutKey3,
				ButtonName = GetButtonName(btnSetZoomMapOutKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomAxis_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton     = btnSetZoomAxis,
				ListenForAxis = true,
				ReverseButton = chkZoomReverseAxis,
				ButtonName    = GetButtonName(btnSetZoomAxis)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomAxis2_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton     = btnSetZoomAxis2,
				ListenForAxis = true,
				ReverseButton = chkZoomReverseAxis,
				ButtonName    = GetButtonName(btnSetZoomAxis2)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetZoomAxis3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton     = btnSetZoomAxis3,
				ListenForAxis = true,
				ReverseButton = chkZoomReverseAxis,
				ButtonName    = GetButtonName(btnSetZoomAxis3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		private void btnSetPowerKey3_Click(object sender, System.EventArgs e)
		{
			ListenButton lb = new ListenButton
			{
				SetButton  = btnSetPowerKey3,
				ButtonName = GetButtonName(btnSetPowerKey3)
			};
			contextMenuStripBindings.Tag = lb;
			contextMenuStripBindings.Show(Cursor.Position);
		}

		#endregion
	}
}
