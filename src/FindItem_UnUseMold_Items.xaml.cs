/*
 * Row for one mold, showing a code name, mold number, model and part name. Find checks those
 * labels in that order and makes the row visible at the first label that contains the query. The
 * row is collapsed only when none of the four match.
 */
namespace IXVAVAN
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// FindItem_UnUseMold_Items.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem_UnUseMold_Items : UserControl
    {
        public FindItem_UnUseMold_Items()
        {
            InitializeComponent();
        }
   
        public void Find(string s)
        {
            // FindItem_UnUseMold leaves this label empty, and an empty string contains only the
            // empty query, so this check passes only when the search box is cleared.
            if(Code_Name.Content.ToString().Contains(s))
            {
                this.Visibility = Visibility.Visible;
                return;
            }
            if (Mold_No.Content.ToString().Contains(s))
            {
                this.Visibility = Visibility.Visible;
                return;
            }
            if (Model.Content.ToString().Contains(s))
            {
                this.Visibility = Visibility.Visible;
                return;
            }
            if (Part_Name.Content.ToString().Contains(s))
            {
                this.Visibility = Visibility.Visible;
                return;
            }

            this.Visibility = Visibility.Collapsed;
        }
    }
}
