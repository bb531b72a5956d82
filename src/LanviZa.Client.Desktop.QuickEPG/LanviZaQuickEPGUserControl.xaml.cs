/*
 * Connects to a WCF TV service and shows, for each channel of the configured group, the programs
 * running now and those starting within the next four hours as a tree. Programs can be recorded or
 * cancelled from each node's context menu, or recorded with the button below the details pane. The
 * service proxy in tvWebClient is created lazily by ConnectToService and shared by every call. The
 * Loaded event runs FillUserControl, which fetches channels and schedules and then calls
 * FillTreeView. Selecting a node stores its program and node in selectedWebProgram and sourceItem,
 * which btnRecordSelected_Click later reads.
 */
namespace LanviZa.Client.Desktop.QuickEPG
{
    using System;
    using System.Collections.Generic;
    using LanviZa.Server.TVEInteractionLibrary.Interfaces;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Interaction logic for LanviZaQuickEPGUserControl.xaml
    /// </summary>
    public partial class LanviZaQuickEPGUserControl : UserControl
    {
        /// <summary>
        /// Service proxy. It stays null until ConnectToService succeeds, and it is reused by every
        /// later service call.
        /// </summary>
        private ITVEInteraction tvWebClient;
        /// <summary>
        /// Used in FillTreeView only as a null test next to IsScheduled. Its entries are never read
        /// here.
        /// </summary>
        private List<WebSchedule> _schedules;
        /// <summary>
        /// Channels of the configured DefaultGroup. It stays null while that setting is below 1,
        /// and then no tree is built.
        /// </summary>
        private List<WebChannelBasic> _channels;
        /// <summary>
        /// Set together with sourceItem in tVEpg_Selected. btnRecordSelected_Click acts on this
        /// program and recolours that tree node.
        /// </summary>
        private WebProgramBasic selectedWebProgram;
        private TreeViewItem sourceItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanviZaQuickEPGUserControl"/> class.
        /// </summary>
        public LanviZaQuickEPGUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the user control.
        /// </summary>
        public void FillUserControl()
        {
            // If the user declines a retry in ConnectToService, tvWebClient stays null. The
            // service call below then throws into the catch, which shows the error.
            if (tvWebClient == null)
            {
                //connect to Webservice
                ConnectToService();
            }

            try
            {
                //get channels
                if (Properties.Settings.Default.DefaultGroup >= 1)
                {
                    _channels = tvWebClient.GetChannelsBasic(Properties.Settings.Default.DefaultGroup);
                    _schedules = tvWebClient.GetSchedules();
                }

                if (_channels != null)
                {
                    FillTreeView();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error in filling UserControl: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the tree view.
        /// </summary>
        public void FillTreeView()
        {
            // Clearing first means repeated calls rebuild the tree instead of appending duplicate
            // channels.
            tVEpg.Items.Clear();

            if (_channels != null)
            {
                //fill channels and get programs

                foreach (WebChannelBasic channel in _channels)
                {
                    TreeViewItem channelNode = new TreeViewItem();
                    channelNode.Header = channel.DisplayName;
                    // The channel object stays on its node. Program nodes carry a WebProgramBasic
                    // instead, which is how the selection and menu handlers tell them apart.
                    channelNode.Tag = channel;
                    // The try wraps one channel at a time. A failing channel shows a message, and
                    // its node is still added at the end with whatever children it already had.
                    try
                    {
                        //connect if not alread connected
                        if (tvWebClient == null)
                        {
                            ConnectToService();
                        }

                        //get programs
                        List<WebProgramBasic> programs = tvWebClient.GetProgramsBasicForChannel(channel.IdChannel, DateTime.Now.AddHours(-2), DateTime.Now.AddHours(10));

                        // Programs are requested from two hours ago to ten hours ahead. The
                        // counter caps each channel at four child nodes, counting running and
                        // upcoming programs together.
                        int counter = 0;

                        if (programs != null)
                        {
                            
                            //get first running program
                            foreach (WebProgramBasic program in programs)
                            {
                                //not more than 4 programs
                                if (counter >= 4)
                                {
                                    //break loop
                                    break;
                                }

                                // Running means strictly between start and end. At 20:00, a
                                // program from 19:30 to 20:15 matches, but one starting exactly at
                                // 20:00 matches neither this test nor the upcoming test below.
                                if (DateTime.Now > program.StartTime && DateTime.Now < program.EndTime)
                                {
                                    counter++;
                                    MenuItem mi = new MenuItem();
                                    TreeViewItem nextToday = new TreeViewItem();
                                    ContextMenu cm = new ContextMenu();

                                    // Beige marks the running program. A scheduled one is
                                    // repainted red just below.
                                    nextToday.Background = new SolidColorBrush(Colors.Beige);

                                    // When _schedules is null, even a scheduled program falls to
                                    // the else branch and is offered as Record Program. Either
                                    // way, the menu ends up with exactly one item, which the click
                                    // handlers rely on when they replace Items[0].
                                    if (_schedules != null && program.IsScheduled)
                                    {
                                        if (tvWebClient == null)
                                        {
                                            ConnectToService();
                                        }

                                        if (program.IsScheduled)
                                        {
                                            nextToday.Background = new SolidColorBrush(Colors.Red);

                                            mi.Header = "Stop Record";
                                            mi.Click += new RoutedEventHandler(MenuItemStopRecord_Click);

                                            cm.Items.Add(mi);
                                        }
                                    }
                                    else
                                    {
                                        mi.Header = "Record Program";
                                        mi.Click += new RoutedEventHandler(MenuItemRecordProgram_Click);

                                        cm.Items.Add(mi);
                                    }

                                    // The handlers find this program again through the menu's
                                    // PlacementTarget and this Tag.
                                    nextToday.ContextMenu = cm;
                                    nextToday.Tag = program;
                                    nextToday.Header = string.Format("{0} {1}", "Jetzt:", program.Title);

                                    channelNode.Items.Add(nextToday);
                                }

                                // Upcoming means it starts later today and within four hours. At
                                // 21:00, a 23:30 start is listed, while a 00:30 start is skipped
                                // by the date test even though it is within four hours.
                                if (DateTime.Now < program.StartTime)
                                {
                                    //today
                                    if (program.StartTime.Date == DateTime.Today)
                                    {
                                        if (program.StartTime <= DateTime.Now.AddHours(4))
                                        {
                                            counter++;
                                            MenuItem mi = new MenuItem();
                                            // Unlike the running node, an upcoming node keeps the
                                            // default background unless it is scheduled.
                                            TreeViewItem nextToday = new TreeViewItem();
                                            ContextMenu cm = new ContextMenu();

                                            if (_schedules != null && program.IsScheduled)
                                            {
                                                if (tvWebClient == null)
                                                {
                                                    ConnectToService();
                                                }

                                                if (program.IsScheduled)
                                                {
                                                    nextToday.Background = new SolidColorBrush(Colors.Red);

                                                    mi.Header = "Stop Record";
                                                    mi.Click += new RoutedEventHandler(MenuItemStopRecord_Click);

                                                    cm.Items.Add(mi);
                                                }
                                            }
                                            else
                                            {
                                                mi.Header = "Record Program";
                                                mi.Click += new RoutedEventHandler(MenuItemRecordProgram_Click);

                                                cm.Items.Add(mi);
                                            }

                                            nextToday.ContextMenu = cm;
                                            nextToday.Tag = program;
                                            // TimeOfDay prints as hours, minutes and seconds, so a
                                            // 20:15 start shows as "20:15:00: " followed by the
                                            // title.
                                            nextToday.Header = string.Format("{0}{1} {2}", program.StartTime.TimeOfDay, ":", program.Title);

                                            channelNode.Items.Add(nextToday);
                                        }
                                    }                                   
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Error in filling treeview" + ex.Message + ex.StackTrace);
                    }

                    // The channel node is added even when it has no program children or its fetch
                    // failed.
                    tVEpg.Items.Add(channelNode);
                }
            }
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a server name, no service URL can be built, so loading is skipped entirely.
            if (Properties.Settings.Default.ServerName != "")
            {
                FillUserControl();
            }
        }

        /// <summary>
        /// Menus the item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MenuItemRecordProgram_Click(object sender, RoutedEventArgs e)
        {
            //start recrod
            MenuItem menu = (MenuItem)sender;

            // The menu item's parent is the ContextMenu built in FillTreeView. Its PlacementTarget
            // is the tree node it was opened on.
            ContextMenu context = (ContextMenu)menu.Parent;

            if (context.PlacementTarget is TreeViewItem)
            {
                TreeViewItem programitem = (TreeViewItem)context.PlacementTarget;

                if (programitem.Tag is WebProgramBasic)
                {
                    WebProgramBasic program = (WebProgramBasic)programitem.Tag;

                    try
                    {
                        // Padding before and after the recording comes from TimeBeforeSchedule and
                        // TimeAfterSchedule, which default to 7. The flag is set only after the
                        // call returns, so a failed call leaves the node and menu unchanged.
                        tvWebClient.AddScheduleDetailed(program.IdChannel, program.Title, program.StartTime, program.EndTime, 0, Properties.Settings.Default.TimeBeforeSchedule, Properties.Settings.Default.TimeAfterSchedule, "", 0);             
                        program.IsScheduled = true;

                        //switch menu item
                        MenuItem mi = new MenuItem();
                        mi.Header = "Stop Record";
                        mi.Click += new RoutedEventHandler(MenuItemStopRecord_Click);
                        // The single menu entry is swapped for a Stop Record item, so the same
                        // node can toggle back later.
                        programitem.ContextMenu.Items[0] = mi;

                        //show as scheduled
                        programitem.Background = new SolidColorBrush(Colors.Red);
                    }
                    catch (Exception except)
                    {
                        System.Windows.MessageBox.Show("Error while adding schedule, please check your WebServices connection" + except.Message);
                    }    
                }
            }
        }

        /// <summary>
        /// Menus the item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MenuItemStopRecord_Click(object sender, RoutedEventArgs e)
        {
            // Each type test silently ignores a sender that does not match the menu structure
            // built in FillTreeView.
            if (sender is MenuItem)
            {
                MenuItem menu = (MenuItem)sender;
                if (menu.Parent is ContextMenu)
                {
                    ContextMenu context = (ContextMenu)menu.Parent;
                    if (context.PlacementTarget is TreeViewItem)
                    {
                        TreeViewItem programitem = (TreeViewItem)context.PlacementTarget;
                        if (programitem.Tag is WebProgramBasic)
                        {
                            WebProgramBasic program = (WebProgramBasic)programitem.Tag;

                            // Cancelling only happens when the local flag says the program is
                            // scheduled. An unscheduled program makes the click do nothing.
                            if (program.IsScheduled)
                            {
                                // The schedule is cancelled by the program's IdProgram. Flag, menu
                                // and colour change only after that call succeeds.
                                try
                                {
                                    //delete
                                    tvWebClient.CancelSchedule(program.IdProgram);
                                    program.IsScheduled = false;

                                    //switch menu item
                                    MenuItem mi = new MenuItem();
                                    mi.Header = "Record Program";
                                    mi.Click += new RoutedEventHandler(MenuItemRecordProgram_Click);
                                    // The node is painted white rather than the beige used for
                                    // running programs, so a cancelled running program loses its
                                    // highlight.
                                    programitem.ContextMenu.Items[0] = mi;

                                    //recolor programitem
                                    programitem.Background = new SolidColorBrush(Colors.White);
                                }
                                catch (Exception except)
                                {
                                    System.Windows.MessageBox.Show("Error while deleting schedule, please check your WebServices connection" + except.Message);
                                }        
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Selected event of the tVEpg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void tVEpg_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Selected event bubbles from the tree node, so OriginalSource is that node.
                // Any other source would throw here and be shown by the catch.
                TreeViewItem item = (TreeViewItem)e.OriginalSource;
                if (item.Tag is WebProgramBasic)
                {
                    WebProgramBasic program = (WebProgramBasic)item.Tag;

                    selectedWebProgram = program;
                    // Remembered so the record button can later update this node's menu and
                    // colour.
                    sourceItem = (TreeViewItem)e.OriginalSource;

                    tbProgramTitle.Text = program.Title;
                    tbProgramDescription.Text = program.Description;                    
                    // Programs that are already scheduled hide the record button, so the button
                    // cannot schedule them a second time.
                    btnRecordSelected.Visibility = program.IsScheduled ? Visibility.Hidden : Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRecordSelected control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnRecordSelected_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selection, the button does nothing.
                if (selectedWebProgram != null)
                {
                    // The schedule request is the same as in MenuItemRecordProgram_Click, so both
                    // paths schedule the same way.
                    tvWebClient.AddScheduleDetailed(selectedWebProgram.IdChannel, selectedWebProgram.Title, selectedWebProgram.StartTime, selectedWebProgram.EndTime, 0, Properties.Settings.Default.TimeBeforeSchedule, Properties.Settings.Default.TimeAfterSchedule, "", 0);                   
                    selectedWebProgram.IsScheduled = true;

                    //enable mi
                    MenuItem mi = new MenuItem();
                    mi.Header = "Stop Record";
                    mi.Click += new RoutedEventHandler(MenuItemStopRecord_Click);
                    // This replaces the node's single menu entry so the context menu matches the
                    // new state.
                    sourceItem.ContextMenu.Items[0] = mi;

                    //show as scheduled
                    sourceItem.Background = new SolidColorBrush(Colors.Red);

                    // Hidden until another unscheduled program is selected.
                    btnRecordSelected.Visibility = Visibility.Hidden;
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }   

        /// <summary>
        /// Connects to service.
        /// </summary>
        public void ConnectToService()
        {
            // Any exception from building the binding, the address or the channel ends in the
            // retry prompt below.
            try
            {
                //connect to Webservice
                if (Properties.Settings.Default.IsIntranet)
                {
                    //Intranet
                    try
                    {
                        //Web connection
                        BasicHttpBinding basicBinding = new BasicHttpBinding();
                        // Raised from the WCF default of 65,536 bytes to 10,000,000 so that large
                        // channel and program lists can be received.
                        basicBinding.MaxReceivedMessageSize = 10000000;
                        tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(basicBinding, new EndpointAddress(string.Format(Properties.Settings.Default.IntranetUrl, Properties.Settings.Default.ServerName)));
                    }
                    catch (CommunicationException)
                    {
                        //Web connection
                        BasicHttpBinding basicBinding = new BasicHttpBinding();
                        basicBinding.MaxReceivedMessageSize = 10000000;
                        // A CommunicationException from the first attempt leads to one identical
                        // second attempt. If that also throws, the outer handler takes over.
                        tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(basicBinding, new EndpointAddress(string.Format(Properties.Settings.Default.IntranetUrl, Properties.Settings.Default.ServerName)));
                    }
                }
                else
                {
                    //Internet
                    BasicHttpBinding basicBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
                    // Transport security makes this binding use HTTPS, which matches the https
                    // scheme of the default InternetUrl.
                    basicBinding.MaxReceivedMessageSize = 10000000;
                    // As on the intranet path, {0} in InternetUrl is replaced by ServerName.
                    tvWebClient = ChannelFactory<ITVEInteraction>.CreateChannel(basicBinding, new EndpointAddress(string.Format(Properties.Settings.Default.InternetUrl, Properties.Settings.Default.ServerName)));
                }
            }                
            catch (Exception)
            {
                // The prompt asks whether to try the connection again. Yes recurses, adding one
                // call level per failed retry, while No returns and leaves tvWebClient as it was.
                var messageBoxResult = System.Windows.MessageBox.Show("Verbindung konnte nicht hergestellt werden. Erneut versuchen?", "QuickEPG", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        ConnectToService();
                        break;
                    case MessageBoxResult.No:
                        break;
                }
            }
        }
    }
}
