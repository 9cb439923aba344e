/*
 * Row showing one item's model, part name and position. Find shows the row when the model or part
 * name contains the query and collapses it otherwise, so the position is never searched. An empty
 * query is contained in every string, so clearing the box shows all rows.
 */
namespace IXVAVAN
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// FindItem_Items.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem_Items : UserControl
    {
        public FindItem_Items()
        {
            InitializeComponent();
        }

        public void Find(string s)
        {
            if(lbModel.Content.ToString().Contains(s) || lbPartName.Content.ToString().Contains(s) )
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }
    }
}
