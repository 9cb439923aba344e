/*
 * Hosts the paged monitoring board for one process. Refresh queries every slot, wraps an ItemPanel
 * around each and lays them out twenty per page, while a StatusPanel on top carries the page label
 * and the Prev/Next buttons. After Loaded, a pool thread ticks the clock each second and turns the
 * page every 62 ticks. A background thread loops over panelList and calls each panel's Run; when a
 * panel sets its Tag to "N", that loop clears all pages and rebuilds them. The navigation handlers
 * reset the shared nSlideCount to restart the page countdown.
 */
#pragma warning disable CS1591
#pragma warning disable IDE1006
namespace IXVAVAN
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Core;
    using System.Collections.Generic;
    using System.Threading;
    using IXVAVAN.Entities;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : UserControl
    {
        private StatusPanel statPanel;
        private string query = string.Empty;
        private Thread th;
        private string _process = string.Empty;
        /// <summary>
        /// Ticks since the last page change; the clock thread advances the page each time it
        /// reaches a multiple of 62.
        /// </summary>
        private int nSlideCount = 0;
        /// <summary>
        /// While set, Run skips its work and ResetList clears and rebuilds the board, then lowers
        /// the flag.
        /// </summary>
        private bool isClear = false;

        /// <summary>
        /// Every panel built by Refresh, hidden ones included, in query order; Run refreshes them
        /// by index and the find dialog receives them.
        /// </summary>
        List<ItemPanel> panelList = new List<ItemPanel>();

        public MainWindow(string process)
        {
            this.InitializeComponent();

            _process = process;

            statPanel = new StatusPanel(process);
            _gridControl.Children.Add(statPanel);

            // Steps back one page and resets the slide counter, so the auto-advance waits a full
            // 62 ticks from this click.
            statPanel.Prev.Click += (s, e) =>
            {
                try
                {
                    pv.SelectedIndex = pv.SelectedIndex - 1;
                    nSlideCount = 0;
                    statPanel.lbPage.Content = (pv.SelectedIndex + 1).ToString() + " / " + pv.Items.Count.ToString();
                }
                catch
                {
                }
            };

            statPanel.Next.Click += (s, e) =>
            {
                try
                {
                    pv.SelectedIndex = pv.SelectedIndex + 1;
                    nSlideCount = 0;
                    statPanel.lbPage.Content = (pv.SelectedIndex + 1).ToString() + " / " + pv.Items.Count.ToString();
                }
                catch
                {
                }
            };
            

            // Keeps the buttons in step with the page: Prev is off on the first page and Next on
            // the last. With 3 pages at index 2, 2 + 1 == 3 disables Next. Any page change, the
            // automatic one included, resets the slide counter.
            pv.SelectionChanged += (s, e) =>
            {
                try
                {
                    if (pv.SelectedIndex == 0)
                    {
                        statPanel.Prev.IsEnabled = false;
                    } else
                    {
                        statPanel.Prev.IsEnabled = true;
                    }
                    if (pv.SelectedIndex + 1 == pv.Items.Count)
                    {
                        statPanel.Next.IsEnabled = false;
                    } else
                    {
                        statPanel.Next.IsEnabled = true;
                    }
                    nSlideCount = 0;
                    statPanel.lbPage.Content = (pv.SelectedIndex + 1).ToString() + " / " + pv.Items.Count.ToString();
                }
                catch
                {
                }
            };

           

            this.Loaded += MainWindow_Loaded;

            btnClose.Click += (s, e) =>
            {
                if (DXMessageBox.Show("모니터링을 종료하시겠습니까?", "알림", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Window.GetWindow(this).Close();
                }
            };

            // Opens the find dialog modally with panelList; when no panels have been built yet, it
            // shows an error instead.
            btnFind.Click += (s, e) =>
            {
                if (panelList.Count > 0)
                {
                    new DXWindow
                    {
                        Width = 860,
                        Height = 680,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        WindowStyle = WindowStyle.None,
                        Content = new FindItem(panelList)
                    }.ShowDialog();
                }
                else
                {
                    DXMessageBox.Show("검색할 항목이 없습니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };

            // Stops the status thread when the control unloads; the clock loop on the pool thread
            // is not stopped here.
            this.Unloaded += (s, e) =>
            {
                if (th.IsAlive) { th.Abort(); }
            };
        }

        /// <summary>
        /// Refresh runs first on the UI thread so panels exist before the status thread starts. If
        /// it finds no rows, Run calls it again each second until it does.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();

            // 시간 표시
            ThreadPool.QueueUserWorkItem(TimerThreadStart);

            // 금형 상태 체크
            th = new Thread(Run) { IsBackground = true };
            th.Start();
        }

        /// <summary>
        /// Polls isClear once a second. When the flag is set, it queues the clearing of pages and
        /// panels on the UI thread, then calls Refresh from this thread.
        /// </summary>
        public void ResetList()
        {
            while (true)
            {
                if (isClear)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        pv.Items.Clear();
                        panelList.Clear();
                    }));

                    Refresh();

                    isClear = false;
                }
                Thread.Sleep(1000);
            }
        }

        public void Refresh()
        {
            try
            {
                // Selects every slot under a process whose Code_Name matches _process or is
                // "사용설비". It uses the same join and ISNULL defaults as ItemPanel, but matches on
                // Code_Name instead of Code and has no position filter.
                query = string.Format(@"SELECT  
                                        xx.process,
                                        xx.sector,
                                        xx.line,
                                        xx.lev,
                                        xx.position,
                                        ISNULL(ss.Mold_No, '') AS mold_no,
                                        ISNULL(ss.Model, '') AS model,
                                        ISNULL(ss.Part_Name, '') AS part_nm FROM dbo.Mold_Scan 
                                        AS ss
                                        RIGHT OUTER JOIN 
                                        (
                                     	    SELECT	aa.Code AS process, 
                                     	    		bb.Code AS sector,  
                                     	    		cc.Code AS line , 
                                     	    		dd.Code AS lev, 
                                     	    		(bb.Code + '-' + cc.Code + '-' + dd.Code) AS position,
                                     	    		dd.Mold_No AS nn
                                     	    FROM dbo.MoldCode_Scan AS cc 
                                     	    JOIN dbo.MoldCode_Scan AS dd ON cc.Oid		  = dd.Parent_Oid
                                     	    JOIN dbo.MoldCode_Scan AS bb ON cc.Parent_Oid = bb.Oid
                                     	    JOIN dbo.MoldCode_Scan AS aa ON bb.Parent_Oid = aa.Oid
                                     	    WHERE aa.Code_Name='{0}'  OR aa.Code_Name ='사용설비'
                                        ) AS xx ON ss.Mold_No = xx.nn", EscapeSql(_process));

                // Narrows the rows to the window's own line: for "SMC", only lines other than
                // "RIM" and "사출" remain. Any other _process value adds no WHERE clause.
                switch (_process)
                {
                    case "SMC":     query += " WHERE xx.line <>  'RIM' AND xx.line <>  '사출'"; break;
                    case "RIM":     query += " WHERE xx.line <>  'SMC' AND xx.line <>  '사출'"; break;
                    case "사출":    query += " WHERE xx.line <>  'SMC' AND xx.line <>  'RIM'"; break;
                }

                // Orders by process descending, then by position with a case-sensitive,
                // accent-insensitive collation, which fixes the slot order across pages.
                query += " ORDER BY process DESC, position COLLATE Latin1_General_CS_AI";

                List<MoldCode_Scan> ret = LIB.MSSQL.GetMoldInfo(query);
                // A null or empty result shows the error and returns before any page is added.
                if (ret == null || ret.Count == 0)
                {
                    DXMessageBox.Show("데이터베이스 로드 실패.\n정보가 없거나 연결상태가 원활하지 않습니다.",
"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                var PageViewItem = new DevExpress.Xpf.WindowsUI.PageViewItem();
                var wp = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
                PageViewItem.Content = wp;
                pv.Items.Add(PageViewItem);

                int _lblCount = 0;
                for (int i = 0; i < ret.Count; i++)
                {
                    // Each new ItemPanel starts its own query thread in its constructor, so
                    // building the board also issues one query per slot.
                    ItemPanel itemPanel = new ItemPanel(ret[i].process, ret[i].position)
                    {
                        Width = 362,
                        Height = 198,
                        Margin = new Thickness { Bottom = 10, Left = 10, Right = 10, Top = 10 }
                    };
                    itemPanel._process.Content = _process;
                    panelList.Add(itemPanel);
                    // Slots in sector "기타" with no mold data go into panelList but are not shown.
                    // They are still refreshed, and they set Tag "N" once their values change.
                    if (!(ret[i].sector == "기타" && ret[i].mold_no == "" && ret[i].model == "" && ret[i].part_nm == ""))
                    {
                        wp.Children.Add(itemPanel);

                        // A new page opens after every 20th visible panel unless the row just
                        // placed is the last one. When _lblCount is 19, (19 + 1) % 20 == 0, so
                        // panel 20 closes page one and the next visible panel lands on page two.
                        if ((_lblCount + 1) % 20 == 0 && i != ret.Count - 1)
                        {
                            PageViewItem = new DevExpress.Xpf.WindowsUI.PageViewItem();
                            wp = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
                            PageViewItem.Content = wp;
                            pv.Items.Add(PageViewItem);

                            statPanel.Next.IsEnabled = true;
                        }
                        _lblCount += 1;
                    }
                }
                // This can run off the UI thread from ResetList. The empty catch hides any
                // thread-access exception, leaving the pages partly built.
                statPanel.lbPage.Content = (pv.SelectedIndex + 1).ToString() + " / " + pv.Items.Count.ToString();
            }
            catch
            {
            }
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Loops forever on a pool thread. Each pass posts the date and time and adds one to
        /// nSlideCount; the sleep in finally makes a pass that throws still wait a second before
        /// the next one.
        /// </summary>
        private void TimerThreadStart(object o)
        {
            while (true)
            {
                try
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        lbDate.Content = DateTime.Now.ToString("yyyy년 MM월 dd일");
                        lbTime.Content = DateTime.Now.ToString("HH:mm:ss");
                    }));

                    nSlideCount += 1;
                    // Every 62nd tick moves to the next page and wraps from the last page to the
                    // first, so with 4 pages, index 3 goes to 0. It also sets the button states
                    // and resets the counter.
                    if (nSlideCount % 62 == 0)
                    {
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            if (pv.SelectedIndex == pv.Items.Count - 1)
                            {
                                pv.SelectedIndex = 0;
                            } else
                            {
                                pv.SelectedIndex = pv.SelectedIndex + 1;
                            }

                            if (pv.SelectedIndex == 0)
                            {
                                statPanel.Prev.IsEnabled = false;

                            }
                            else
                            {
                                statPanel.Prev.IsEnabled = true;
                            }
                            if (pv.SelectedIndex == pv.Items.Count - 1)
                            {
                                statPanel.Next.IsEnabled = false;

                            }
                            else
                            {
                                statPanel.Next.IsEnabled = true;
                            }
                        }));
                        nSlideCount = 0;
                    }
                    continue;
                }
                catch
                {
                    continue;
                }
                finally
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Loops forever on the background thread started in Loaded, pausing a second after each
        /// pass. With no panels it calls Refresh synchronously on the UI thread; otherwise it walks
        /// panelList in order.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                if (isClear)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                try
                {
                    if (panelList.Count == 0)
                    {
                        this.Dispatcher.Invoke(new Action(Refresh));
                    }
                    else
                    {
                        for (int i = 0; i < panelList.Count; i++)
                        {
                            if (i != panelList.Count && isClear == false)
                            {
                                // The Tag check is queued on the UI thread. The lambda shares the
                                // loop variable, so it reads i when it runs, and the bounds check
                                // keeps that index inside the list. A panel with Tag "N" triggers
                                // a full clear and rebuild.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                {
                                    if (i < panelList.Count)
                                    {
                                        if (panelList[i].Tag.ToString() == "N")
                                        {
                                            pv.Items.Clear();
                                            panelList.Clear();
                                            Refresh();
                                        }
                                    }
                                }));

                                // Runs the panel's query on this thread, so the panels refresh one
                                // after another, each waiting for its database call.
                                panelList[i].Run();
                            }
                        }
                    }
                }
                catch
                {
                    continue;
                }
                finally
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Clears the pages and panels before rebuilding, because Refresh only appends to them.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            pv.Items.Clear();
            panelList.Clear();
            Refresh();
        }
    }
}
