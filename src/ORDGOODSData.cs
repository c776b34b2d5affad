/*
 * Loads the rows for the over/short order screen. BuildBABST wraps GetRawData with start and
 * finish status messages. GetRawData runs one parameterised query through Connect2Proxy, names the
 * result ORDGOODS, rewrites each row's customer text and article group, and calls GetABPOS, which
 * runs a second query per order to set that row's STATUS. Errors in GetRawData and GetABPOS are
 * logged and rethrown, and BuildBABST stops them there. The parameterless constructor also builds
 * a transaction type list and an empty summary table.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Collections;

using System.Text;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Database;
namespace WPFExcelReport
{
    public class ORDGOODSData : BaseFunction
    {
        /// <summary>
        /// Copied in from the window before each query.
        /// </summary>
        public bool flagRegenerateLastMonthData;
        private List<WGSummary> ListWGSummary;
        /// <summary>
        /// Filled with TrisType entries by BuildTrisList; starts empty.
        /// </summary>
        private ArrayList ListTris = new ArrayList();
        private string TrisInclude = "";

        public int ThreadCount = 0;
        private string OrderNum;
        /// <summary>
        /// Summary schema holding article, part and factory text, a double metre total and an
        /// integer count; created only by the parameterless constructor.
        /// </summary>
        private DataTable tbWGSummary;

        public ORDGOODSData()
        {
            BuildTrisList();

            tbWGSummary = new DataTable("WGGSUM");
            tbWGSummary.Columns.Add("ARTICLE", typeof(string));
            tbWGSummary.Columns.Add("WBBDPART", typeof(string));
            tbWGSummary.Columns.Add("FACTORY", typeof(string));
            tbWGSummary.Columns.Add("WBEWMTR", typeof(double));
            tbWGSummary.Columns.Add("PCNUM", typeof(int));
        }
        /// <summary>
        /// Used on the report path; it does not run BuildTrisList or create tbWGSummary, so
        /// ListTris and TrisInclude stay empty and tbWGSummary stays null.
        /// </summary>
        public  ORDGOODSData(Dictionary<string, object>  DicGlobalPara):base(DicGlobalPara)
        {            
        }
        

        /// <summary>
        /// Rebuilds ListTris from scratch with 29 codes, each paired with a sign and a label;
        /// TrisInclude names seven of them, all with a + sign.
        /// </summary>
        private void BuildTrisList()
        {
            ListTris = new ArrayList();
            TrisType whitrcType = null;
            TrisInclude = "01;10;11;13;21;27;32;";
            whitrcType = new TrisType("01", "+", "净长");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("10", "+", "货物收入");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("11", "+", "货物收入");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("12", "-", "销售返回");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("13", "+", "产品录入");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("20", "-", "货物发出");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("21", "+", "货物进入");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("26", "-","旧布卷减少");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("27", "+", "新布卷增加");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("31", "-", "发货");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("32", "+", "退货");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("36", "-", "生产消耗");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("40", "-", "等级修改减少");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("41", "-", "等级修改增加");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("42", "+", "库存修正减少");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("43", "+", "库存修正增加");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("48", "-", "生产差异-");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("49", "+", "生产差异+");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("51", "+", "消耗差异");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("61", "-", "留位");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("62", "+", "取消留位");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("64", "+", "留位剪布");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("65", "+", "锁定");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("66", "+", "解锁");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("69", "+", "其他修正");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("80", "+", "发票数量");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("88", "-", "价值更改-");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("89", "+", "价值更改");
            ListTris.Add(whitrcType);
            whitrcType = new TrisType("IN", "+", "系统自动调节");
            ListTris.Add(whitrcType);
        }
       
        /// <summary>
        /// The four trimmed criteria fields are passed as bind parameters, so the typed text never
        /// becomes part of the SQL string.
        /// </summary>
        public DataSet GetRawData(DataRow dwUI)
        {
            DataSet rst = new DataSet();
            DataSet tmp = new DataSet();
            DataSet tmp2 = new DataSet();
            DataSet ds = new DataSet();

            DataTable tb = null;

            String strARTICLE = dwUI["ARTICLE"].ToString().Trim();
            String strCUSTOMER = dwUI["CUSTOMER"].ToString().Trim();
            String strWBSRTDATE, strWBENTDATE;

            strWBSRTDATE = dwUI["WBSRTDATE"].ToString().Trim();
            strWBENTDATE = dwUI["WBENTDATE"].ToString().Trim();

            try
            {
                OracleCommand cmdReader = OracleDB.CreateCommand();
                // VKDELDATE is compared with the yyyyMMdd bounds as text, inclusive at both ends,
                // and the article matches anywhere in ARTICLE. ARTICLEGROUP is the second
                // character of ARTICLE. BEAMMTR > 0 keeps the WEAVEWASTE division defined: beam
                // 1000 and greige 950 give 5%. FINISHWASTE multiplies FINISHMTR by 0.9144 before
                // dividing: finish 1000 and greige 1000 give 1-0.9144, shown as 8.56%. A greige of
                // zero or less yields 100%. WASTE is FINISHMTR minus COQTY.
                cmdReader.CommandText = "SELECT '' AS STATUS,A.VKDELDATE,A.DIFFDATE,A.VKOPENDATE,A.CUSTOMER,A.CO,A.COQTY,substr(A.ARTICLE,2,1) AS ARTICLEGROUP,A.ARTICLE,"
                + " A.PBEAMMTR,A.SIZINGLOT,A.BEAMMTR,A.BEAMMTR-A.PBEAMMTR AS BEAMDIFF,"
                + " A.GREIGEMTR,(1-ROUND((A.GREIGEMTR/A.BEAMMTR),4))*100||'%' AS WEAVEWASTE, "
                + " A.FINISHMTR,(case "
                + " when a.greigemtr>0 then(1 - ROUND(A.FINISHMTR * 0.9144 / A.GREIGEMTR, 4)) * 100 || '%'"
                + "            else 100||'%' end) AS FINISHWASTE,A.FINISHMTR-A.COQTY AS WASTE "
                + " FROM SYTAREX_GOODS_DIFF A "
                + " WHERE A.BEAMMTR >0  "
                + " AND A.ARTICLE LIKE '%' || :ARTICLE || '%' AND (A.CODE = :CODE OR :CODE = '00000000') "
                + " AND A.VKDELDATE>= :SRTDATE AND A.VKDELDATE<= :ENTDATE";
                cmdReader.Parameters.Add("ARTICLE", OracleType.NVarChar).Value = strARTICLE;
                // CODE appears twice in the SQL; this one bound value serves both places.
                cmdReader.Parameters.Add("CODE", OracleType.NVarChar).Value = strCUSTOMER;
                cmdReader.Parameters.Add("SRTDATE", OracleType.NVarChar).Value = strWBSRTDATE;
                cmdReader.Parameters.Add("ENTDATE", OracleType.NVarChar).Value = strWBENTDATE;
                tmp = Connect2Proxy(cmdReader);
                // If the returned set has no tables, both blocks are skipped and an empty DataSet
                // is returned.
                if (tmp.Tables.Count > 0)
                {

                    tb = tmp.Tables[0];
                    tb.TableName = "ORDGOODS";
                    SetDefault(tb);
                }
                if (tmp.Tables.Count > 0) // 
                {
                    tb = tmp.Tables[0];
                    string str="";
                    string strResult="";
                    tb.TableName = "ORDGOODS";
                    foreach (DataRow dw in tb.Rows)
                    {   
                        strResult = "CUSTOMER";
                        // The customer text is turned back into bytes one character per byte with
                        // ISO-8859-1, and those bytes are decoded as GB2312.
                        byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw[strResult].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(bytes);
                        dw[strResult] = str;

                        // Second character 1, 3 and 6 each get their own label, 2 and 4 share one,
                        // and any other value gets the default label.
                        strResult = "ARTICLEGROUP";
                        str = dw[strResult].ToString().Trim();
                        if (str == "1")
                        {
                            dw[strResult] = "市场组";
                        }
                        else if (str == "2" || str == "4")
                        {
                            dw[strResult] = "色织组";
                        }
                        else if (str == "3")
                        {
                            dw[strResult] = "高档组";
                        }
                        else if (str == "6")
                        {
                            dw[strResult] = "差异化组";
                        }
                        else
                        {
                            dw[strResult] = "新塘";
                        }
                        
                        // Costs one extra query per order row and writes STATUS into the row being
                        // iterated.
                        GetABPOS(dw);
                    }
                    rst.Merge(tmp);
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                // Rethrows after logging so that BuildBABST handles the error.
                throw;
            }
            return rst;
        }
        /// <summary>
        /// Looks up the process status for the row's CO and writes STATUS into that row: a
        /// completion label when any returned AMSTATUS is J, otherwise an empty string. If the
        /// query returns no table, STATUS is left untouched.
        /// </summary>
        public DataSet GetABPOS(DataRow dwABPOS)
        {
            DataSet rst = new DataSet();
            DataSet tmp = new DataSet();
            DataTable tb = null;
            OracleCommand cmdReader;
            try
            {
                cmdReader = OracleDB.CreateCommand();
                cmdReader.CommandText = " SELECT A.AMSTATUS "
                    + " FROM SYTAREX_ORDER_PROCESS A "
                    + " WHERE A.CO = :CO " ;
                cmdReader.Parameters.Add("CO", OracleType.NVarChar).Value = dwABPOS["CO"].ToString();
                tmp = Connect2Proxy(cmdReader);
                if (tmp.Tables.Count > 0) // 
                {
                    tb = tmp.Tables[0];
                    tb.TableName = "ABPOS";
                    string strResult = "";
                    string strSTATUS = "";
                    string strAMSTATUS;
                    foreach (DataRow dw in tb.Rows)
                    {
                        strResult = "AMSTATUS";
                        strAMSTATUS = dw[strResult].ToString().Trim();
                        // strSTATUS is never reset inside the loop, so one J among several rows is
                        // enough.
                        if (strAMSTATUS == "J" )
                        {
                            strSTATUS = "完成";
                        }
                    }
                    dwABPOS["STATUS"] = strSTATUS;
                }
                rst.Merge(tmp);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }
            return rst;
        }
        /// <summary>
        /// Failures from GetRawData are logged here and not rethrown, so the caller gets an empty
        /// DataSet and the success status is not raised.
        /// </summary>
        public DataSet BuildBABST(DataRow dwUI)
        {
            string updateMessage = "查询完成";
            DataSet setRst = new DataSet();
            DataSet tmp = new DataSet();
            try
            {
                EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.Info);
                tmp = GetRawData(dwUI);
                setRst.Merge(tmp);
                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.Success);
            }
            catch (Exception ex)
            {
                Tracer.Error(this.ABPOS + ex.StackTrace, ex);
            }
            return setRst;
        }
}
}
