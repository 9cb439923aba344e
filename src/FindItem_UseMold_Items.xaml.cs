namespace IXVAVAN
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// FindItem_UseMold_Items.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindItem_UseMold_Items : UserControl
    {
        public FindItem_UseMold_Items()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A row stays visible when any of the four labels contains the upper-cased query; an empty
        /// query keeps every row visible.
        /// </summary>
        public void Find(string s)
        {
            // GetMoldUseItems turns a null database value into an empty string, so every label
            // holds text here.
            if (Code_Name.Content.ToString().Contains(s))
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
