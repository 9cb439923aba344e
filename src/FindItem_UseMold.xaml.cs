/*
 * Search panel for molds in use for one process. On Loaded it fetches rows from
 * LIB.MSSQL.GetMoldUseItems and turns each one into a FindItem_UseMold_Items row that fills all
 * four labels, including the code name. Each row is added to both the stack panel and items.
 * Search box changes re-run Find on every kept row with the upper-cased text, and Escape closes
 * the hosting window.
 */
namespace IXVAVAN
{
    using DevExpress.Xpf.Core;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    /// <summary>
    /// FindItem_UseMold.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem_UseMold : UserControl
    {
        List<FindItem_UseMold_Items> items = new List<FindItem_UseMold_Items>();
        string _process = "";
        /// <summary>
        /// process is handed unchanged to LIB.MSSQL.GetMoldUseItems when the control loads.
        /// </summary>
        public FindItem_UseMold(string process)
        {
            InitializeComponent();
            this._process = process;

            this.searchBox.EditValueChanged += (ss, ee) =>
            {
                foreach (var item in items)
                {
                    // Each change scans every kept row; before Loaded has filled items, this loop
                    // does nothing.
                    item.Find(this.searchBox.Text.ToUpper());
                }

            };

            this.KeyUp += (ss, ee) =>
            {
                if (ee.Key == Key.Escape)
                {
                    System.Windows.Window.GetWindow(this).Close();
                }
            };

            this.searchBox.Focus();

            // The query runs on Loaded rather than in the constructor, so errors are reported
            // through the handler's message box.
            this.Loaded += FindItem_UseMold_Loaded;
        }

        private void FindItem_UseMold_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var list = LIB.MSSQL.GetMoldUseItems(_process);
                // A null result leaves the panel empty without any message.
                if (list == null)
                {
                    return;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    FindItem_UseMold_Items row = new FindItem_UseMold_Items();
                    row.Code_Name.Content = list[i].Code_Name;
                    row.Mold_No.Content = list[i].Mold_No;
                    row.Model.Content = list[i].Model;
                    row.Part_Name.Content = list[i].Part_Name;
                    row.Height = 40;

                    this._stackPanel.Children.Add(row);
                    this.items.Add(row);
                }
            }
            catch (Exception ex)
            {
                // Rows built before the exception stay visible and searchable.
                DXMessageBox.Show("EXCEPTION: " + ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
