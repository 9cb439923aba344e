/*
 * Main menu window with three Border buttons, one each for SMC, RIM and 사출. Each button darkens
 * while hovered, and releasing the left mouse button on it opens a new maximized window that hosts
 * a MainWindow built for that process name. The hover handlers cast the sender to Border, so each
 * wired button must be a Border.
 */
namespace IXVAVAN
{
    using DevExpress.Xpf.Core;
    using System;

    /// <summary>
    /// DXMainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DXMainWindow : DXWindow
    {
        public DXMainWindow()
        {
            InitializeComponent();
            this.btnSMC.MouseEnter += (s, e) => { SetMouseEnter(s); };
            this.btnSMC.MouseLeftButtonUp += (s, e) => { ShowMonitoring("SMC"); };
            this.btnSMC.MouseLeave += (s, e) => { SetMouseLeave(s); };

            this.btnRIM.MouseEnter += (s, e) => { SetMouseEnter(s); };
            this.btnRIM.MouseLeftButtonUp += (s, e) => { ShowMonitoring("RIM"); };
            this.btnRIM.MouseLeave += (s, e) => { SetMouseLeave(s); };

            this.btnSACHUL.MouseEnter += (s, e) => { SetMouseEnter(s); };
            this.btnSACHUL.MouseLeftButtonUp += (s, e) => { ShowMonitoring("사출"); };
            this.btnSACHUL.MouseLeave += (s, e) => { SetMouseLeave(s); };
        }

        /// <summary>
        /// Each call builds a separate window, so clicking twice opens two monitoring windows. If
        /// building MainWindow or showing the window throws, the error is caught and shown in a
        /// message box with the exception text appended. Only the three literal names set Content;
        /// any other string would open an empty window.
        /// </summary>
        private void ShowMonitoring(string process)
        {
            try
            {
                System.Windows.Window w = new System.Windows.Window();
                // 1920x1080 is only the restored size, because the window opens maximized.
                w.Width = 1920;
                w.Height = 1080;
                w.WindowState = System.Windows.WindowState.Maximized;

                if (process == "SMC")
                {
                    w.Content = new MainWindow("SMC");
                }
                else if (process == "RIM")
                {
                    w.Content = new MainWindow("RIM");
                }
                else if (process == "사출")
                {
                    w.Content = new MainWindow("사출");
                }


                w.Show();
            }
            catch (Exception ex)
            {
                DXMessageBox.Show("모니터링 불러오기에 실패하였습니다.\n다시 시도해 주세요.\nERROR CODE: " + ex.Message, "ERROR", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The hover blue (34,146,214) is darker than the blue (77,169,225) that SetMouseLeave puts
        /// back.
        /// </summary>
        private void SetMouseEnter(object obj)
        {
            (obj as System.Windows.Controls.Border).Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(34, 146, 214));        
        }

        private void SetMouseLeave(object obj)
        {
            (obj as System.Windows.Controls.Border).Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(77, 169, 225));
        }
    }
}
