/*
 * Shows a header strip for one process with three mold counts that a pool thread reloads from the
 * database every three seconds. It also has two hover-highlighted buttons that open modal mold
 * lists. Each pass maps the shown process name to its database key on the UI thread, runs the
 * three count queries off it, then posts the numbers back. The buttons read those posted counts to
 * decide whether to open a list or show a warning.
 */
#pragma warning disable CS1591
#pragma warning disable IDE1006
namespace IXVAVAN
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Threading;
    using DevExpress.Xpf.Core;

    /// <summary>
    /// Interaction logic for statuspanel.xaml
    /// </summary>
    public partial class StatusPanel : UserControl
    {
        /// <summary>
        /// Database key for the count queries, rewritten on the UI thread by each polling pass.
        /// </summary>
        private string process = string.Empty;
        public StatusPanel(string process)
        {
            this.InitializeComponent();

            ProcessName.Content = process;

            ThreadPool.QueueUserWorkItem(ThreadStart);

            btnUnUseMold.MouseEnter += (s, e) =>
            {
                (s as Border).Background = Brushes.DarkGray;
            };

            // Shows a warning instead of the dialog when the place count label reads "0". The
            // dialog gets the constructor argument, which is the shown name, not the mapped key
            // held in the field.
            btnUnUseMold.MouseLeftButtonUp += (s, e) =>
            {
                if (MoldUsePlace.Content.ToString() == "0")
                {
                    DXMessageBox.Show("미등록 된 금형이 존재하지 않습니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // 미등록 금형 도킹 예정 금형 리스트
                    var window = new FindItem_UnUseMold(process);
                    new DXWindow
                    {
                        Width = 800,
                        Height = 560,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Content = window
                    }.ShowDialog();
                }
            };

            btnUnUseMold.MouseLeave += (s, e) =>
            {
                (s as Border).Background = Brushes.White;
            };

            btnUseMoldList.MouseEnter += (s, e) =>
            {
                (s as Border).Background = Brushes.DarkGray;
            };

            // Follows the same pattern for mounted molds: a "0" count shows a warning, and
            // otherwise a wider modal list opens with the constructor's process name.
            btnUseMoldList.MouseLeftButtonUp += (s, e) =>
            {
                if (MoldUseCount.Content.ToString() == "0")
                {
                    DXMessageBox.Show("현재 장착 된 금형이 존재하지 않습니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // 현재 장착 된 금형 리스트
                    var window = new FindItem_UseMold(process);
                    new DXWindow
                    {
                        Width = 1000,
                        Height = 560,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Content = window
                    }.ShowDialog();
                }
            };

            btnUseMoldList.MouseLeave += (s, e) =>
            {
                (s as Border).Background = Brushes.White;
            };
        }

        private void ThreadStart(object o)
        {
            // Waits 100 ms once, then loops forever. The sleep in finally spaces passes three
            // seconds apart even when a query throws, and the catch keeps the loop running.
            Thread.Sleep(100);
            while (true)
            {
                try
                {
                    // Maps the display name "사출" to the database key "INJECTION". This waits for
                    // the UI thread, so the queries below use the key it sets.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        if (ProcessName.Content.ToString() == "사출")
                        {
                            process = "INJECTION";
                        } else
                        {
                            process = ProcessName.Content.ToString();
                        }
                    }));

                    // All three queries run here, off the UI thread, and their results are posted
                    // together in one dispatcher call.
                    var listCnt = LIB.MSSQL.GetMoldListCount(process);

                    var placeCnt = LIB.MSSQL.GetMoldUsePlace(process);

                    var useCnt = LIB.MSSQL.GetMoldUseCount(process);

                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        MoldListCount.Content = listCnt;
                        MoldUsePlace.Content = placeCnt;
                        MoldUseCount.Content = useCnt;
                    }));

                    continue;
                }
                catch
                {
                    continue;
                }
                finally
                {
                    Thread.Sleep(3000);
                }
            }
        }
    }
}
