/*
 * Search panel for molds of one process. Once the control has loaded, it fetches rows from
 * MSSQL.GetMoldItems and turns each one into a FindItem_UnUseMold_Items row. Each row goes into
 * both the stack panel and items. Changes to the search box then re-run Find on every kept row
 * with the upper-cased text, and Escape closes the hosting window. MoldItem is a plain property
 * bag with the same four fields a row displays.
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
    using IXVAVAN.LIB;

    /// <summary>
    /// FindItem_UnUseMold.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem_UnUseMold : UserControl
    {
        /// <summary>
        /// This list is filled only in the Loaded handler, so typing before loading finishes
        /// filters nothing.
        /// </summary>
        List<FindItem_UnUseMold_Items> items = new List<FindItem_UnUseMold_Items>();
        string _process = "";

        /// <summary>
        /// process is handed unchanged to MSSQL.GetMoldItems when the control loads; it is not used
        /// anywhere else here.
        /// </summary>
        public FindItem_UnUseMold(string process)
        {
            InitializeComponent();
            this._process = process;

            this.searchBox.EditValueChanged += (ss, ee) =>
            {
                foreach (var item in items)
                {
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

            // Loading waits for the Loaded event rather than running in the constructor, so a
            // failed query shows up in the handler's message box.
            this.Loaded += FindItem_UnUseMold_Loaded;
        }

        private void FindItem_UnUseMold_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var list = MSSQL.GetMoldItems(_process);
                // A null result counts as nothing to show: the panel stays empty and no message
                // appears.
                if (list == null)
                {
                    return;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    FindItem_UnUseMold_Items row = new FindItem_UnUseMold_Items();
                    // Code_Name is not filled here (GetMoldItems has no location code), so that
                    // label keeps the empty content it starts with.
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
                // Rows added before the exception stay in the panel and stay searchable.
                DXMessageBox.Show("EXCEPTION: " + ex.Message, "ERROR", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
    }

    public class MoldItem
    {
        public string Code_Name { get; set; }
        public string Mold_No { get; set; }
        public string Model { get; set; }
        public string Part_Name { get; set; }
    }
}
