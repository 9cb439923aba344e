/*
 * Shows one mold slot as a card. It builds a query for a single process and position, fetches the
 * slot's mold data off the UI thread, and posts the labels and a green or red status back through
 * the dispatcher. The constructor starts a first fetch on its own thread, and MainWindow calls Run
 * again from its polling thread for later refreshes. The labels keep their values between calls,
 * so each call's change check for sector "기타" compares against what the previous call drew.
 */
#pragma warning disable CS1591
#pragma warning disable IDE1006
namespace IXVAVAN
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.ComponentModel;
    using System.Threading;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors;
    using IXVAVAN.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Interaction logic for itempanel.xaml
    /// </summary>
    public partial class ItemPanel : UserControl
    {


        public static BackgroundWorker bw;
        /// <summary>
        /// Shared by every ItemPanel, so each constructor overwrites it with the thread it starts
        /// and it holds only the most recent one.
        /// </summary>
        public static Thread th;

        private string strProcess = string.Empty;
        private string strPosition = string.Empty;

        /// <summary>
        /// Rows from the last query; Run reads only the first one.
        /// </summary>
        private List<MoldCode_Scan> ret;
        private string query = string.Empty;

        public ItemPanel(string process, string position)
        {
            this.InitializeComponent();

            strProcess  = process;
            strPosition = position;

            this._position.Content = strPosition;

            // The inner query walks four levels of MoldCode_Scan (process, sector, line, level)
            // and builds position as sector-line-level. The right outer join keeps each slot even
            // with no matching Mold_Scan row, and ISNULL turns those missing fields into empty
            // strings. The text is fixed here and reused by every Run call.
            query = string.Format(@"SELECT  
                                    	xx.process,
                                    	xx.sector,
                                    	xx.line,
                                    	xx.lev,
                                    	xx.position,
                                    	ISNULL(ss.Mold_No, '') AS Mold_No,
                                    	ISNULL(ss.Model, '') AS Model,
                                    	ISNULL(ss.Part_Name, '') AS Part_Name FROM dbo.Mold_Scan AS ss
                                    RIGHT OUTER JOIN (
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
                                    	WHERE aa.Code='{0}'
                                    ) AS xx ON ss.Mold_No = xx.nn
                                    WHERE xx.position='{1}'", EscapeSql(strProcess), EscapeSql(strPosition));


            th = new Thread(Run);
            th.Start();

        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its quoted SQL literal, so A'B becomes
        /// A''B; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Run()
        {
            try
            {
                ret = LIB.MSSQL.GetMoldInfo(query);

                // A null result leaves the card unchanged, while an empty list goes on to paint it
                // red.
                if (ret == null) { return; }

                MoldCode_Scan item = ret.Count > 0 ? ret[0] : null;

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (item == null)
                    {
                        SetRed();
                    }
                    else
                    {
                        // For sector "기타", any change from the shown values sets Tag to "N" and
                        // skips the redraw. MainWindow then rebuilds all pages. On the first load
                        // the labels are still unset, so the slot is drawn.
                        if (item.sector == "기타" && model.Content != null && part_nm.Text != null && mold_no.Content != null)
                        {
                            if (model.Content.ToString() != item.model || part_nm.Text != item.part_nm || mold_no.Content.ToString() != item.mold_no)
                            {
                                Tag = "N";
                                return;
                            }
                        }

                        // For process EDIMS01, the line code replaces the process label and the
                        // matching prefix is cut from the position, so a position such as
                        // "EDIMS01-SMC-03" shows as "03". Other lines leave the position label as
                        // it was.
                        if (item.process == "EDIMS01")
                        {
                            _process.Content = item.line;
                            if (item.line == "SMC")
                            {
                                _position.Content = item.position.Replace("EDIMS01-SMC-","");

                            } else if (item.line == "RIM")
                            {
                                _position.Content = item.position.Replace("EDIMS01-RIM-", "");

                            } else if (item.line == "사출")
                            {
                                _position.Content = item.position.Replace("EDIMS01-사출-", "");
                            }
                        }

                        model.Content = item.model;
                        part_nm.Text = item.part_nm;
                        mold_no.Content = item.mold_no;

                        // Empty strings in all three fields are the ISNULL defaults for a slot
                        // with no mold data, so the slot is painted red.
                        if (item.mold_no == "" && item.model == "" && item.part_nm == "")
                        {
                            SetRed();
                        }
                        else
                        {
                            SetGreen();
                        }

                        // Counts the updates this card has drawn by parsing the label back to a
                        // number and adding one.
                        cnt.Content = (Convert.ToInt32(cnt.Content) + 1).ToString();
                    }
                }));
            }
            catch (Exception e)
            {
                // Runs on the background thread, so the message box is queued to the UI thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DXMessageBox.Show(string.Format("process : {0}\nPosition : {1}\nException:{2}", strProcess, strPosition, e.Message));
                }));
            }
        }

        private void SetGreen()
        {
            this.bdStatus.Background = new SolidColorBrush(Color.FromRgb(22, 188, 0));
        }

        /// <summary>
        /// Clears the three labels as well as painting red, so a later comparison in Run sees empty
        /// strings rather than the previous values.
        /// </summary>
        private void SetRed()
        {
            this.mold_no.Content = "";
            this.model.Content = "";
            this.part_nm.Text = "";

            this.bdStatus.Background = new SolidColorBrush(Color.FromRgb(253, 55, 56));
        }
    }
}
