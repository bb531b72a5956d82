/*
 * Code-behind for the QuickEPG main window, which hosts the EPG user control and a settings panel
 * for choosing the TV server and default channel group. Opening the settings loads the stored
 * values and, when a server name is stored, builds a web service channel and fills the group list
 * from it. Saving writes the choices back to application settings, hides the panel and has the
 * user control reconnect and refill. The window also handles its own caption buttons and a header
 * that drags the window and toggles maximize on a quick second click.
 */
namespace LanviZa.Client.Desktop.QuickEPG
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using LanviZa.Client.Desktop.QuickEPG.Properties;
    using LanviZa.Server.TVEInteractionLibrary.Interfaces;
    using System.ServiceModel;
    using System.Windows.Threading;



    public partial class MainWindow
	{
		private const int WM_SYSCOMMAND = 274;
		/// <summary>
		/// Service proxy created by ConnectToService and used by GetTVServerData; it is replaced on
		/// every server check.
		/// </summary>
		private ITVEInteraction tvWebClient;
		/// <summary>
		/// The EPG control is created with the window and added to grdRoot in the constructor, so
		/// it exists before any settings are saved.
		/// </summary>
		private LanviZaQuickEPGUserControl quickepg = new LanviZaQuickEPGUserControl();
		/// <summary>
		/// Maximum gap between two header clicks for the second click to toggle maximize.
		/// </summary>
		private static readonly TimeSpan DOUBLE_CLICK_SPAN = TimeSpan.FromMilliseconds(500);
		/// <summary>
		/// Starts at MinValue so the first header click can never be taken as a double click.
		/// </summary>
		private DateTime _headerLastClick = DateTime.MinValue;
		public MainWindow()
		{
			InitializeComponent();
			grdRoot.Children.Add(quickepg);
		}

        /// <summary>
        /// Loads stored settings into the panel before showing it. The group list is filled only
        /// when a server name is stored; otherwise the combo box keeps whatever it held before.
        /// </summary>
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            chbIsIntranet.IsChecked = LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.IsIntranet;
            tbServerName.Text = LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.ServerName;
            if (LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.ServerName != "")
                GetTVServerData(chbIsIntranet.IsChecked.Value, tbServerName.Text);
            ChangeVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Shows or hides the whole settings panel, including both overlays. Any value other than
        /// Hidden or Visible, such as Collapsed, changes nothing.
        /// </summary>
        public void ChangeVisibility(Visibility visible)
        {
            switch (visible)
            {
                case Visibility.Hidden:
                    brdDetails.Visibility = Visibility.Hidden;
                    lblGroups.Visibility = Visibility.Hidden;
                    lblServerName.Visibility = Visibility.Hidden;
                    cbChooseGroup.Visibility = Visibility.Hidden;
                    chbIsIntranet.Visibility = Visibility.Hidden;
                    btnCheckServer.Visibility = Visibility.Hidden;
                    btnSave.Visibility = Visibility.Hidden;
                    tbServerName.Visibility = Visibility.Hidden;
                    complete_overlay.Visibility = Visibility.Hidden;
                    details_overlay.Visibility = Visibility.Hidden;
                    break;
                case Visibility.Visible:
                    brdDetails.Visibility = Visibility.Visible;
                    lblGroups.Visibility = Visibility.Visible;
                    lblServerName.Visibility = Visibility.Visible;
                    cbChooseGroup.Visibility = Visibility.Visible;                    
                    chbIsIntranet.Visibility = Visibility.Visible;
                    btnCheckServer.Visibility = Visibility.Visible;
                    btnSave.Visibility = Visibility.Visible;                    
                    tbServerName.Visibility = Visibility.Visible;
                    complete_overlay.Visibility = Visibility.Visible;
                    details_overlay.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void complete_overlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hide Popup when Overlay is clicked
            ChangeVisibility(Visibility.Hidden);
        }

        //Get TV-Server-Data from TVServerPC
        private void GetTVServerData(bool IsIntranet, string ServerName)
        {
            try
            {
                // Cleared before reconnecting so the proxy from an earlier server is not reused.
                tvWebClient = null;
                ConnectToService(IsIntranet, ServerName);
                    // Any failure here, including a proxy left null by ConnectToService, is caught
                    // below and shown as a message.
                    List<WebChannelGroup> groups = tvWebClient.GetGroups();
                    cbChooseGroup.ItemsSource = groups;
                    // A stored DefaultGroup of 1 means "first group". btnSave stores 1 when no
                    // group is selected. For example, DefaultGroup 5 with group ids [1, 3, 5]
                    // selects index 2. If no id matches, the selection is left unchanged.
                    if (LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.DefaultGroup != 1)
                    {
                        for (int i = 0; i < groups.Count; i++)
                        {
                            if (LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.DefaultGroup == groups[i].IdGroup)
                            {
                                cbChooseGroup.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    else
                        cbChooseGroup.SelectedIndex = 0;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error in GetTVServerData" + e.ToString());
            }
        }
        //Connect To WebService
        public void ConnectToService(bool IsIntranet, string ServerName)
        {
            // An empty server name creates no proxy, so tvWebClient keeps its current value.
            if (ServerName != "")
            {
                try
                {
                    if (IsIntranet)
                    {
                        try
                        {
                            // IntranetUrl is used as a format string with the server name as
                            // argument {0}. Messages of up to 10,000,000 bytes are accepted, which
                            // leaves room for large group and guide replies.
                            tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(new BasicHttpBinding() { MaxReceivedMessageSize = 10000000 }, new EndpointAddress(string.Format(LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.IntranetUrl, ServerName)));
                        }
                        catch (CommunicationException)
                        {
                            tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(new BasicHttpBinding() { MaxReceivedMessageSize = 10000000 }, new EndpointAddress(string.Format(LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.IntranetUrl, ServerName)));
                        }
                    }
                    else
                        tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(new BasicHttpBinding(BasicHttpSecurityMode.Transport) { MaxReceivedMessageSize = 10000000 }, new EndpointAddress(string.Format(LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.InternetUrl, ServerName)));
                }
                catch (Exception)
                {
                    // Asks the user whether to try again. Each Yes calls this method again, so
                    // repeated failures nest one call deeper per retry.
                    MessageBoxResult result =
                    MessageBox.Show(
                        "Verbindung konnte nicht hergestellt werden. Erneut versuchen?",
                        "QuickEPG",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning);

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            ConnectToService(IsIntranet, ServerName);
                            break;
                        case MessageBoxResult.No:
                            break;
                    }
                }
            }
        }       

        /// <summary>
        /// Lets the user test a typed server name and load its groups before saving. Nothing
        /// happens when the box is empty.
        /// </summary>
        private void btnCheckServer_Click(object sender, RoutedEventArgs e)
        {
            if (tbServerName.Text != "")
            {
                try
                {
                    GetTVServerData(chbIsIntranet.IsChecked.Value, tbServerName.Text);
                }
                catch (Exception exep)
                {
                    MessageBox.Show("Error in ButtonCheckServer" + exep.ToString());
                }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between normal and maximized. A minimized window becomes normal.
            this.WindowState = (this.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal);
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// The intranet flag is stored even when no server name is entered. In that case it is not
        /// saved to disk, and the panel stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.IsIntranet = chbIsIntranet.IsChecked.Value;
            if (tbServerName.Text != "")
            {
                LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.ServerName = tbServerName.Text;
                // A missing or non-group selection falls back to 1, which GetTVServerData treats
                // as "select the first group".
                if (cbChooseGroup.SelectedItem is WebChannelGroup)
                    LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.DefaultGroup = ((WebChannelGroup)cbChooseGroup.SelectedItem).IdGroup;
                else
                    LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.DefaultGroup = 1;
                // Settings are persisted before the panel closes and before the EPG control
                // reconnects and reloads.
                LanviZa.Client.Desktop.QuickEPG.Properties.Settings.Default.Save();
                ChangeVisibility(Visibility.Hidden);
                quickepg.ConnectToService();
                quickepg.FillUserControl();
            }
        }
        /// <summary>
        /// A second click within DOUBLE_CLICK_SPAN toggles maximize. For example, clicks 300 ms
        /// apart toggle it, while clicks 600 ms apart do not.
        /// </summary>
        private void Header_Drag(object sender, MouseButtonEventArgs e)
        {
            if (DateTime.Now.Subtract(_headerLastClick) <= DOUBLE_CLICK_SPAN)
            {
                this.WindowState = (this.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal);
            }
            _headerLastClick = DateTime.Now;

            // DragMove requires the left button to be down, so the drag only starts while it is
            // still pressed.
            if (Mouse.LeftButton == MouseButtonState.Pressed) DragMove();
        }

	}
}
