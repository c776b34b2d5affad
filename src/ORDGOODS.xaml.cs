/*
 * Drives an order over/short quantity screen. SetUp takes the Oracle connection and service proxy
 * from the parameter dictionary and puts today into both date ranges. Window_Loaded creates the
 * criteria row. A query packs article, customer and a yyyyMMdd date range into that row for
 * ORDGOODSData.BuildBABST, merges the result into the window's resource dataset and binds its
 * ORDGOODS table to the grid. The report, print and preview buttons hand that same dataset to
 * ORDGOODSReport, each with a different print type string.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Labs.Filtering;
using System.Data;
using System.Data.OracleClient;
using ExcelX.ExcelLib;

using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Database;

using ReflectionStudio.Classes;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Components.Controls;


namespace WPFExcelReport
{
    public partial class ORDGOODS : DocumentBase, System.Windows.Markup.IComponentConnector
    {
        int ThreadCount = 0;
        private int finishedcount = 0;
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        /// <summary>
        /// Row count of the ABPOS table in setUI after the last query.
        /// </summary>
        private int totalrecord = 0;
        public OracleCommand orlReadCommand = new OracleCommand();
        private Dictionary<string, object> dicParamater;
        private ORDGOODSData m_Data;
        private ORDGOODSData m_DataX;
        private DataSet setANINFOR = new DataSet();
        /// <summary>
        /// Dataset returned by the last BuildBABST call, before it is merged into setUI.
        /// </summary>
        public DataSet setResult;
        /// <summary>
        /// Single criteria row built from tableUI in Window_Loaded; every query overwrites its four
        /// fields, so the row must exist before the first query.
        /// </summary>
        private DataRow dwUI;
        private ORDGOODSReport m_rpt;
      
        /// <summary>
        /// Raised only for the length of one regenerate click, and copied onto m_Data at each
        /// query.
        /// </summary>
        private bool flagRegenerateLastMonthData;
        private ExcelAgent m_exAgent;
        private DatePicker dateChooser;

        /// <summary>
        /// Schema for the criteria row: article, customer, and start and end dates as yyyyMMdd
        /// text.
        /// </summary>
        private DataTable tableUI;
 
        /// <summary>
        /// Looks up the typed dataset declared as a resource on every access; the same instance is
        /// emptied and refilled by each query and read by the report.
        /// </summary>
        public INTEXDataSet setUI
        {
            get
            {
                return (INTEXDataSet)TryFindResource("iNTEXDataSet");
            }
        }
        private string LASTINVDATE;

        public ORDGOODS()
        {
            this.InitializeComponent();
            this.Name = "订单短溢情况";
            this.Title = "订单短溢情况";
        }

        /// <summary>
        /// The dictionary must hold OracleDB and proxy entries; if either lookup throws, the error
        /// is logged and m_Data is never created, so later queries fail too.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);
                this.InitializeComponent();
                this.dicParamater = dicParamater;
                OracleDB = (OracleConnection)dicParamater["OracleDB"];
                proxy = (IntexReptServBLClient)dicParamater["proxy"];

                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
                // This instance serves queries only; GenerateReport builds its own data object
                // from the dictionary.
                m_Data = new ORDGOODSData();
                m_Data.OracleDB = OracleDB;
                m_Data.proxy = this.proxy;
                tableUI = new DataTable("UIData");
                tableUI.Columns.Add("ARTICLE", typeof(string));
                tableUI.Columns.Add("CUSTOMER", typeof(string));
                tableUI.Columns.Add("WBSRTDATE", typeof(string));
                tableUI.Columns.Add("WBENTDATE", typeof(string));

                // Month boxes get the month prefixed with zeros and cut by Right to two
                // characters, e.g. month 3 shows as 03.
                txtBMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtBYEAR.Text = DateTime.Now.Year.ToString();
                // The day is left unpadded in the box and padded only when the query is built.
                txtBDAY.Text = DateTime.Now.Day.ToString();
                txtEMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtEYEAR.Text = DateTime.Now.Year.ToString();
                txtEDAY.Text = DateTime.Now.Day.ToString();

                flagRegenerateLastMonthData = false;
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        //
        //
        //
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.finishedcount = 0;
                // Emptying the shared dataset keeps rows from an earlier query from being merged
                // with the new ones; AcceptChanges leaves the empty tables with no pending
                // changes.
                setUI.Clear();
                setUI.AcceptChanges();

                // The customer box is left-padded with zeros to an 8-character code, e.g. 1234
                // becomes 00001234.
                string strCode = m_Data.Right("00000000" + txtCustomer.Text.Trim(), 8);
                string strArticle = txtArticle.Text.Trim();
                string pARYEAR = txtBYEAR.Text;
                string pARMONTH = m_Data.Right("00" + txtBMONTH.Text, 2);
                string pARDAY = m_Data.Right("00" + txtBDAY.Text, 2);
                string pAWYEAR = txtEYEAR.Text;
                string pAWMONTH = m_Data.Right("00" + txtEMONTH.Text, 2);
                string pAWDAY = m_Data.Right("00" + txtEDAY.Text, 2);
                // The year is taken as typed and must be four digits for the text comparison to
                // order correctly.
                string pARDATE = pARYEAR + pARMONTH + pARDAY;
                string pAWDATE = pAWYEAR + pAWMONTH + pAWDAY;

                // If the window has not loaded, dwUI is null, and the exception is logged without
                // any query being run.
                dwUI["ARTICLE"] = strArticle;
                dwUI["CUSTOMER"] = strCode;
                dwUI["WBSRTDATE"] = pARDATE;
                dwUI["WBENTDATE"] = pAWDATE;
                // Copies the current flag so the data object can tell whether this query came from
                // the regenerate button.
                m_Data.flagRegenerateLastMonthData = flagRegenerateLastMonthData;
                using (LongOperation op = new LongOperation(this, "读取符合条件的记录"))
                {
                    // BuildBABST logs its own errors and returns an empty set rather than
                    // throwing, so a failed query leaves the grid empty instead of reaching the
                    // catch below.
                    setResult = m_Data.BuildBABST(dwUI);
                    // Merge matches tables by name, so the ORDGOODS table from the result fills
                    // the typed dataset's table of the same name.
                    setUI.Merge(setResult);
                    totalrecord = setUI.ABPOS.Rows.Count;
                    // The grid is pointed at the ORDGOODS table of the shared dataset again after
                    // every query.
                    MasterDg.DataContext = setUI.Tables["ORDGOODS"];
                }
             }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        //
        //加载Document 后系统会自动调用。
        //
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The criteria row is created here, so btnQuery_Click depends on this event having
                // run.
                dateChooser = (DatePicker)this.FindName("DateChooser");
                dwUI = tableUI.NewRow();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }

        //
        //  ItemsControl 的current cell改變時，會送出訊號，在這裡捕捉。 
        //   
        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView dataRowView = null;
            try
            {
                // A sender that is not an ItemsControl gives null here; the exception that follows
                // is logged.
                ItemsControl lst = (sender as ItemsControl);
                ICollectionView myViewCurrencies;
                myViewCurrencies = CollectionViewSource.GetDefaultView(lst.ItemsSource);

                // Only the first newly selected row is published to BindingView; a change that
                // only removes rows leaves the previous context in place.
                if (e.AddedItems.Count > 0)
                {
                    dataRowView = e.AddedItems[0] as DataRowView;
                    BindingView.Instance.PropertyContext = dataRowView;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void Date_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        //
        //
        void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The three report buttons differ only in the print type string given to the
                // report; this handler also logs failures, while the print and preview handlers
                // let exceptions propagate to their caller.
                this.GenerateReport("JustExcel");
           }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        //
        //      直接列印
        //
        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            this.GenerateReport("DirectPrint");
        }
        //
        //      開啟列印預覽
        //
        void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            this.GenerateReport("OpenExcel");
        }

        /// <summary>
        /// Builds fresh data and report objects on every call. The data object, made from the
        /// dictionary, serves here only to supply its Excel agent, which is hidden and then shared
        /// with the report.
        /// </summary>
        public void GenerateReport(String PrintType)
        {
            using (LongOperation op = new LongOperation(this, "读取符合条件的记录"))
            {
                m_DataX = new ORDGOODSData(dicParamater);
                m_DataX.exAgent._app.Visible = false;
                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = this.proxy;
                m_rpt = new ORDGOODSReport(dicParamater);
                // The report reads the rows shown in the grid, so running a query before the
                // report is required; without its ORDGOODS table the report throws unsaved.
                m_rpt.dsSource = this.setUI;
                m_rpt.PrintType = PrintType;
                m_rpt.exAgent = m_DataX.exAgent;
                // WriteExcelReport fills the sheet and then passes this argument on to the base
                // report's writer.
                m_rpt.WriteExcelReport("EXCEL");
            }
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Runs the normal query synchronously with the flag raised, then lowers it, so only this
        /// one query sees it; null sender and args are fine because btnQuery_Click uses neither.
        /// </summary>
        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            flagRegenerateLastMonthData = true;
            this.btnQuery_Click(null, null);
            flagRegenerateLastMonthData = false;
        }

        private void SUMDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
