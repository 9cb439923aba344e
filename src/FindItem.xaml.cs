/*
 * Search panel over a list of item panels. The constructor copies the model, part name and
 * position text of each qualifying ItemPanel into a FindItem_Items row. Each row is added to the
 * stack panel for display and to items for filtering. Typing in the search box re-filters every
 * kept row, and Escape closes the hosting window.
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
    /// FindItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem : UserControl
    {
        List<FindItem_Items> items = new List<FindItem_Items>();
        public FindItem(List<ItemPanel> list)
        {
            this.InitializeComponent();

            foreach (var item in list)
            {
                // Panels with an empty model or part name are skipped, so they never appear in the
                // list and can never be matched.
                if(item.model.Content.ToString() !="" && item.part_nm.Text.ToString() != "")
                {
                    FindItem_Items row = new FindItem_Items();
                    row.lbModel.Content = item.model.Content.ToString();
                    row.lbPartName.Content = item.part_nm.Text.ToString();
                    row.lbPosition.Content = item._position.Content.ToString();
                    row.Height = 40;
                    this.items.Add(row);

                    this._stackPanel.Children.Add(row);
                }
            }

            this.KeyUp += (s, e) =>
            {
                if(e.Key == Key.Escape)
                {
                    // This closes whichever window hosts the control, not just the control itself.
                    System.Windows.Window.GetWindow(this).Close();
                }
            };

            this.txtSearchBox.EditValueChanged += (s, e) =>
            {
                foreach (var item in items)
                {
                    // Only the query is upper-cased, not the labels. For example, "ab" becomes
                    // "AB", which matches "XAB1" but not "xab1".
                    item.Find(this.txtSearchBox.Text.ToUpper());
                }
  
            };

            this.txtSearchBox.Focus();
        }
    }
}
