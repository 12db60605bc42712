/*
 * Runs the main window of a market and trading client: dispatcher timers poll a web service and
 * copy the replies into collections held on the App object. Each request posts a form to
 * App.getip() plus a service name, with a sign field made by getmd5 over the service name and
 * request values, and most replies are read only when ret is "200" and data.code is "0".
 * getava_product_list_thread builds product_list and keylinedatalist, InitEventFuncation, queued
 * from Window_Loaded, walks them by index for per-product data, and GetMarketInfo rewrites the
 * same rows in place. App.IsUserLogin and App.token gate the trading panel built by
 * init_tradinggrid.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SybeLio.view;
using System.Windows.Threading;
using System.Globalization;
using System.Collections.ObjectModel;
using SybeLio.model;
using SybeLio.useclass;
using System.Windows.Controls;
using System.Windows.Media;
using ImageOfStock;
using System.Windows.Media.Animation;
using System.Media;
using static SybeLio.MainWindow;
using Newtonsoft.Json.Converters;

namespace SybeLio
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        
        public static int getidnum = 1;
        /// <summary>
        /// Window bounds captured by max_btn_MouseDown just before it stretches the window over the
        /// work area; btnNormal_Click copies them back to restore the window.
        /// </summary>
        Rect rcnormal;
        /// <summary>
        /// Size of the array in the most recent reply; GetproductlistInfo,
        /// getava_product_list_thread and GetMarketInfo each overwrite it with the length of their
        /// own array, so its value depends on which of them ran last.
        /// </summary>
        public int in_product_num=0;
        
        /// <summary>
        /// Read once from App when the window is constructed; assigning a new string to App.sign
        /// later does not change this field.
        /// </summary>
        public string sign = ((App)App.Current).sign;
        /// <summary>
        /// Replaced with a new Buy dialog on every fast-buy click; after the dialog closes the
        /// field still refers to the last one.
        /// </summary>
        public Buy fastbuy;
        public Sell fastsell;
        private ObservableCollection<SybeLio.useclass.Self_Picking> posititonproduct = new ObservableCollection<SybeLio.useclass.Self_Picking>();
        /// <summary>
        /// Pixel difference between the primary screen height and its working area height, e.g.
        /// 1080 minus 1040 gives 40 for a 40-pixel taskbar at the bottom; a taskbar on the left or
        /// right leaves both heights equal and gives 0.
        /// </summary>
        private int taskbarheight;
        /// <summary>
        /// Parameterless signature used to hand instance methods to Dispatcher.BeginInvoke, which
        /// queues them on the UI thread to run later instead of calling them at once.
        /// </summary>
        public delegate void NextPrimeDelegate();
        /// <summary>
        /// One-second timer that rewrites the clock text in Tt.
        /// </summary>
        DispatcherTimer ShowTimer;
        /// <summary>
        /// Three-second timer that refreshes product_list and, while a market view is selected, the
        /// self-picked list.
        /// </summary>
        DispatcherTimer ShowMarketinfo;
        /// <summary>
        /// Three-second timer that refreshes the index summary shown in text1, text2 and text3.
        /// </summary>
        DispatcherTimer Showproductindex;

        public MainWindow()
        {
           
            InitializeComponent();
            // Measured once at construction through the Windows Forms Screen class, so moving or
            // resizing the taskbar afterwards is not reflected in this value.
            taskbarheight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            // DispatcherTimer setup
           
            ShowTimer = new DispatcherTimer();
            // DispatcherTimer raises Tick on the dispatcher thread, which lets the handlers set
            // controls such as Tt and text1 directly; their PostHttp calls return the reply as a
            // string, so that thread waits for each reply before it handles other input.
            ShowTimer.Tick += new EventHandler(ShowCurTimer);
            ShowTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
            // Start schedules the first tick one interval later, so the clock text stays as the
            // markup left it for the first second.
            ShowTimer.Start();


            //行情
            ShowMarketinfo = new DispatcherTimer();
            ShowMarketinfo.Tick += new EventHandler(GetMarketInfo);
            ShowMarketinfo.Interval = new TimeSpan(0, 0, 0, 3, 0);
            // GetMarketInfo stops this timer while it shows a message box and starts it again once
            // the box is closed.
            ShowMarketinfo.Start();


            //指数
            Showproductindex = new DispatcherTimer();
            Showproductindex.Tick += new EventHandler(GetproductlistInfo);
            Showproductindex.Interval = new TimeSpan(0, 0, 0, 3, 0);
            // Runs at the same period as ShowMarketinfo but posts its own service request, so
            // every three seconds two separate requests go out.
            Showproductindex.Start();
       

        }

        //得到服务器显示的产品列表
        public void GetproductlistInfo(Object sender, EventArgs e)
        {
            // Any exception in the body, for example a missing key whose null token is then
            // converted with ToString, is swallowed by the empty catch, and the next tick simply
            // tries again with the labels unchanged.
            try
            {
                var ph = new PostHelper();
                // Requests that carry no user data sign only the service name: it goes into the
                // query string and, on its own, into getmd5 to form the sign field.
                var service_uritemp = "Index.ShowList";
                // Leaves quietly when Application.Current is not this program's App type; on
                // success the pattern also binds app for building the URL below.
                if (!(Application.Current is App app))
                {
                    return;
                }
                var service_urlString = app.getip() + "service=" + service_uritemp;
                var md5_str = service_uritemp;
                md5_str = ph.getmd5(md5_str);
                var postString = new StringBuilder();
                postString.Append("sign=" + md5_str);
                var resultString = ph.PostHttp(service_urlString, postString.ToString());
                resultString = ph.ConvertJsonString(resultString);
                // An empty string after ConvertJsonString ends the tick before any parsing, so the
                // labels keep whatever values the previous successful tick set.
                if (resultString == "")
                {
                    return;
                }
                Console.Write(resultString);
                // The cast assumes the reply's top level is a JSON object; an array or a plain
                // value makes the cast throw, which lands in the catch.
                var values = (JObject)JsonConvert.DeserializeObject(resultString);
                // ret is the outer status and data.code the inner one; both must match before
                // data.data is read, and each failure level writes its own msg field to the
                // console only.
                if (values["ret"].ToString() == "200")
                {
                    if (values["data"]["code"].ToString() == "0")
                    {
                        // The count of data.data is kept in the shared in_product_num field rather
                        // than a local, replacing whatever count another method stored there.
                        in_product_num = values["data"]["data"].Count();
                        for (var i = 0; i < in_product_num; i++)
                        {

                            // Only the entry at index 0 reaches the screen, with its ci, up and
                            // per values going to text1, text2 and text3; with an empty array the
                            // loop body never runs and the labels keep their old text.
                            if (i == 0)
                            {
                                text1.Text=values["data"]["data"][i]["ci"].ToString();
                                text2.Text=values["data"]["data"][i]["up"].ToString() ;
                                text3.Text= values["data"]["data"][i]["per"].ToString(); 


                            }



                        }
                    }
                    else
                    {
                        Console.Write(values["data"]["msg"].ToString());
                    }
                }
                else
                {
                    Console.Write(values["msg"].ToString());
                }
            }
            catch
            {
            }


        }

        //得到product列表
        public void getproductmarketinfolist()
        {
            // Runs the load on the calling thread; no new thread is started despite the called
            // method's name.
            this.getava_product_list_thread();

        }

        /// <summary>
        /// Builds the product tables from Market.MarketList. prouctidlists and product_list are
        /// cleared, then each info row adds one proudctid to prouctidlists, one product_detail_list
        /// to product_list, and one All_Message_With_Keyline to keylinedatalist, all in the same
        /// pass. product_type_num is the bound InitEventFuncation later uses to index product_list
        /// and keylinedatalist together. After a complete load the user's positions are requested
        /// through getuserpositionfun.
        /// </summary>
        public void getava_product_list_thread()
        {
            try
            {
                var ph = new PostHelper();
                var service_uritemp = "Market.MarketList";
                var service_urlString = ((App)App.Current).getip() + "service=" + service_uritemp;
                var md5_str = service_uritemp;
                md5_str = ph.getmd5(md5_str);
                var postString = new StringBuilder();
                postString.Append("sign=" + md5_str);
                var resultString = ph.PostHttp(service_urlString, postString.ToString());
                resultString = ph.ConvertJsonString(resultString);
                if (resultString == "")
                {
                    return;
                }
                Console.Write(resultString);
                var values = (JObject)JsonConvert.DeserializeObject(resultString);
                if (values["ret"].ToString() == "200")
                {
                    if (values["data"]["code"].ToString() == "0")
                    {
                        // The clears and the count sit inside the success branch, so a reply with
                        // a bad status leaves the previous lists and count untouched;
                        // product_type_num starts as the reply size and is lowered in the catch if
                        // a row fails.
                        in_product_num = values["data"]["info"].Count();
                        (Application.Current as App).prouctidlists.Clear();
                        (Application.Current as App).product_list.Clear();
                        (Application.Current as App).product_type_num = in_product_num;
                        for (var i = 0; i < in_product_num; i++)
                        {

                            // Each proudctid pairs the display code taken from main_3 (outnum)
                            // with the numeric item id (innum) and the name from main_4; item_id
                            // must parse as an int, otherwise int.Parse throws and the load stops
                            // at this row.
                            var pidtemp = new SybeLio.useclass.proudctid();

                            pidtemp.outnum = values["data"]["info"][i]["main_3"].ToString();
                            var str__temp = values["data"]["info"][i]["item_id"].ToString();
                            pidtemp.innum = int.Parse(str__temp);
                            pidtemp.productname = values["data"]["info"][i]["main_4"].ToString();
                            (Application.Current as App).prouctidlists.Add(pidtemp);

                             var keylinedatalisttemp = new SybeLio.model.All_Message_With_Keyline();
                            var recordvalutemp = new SybeLio.useclass.product_detail_list();
                            recordvalutemp.item_id = values["data"]["info"][i]["item_id"].ToString();
                            // main_1 is not read from the reply but set to the 1-based row
                            // position, e.g. the third row gets "3"; GetMarketInfo renumbers the
                            // rows the same way on each refresh.
                            recordvalutemp.main_1 = (i + 1).ToString();
                            recordvalutemp.main_2 = values["data"]["info"][i]["main_2"].ToString();
                            recordvalutemp.main_3 = values["data"]["info"][i]["main_3"].ToString();
                            recordvalutemp.main_4 = values["data"]["info"][i]["main_4"].ToString();
                            recordvalutemp.main_5 = values["data"]["info"][i]["main_5"].ToString();
                            recordvalutemp.main_6 = values["data"]["info"][i]["main_6"].ToString();
                            recordvalutemp.main_7 = values["data"]["info"][i]["main_7"].ToString();
                            recordvalutemp.main_8 = values["data"]["info"][i]["main_8"].ToString();
                            recordvalutemp.main_9 = values["data"]["info"][i]["main_9"].ToString();
                            recordvalutemp.main_10 = values["data"]["info"][i]["main_10"].ToString();
                            recordvalutemp.main_11 = values["data"]["info"][i]["main_11"].ToString();
                            recordvalutemp.main_12 = values["data"]["info"][i]["main_12"].ToString();
                            recordvalutemp.main_13 = values["data"]["info"][i]["main_13"].ToString();
                            recordvalutemp.main_14 = values["data"]["info"][i]["main_14"].ToString();
                            recordvalutemp.main_15 = values["data"]["info"][i]["main_15"].ToString();
                            recordvalutemp.main_16 = values["data"]["info"][i]["main_16"].ToString();
                            recordvalutemp.main_17 = values["data"]["info"][i]["main_17"].ToString();
                            recordvalutemp.main_18 = values["data"]["info"][i]["main_18"].ToString();
                            recordvalutemp.main_19 = values["data"]["info"][i]["main_19"].ToString();
                            recordvalutemp.main_20 = values["data"]["info"][i]["main_20"].ToString();
                            recordvalutemp.main_21 = values["data"]["info"][i]["main_21"].ToString();
                            recordvalutemp.main_22 = values["data"]["info"][i]["main_22"].ToString();
                            recordvalutemp.main_23 = values["data"]["info"][i]["main_23"].ToString();
                            recordvalutemp.main_24 = values["data"]["info"][i]["main_24"].ToString();
                            recordvalutemp.main_25 = values["data"]["info"][i]["main_25"].ToString();
                            recordvalutemp.main_26 = values["data"]["info"][i]["main_26"].ToString();
                            recordvalutemp.main_27 = values["data"]["info"][i]["main_27"].ToString();

                            recordvalutemp.extend_1 = values["data"]["info"][i]["extend_1"].ToString();
                            recordvalutemp.extend_2 = values["data"]["info"][i]["extend_2"].ToString();
                            recordvalutemp.extend_3 = values["data"]["info"][i]["extend_3"].ToString();
                            recordvalutemp.extend_4 = values["data"]["info"][i]["extend_4"].ToString();
                            recordvalutemp.extend_5 = values["data"]["info"][i]["extend_5"].ToString();
                            recordvalutemp.extend_6 = values["data"]["info"][i]["extend_6"].ToString();
                            recordvalutemp.extend_7 = values["data"]["info"][i]["extend_7"].ToString();
                            recordvalutemp.extend_8 = values["data"]["info"][i]["extend_8"].ToString();
                            recordvalutemp.extend_9 = values["data"]["info"][i]["extend_9"].ToString();
                            recordvalutemp.extend_10 = values["data"]["info"][i]["extend_10"].ToString();
                            recordvalutemp.extend_11 = values["data"]["info"][i]["extend_11"].ToString();
                            recordvalutemp.extend_12 = values["data"]["info"][i]["extend_12"].ToString();
                            recordvalutemp.extend_13 = values["data"]["info"][i]["extend_13"].ToString();
                            recordvalutemp.extend_14 = values["data"]["info"][i]["extend_14"].ToString();
                            recordvalutemp.extend_15 = values["data"]["info"][i]["extend_15"].ToString();
                            recordvalutemp.extend_16 = values["data"]["info"][i]["extend_16"].ToString();
                            recordvalutemp.extend_17 = values["data"]["info"][i]["extend_17"].ToString();
                            recordvalutemp.extend_18 = values["data"]["info"][i]["extend_18"].ToString();
                            recordvalutemp.extend_19 = values["data"]["info"][i]["extend_19"].ToString();
                            recordvalutemp.extend_20 = values["data"]["info"][i]["extend_20"].ToString();
                            recordvalutemp.extend_21 = values["data"]["info"][i]["extend_21"].ToString();
                            recordvalutemp.extend_22 = values["data"]["info"][i]["extend_22"].ToString();
                            recordvalutemp.extend_23 = values["data"]["info"][i]["extend_23"].ToString();
                            recordvalutemp.extend_24 = values["data"]["info"][i]["extend_24"].ToString();
                            recordvalutemp.extend_25 = values["data"]["info"][i]["extend_25"].ToString();
                            recordvalutemp.extend_26 = values["data"]["info"][i]["extend_26"].ToString();
                            recordvalutemp.extend_27 = values["data"]["info"][i]["extend_27"].ToString();
                            // The 万 character is appended after the value is read, so a reply
                            // value "12.5" is stored as "12.5万"; GetMarketInfo appends it to each
                            // fresh reply value, not to this stored string, so it never doubles.
                            recordvalutemp.extend_27 = recordvalutemp.extend_27 + "万";
                            recordvalutemp.extend_28 = values["data"]["info"][i]["extend_28"].ToString();

                            recordvalutemp.index_1 = values["data"]["info"][i]["index_1"].ToString();
                            recordvalutemp.index_2 = values["data"]["info"][i]["index_2"].ToString();
                            recordvalutemp.index_3 = values["data"]["info"][i]["index_3"].ToString();
                            recordvalutemp.index_4 = values["data"]["info"][i]["index_4"].ToString();

                            recordvalutemp.bond_1 = values["data"]["info"][i]["bond_1"].ToString();
                            recordvalutemp.bond_2 = values["data"]["info"][i]["bond_2"].ToString();

                            recordvalutemp.futures_1 = values["data"]["info"][i]["futures_1"].ToString();
                            recordvalutemp.futures_2 = values["data"]["info"][i]["futures_2"].ToString();
                            recordvalutemp.futures_3 = values["data"]["info"][i]["futures_3"].ToString();
                            recordvalutemp.futures_4 = values["data"]["info"][i]["futures_4"].ToString();
                            recordvalutemp.futures_5 = values["data"]["info"][i]["futures_5"].ToString();
                            recordvalutemp.futures_6 = values["data"]["info"][i]["futures_6"].ToString();
                            recordvalutemp.futures_7 = values["data"]["info"][i]["futures_7"].ToString();
                            recordvalutemp.futures_8 = values["data"]["info"][i]["futures_8"].ToString();
                            recordvalutemp.futures_9 = values["data"]["info"][i]["futures_9"].ToString();

                            recordvalutemp.fund_1 = values["data"]["info"][i]["fund_1"].ToString();

                            recordvalutemp.gbsj_1 = values["data"]["info"][i]["gbsj_1"].ToString();
                            recordvalutemp.gbsj_2 = values["data"]["info"][i]["gbsj_2"].ToString();
                            recordvalutemp.gbsj_3 = values["data"]["info"][i]["gbsj_3"].ToString();
                            recordvalutemp.gbsj_4 = values["data"]["info"][i]["gbsj_4"].ToString();
                            recordvalutemp.gbsj_5 = values["data"]["info"][i]["gbsj_5"].ToString();
                            recordvalutemp.gbsj_6 = values["data"]["info"][i]["gbsj_6"].ToString();
                            recordvalutemp.gbsj_7 = values["data"]["info"][i]["gbsj_7"].ToString();
                            recordvalutemp.gbsj_8 = values["data"]["info"][i]["gbsj_8"].ToString();
                            recordvalutemp.gbsj_9 = values["data"]["info"][i]["gbsj_9"].ToString();

                            recordvalutemp.finance_1 = values["data"]["info"][i]["finance_1"].ToString();
                            recordvalutemp.finance_2 = values["data"]["info"][i]["finance_2"].ToString();
                            recordvalutemp.finance_3 = values["data"]["info"][i]["finance_3"].ToString();
                            recordvalutemp.finance_4 = values["data"]["info"][i]["finance_4"].ToString();
                            recordvalutemp.finance_5 = values["data"]["info"][i]["finance_5"].ToString();
                            recordvalutemp.finance_6 = values["data"]["info"][i]["finance_6"].ToString();
                            recordvalutemp.finance_7 = values["data"]["info"][i]["finance_7"].ToString();
                            recordvalutemp.finance_8 = values["data"]["info"][i]["finance_8"].ToString();
                            recordvalutemp.finance_9 = values["data"]["info"][i]["finance_9"].ToString();
                            recordvalutemp.finance_10 = values["data"]["info"][i]["finance_10"].ToString();
                            recordvalutemp.finance_11 = values["data"]["info"][i]["finance_11"].ToString();
                            recordvalutemp.finance_12 = values["data"]["info"][i]["finance_12"].ToString();
                            recordvalutemp.finance_13 = values["data"]["info"][i]["finance_13"].ToString();
                            recordvalutemp.finance_14 = values["data"]["info"][i]["finance_14"].ToString();
                            recordvalutemp.finance_15 = values["data"]["info"][i]["finance_15"].ToString();
                            recordvalutemp.finance_16 = values["data"]["info"][i]["finance_16"].ToString();
                            recordvalutemp.finance_17 = values["data"]["info"][i]["finance_17"].ToString();
                            recordvalutemp.finance_18 = values["data"]["info"][i]["finance_18"].ToString();
                            recordvalutemp.finance_19 = values["data"]["info"][i]["finance_19"].ToString();
                            recordvalutemp.finance_20 = values["data"]["info"][i]["finance_20"].ToString();
                            recordvalutemp.finance_21 = values["data"]["info"][i]["finance_1"].ToString();
                            recordvalutemp.finance_22 = values["data"]["info"][i]["finance_2"].ToString();
                            recordvalutemp.finance_23 = values["data"]["info"][i]["finance_3"].ToString();
                            recordvalutemp.finance_24 = values["data"]["info"][i]["finance_4"].ToString();
                            recordvalutemp.finance_25 = values["data"]["info"][i]["finance_5"].ToString();
                            recordvalutemp.finance_26 = values["data"]["info"][i]["finance_6"].ToString();


                            recordvalutemp.pzxg_1 = values["data"]["info"][i]["pzxg_1"].ToString();
                            recordvalutemp.pzxg_2 = values["data"]["info"][i]["pzxg_2"].ToString();
                            recordvalutemp.bonus_date = values["data"]["info"][i]["bonus_date"].ToString();
                            recordvalutemp.add_date = values["data"]["info"][i]["add_date"].ToString();
                            recordvalutemp.item_cate_id = values["data"]["info"][i]["item_cate_id"].ToString();
                            // Setcolor is called only after every field of the row is filled, and
                            // GetMarketInfo repeats the call after each in-place refresh. Rows
                            // with item_cate_id "1" are also added to product_list1 and rows with
                            // "2" to product_list2; any other category appears only in
                            // product_list.
                            recordvalutemp.Setcolor();

                            //根据产品类型来
                            if (recordvalutemp.item_cate_id == "1")
                            {
                                ((App)Application.Current).product_list1.Add(recordvalutemp);
                            }
                            else if (recordvalutemp.item_cate_id == "2")
                            {
                                ((App)Application.Current).product_list2.Add(recordvalutemp);
                            }

                            ((App)Application.Current).product_list.Add(recordvalutemp);

                            // The keyline holder records only the product id at this point; its
                            // trade history, time line, candle lists and web address are filled
                            // later by InitEventFuncation through the same list index.
                            keylinedatalisttemp.curr_product_id = int.Parse(str__temp);
                            //保存初始化信息
                            ((App)Application.Current).keylinedatalist.Add(keylinedatalisttemp);

                        }
                    

                   
                       // Positions are requested only after every row has parsed;
                       // getuserpositionfun returns at once when no user is logged in, and an
                       // exception it raises lands in this method's catch.
                       this.getuserpositionfun();
                       

                    }
                    else
                    {
                        // Failures of either status level are written to the console only, with no
                        // message box, and leave the existing lists as they were.
                        var showstr = values["data"]["msg"].ToString();
                       Console.WriteLine(showstr);
                    }
                }
                else
                {
                    var showstr = values["msg"].ToString();
                    Console.WriteLine(showstr);

    
                }
            }

            catch
            {
                // A record that fails to parse ends the load; the count follows the rows that
                // were added, so later walks stay inside product_list and keylinedatalist.
                (Application.Current as App).product_type_num = (Application.Current as App).product_list.Count;
            }


          

        }
        /// <summary>
        /// Builds the clock text in three parts separated by single spaces: the weekday name
        /// formatted with the zh-cn culture, the year, month and day joined by the literal 年, 月 and
        /// 日 characters, and the 24-hour time with seconds.
        /// </summary>
        public void ShowCurTimer(Object sender, EventArgs e)
        {

            Tt.Text = DateTime.Now.ToString("dddd", new CultureInfo("zh-cn"));
            Tt.Text += " ";
            Tt.Text += DateTime.Now.ToString("yyyy年MM月dd日");
            Tt.Text += " ";
            Tt.Text+=DateTime.Now.ToString("HH:mm:ss");
            
        }
        //得到、刷新当前行情列表
        public void GetMarketInfo(Object sender, EventArgs e)
        {
            // On each tick, re-reads Market.MarketList and rewrites the existing product_list rows
            // in place, rebuilds the two category lists, then, if a market view is selected and a
            // user is logged in, reloads the self-picked list. Rows are never added to or removed
            // from product_list here, so the table size set by getava_product_list_thread stays
            // fixed.
            try
            {
                var ph = new PostHelper();
                var service_uritemp = "Market.MarketList";
                if (!(Application.Current is App app))
                {
                    return;
                }
                var service_urlString = app.getip() + "service=" + service_uritemp;
                var md5_str = service_uritemp;
                md5_str = ph.getmd5(md5_str);
                var postString = new StringBuilder();
                postString.Append("sign=" + md5_str);
                var resultString = ph.PostHttp(service_urlString, postString.ToString());
                // The raw reply is checked for empty both before and after ConvertJsonString;
                // either empty result ends the tick without touching any list.
                if (resultString == "")
                {
                    return;
                }
                resultString = ph.ConvertJsonString(resultString);
                if (resultString == "")
                {
                    return;
                }
                var values = (JObject)JsonConvert.DeserializeObject(resultString);
                if (values["ret"].ToString() == "200")
                {
                    if (values["data"]["code"].ToString() == "0")
                    {
                        // product_list1 and product_list2 are emptied on each successful tick and
                        // refilled from the refreshed rows below, so they hold the same row
                        // objects as product_list.
                        in_product_num = values["data"]["info"].Count();
               
                     
                        (Application.Current as App).product_list1.Clear();
                        (Application.Current as App).product_list2.Clear();
                        // The loop stops at the shorter of the reply and product_list, e.g. 12
                        // reply rows against 10 stored rows update rows 0 to 9 and ignore the
                        // rest; rows are matched by position in the array, not by item_id.
                        for (var i = 0; i < in_product_num && i < (Application.Current as App).product_list.Count; i++)
                        {
                            (Application.Current as App).product_list[i].main_1 = (i + 1).ToString();
                            (Application.Current as App).product_list[i].main_2 = values["data"]["info"][i]["main_2"].ToString();
                            (Application.Current as App).product_list[i].main_3 = values["data"]["info"][i]["main_3"].ToString();
                            (Application.Current as App).product_list[i].main_4 = values["data"]["info"][i]["main_4"].ToString();
                            (Application.Current as App).product_list[i].main_5 = values["data"]["info"][i]["main_5"].ToString();
                            (Application.Current as App).product_list[i].main_6 = values["data"]["info"][i]["main_6"].ToString();
                            (Application.Current as App).product_list[i].main_7 = values["data"]["info"][i]["main_7"].ToString();
                            (Application.Current as App).product_list[i].main_8 = values["data"]["info"][i]["main_8"].ToString();
                            (Application.Current as App).product_list[i].main_9 = values["data"]["info"][i]["main_9"].ToString();
                            (Application.Current as App).product_list[i].main_10 = values["data"]["info"][i]["main_10"].ToString();
                            (Application.Current as App).product_list[i].main_11 = values["data"]["info"][i]["main_11"].ToString();
                            (Application.Current as App).product_list[i].main_12 = values["data"]["info"][i]["main_12"].ToString();
                            (Application.Current as App).product_list[i].main_13 = values["data"]["info"][i]["main_13"].ToString();
                            (Application.Current as App).product_list[i].main_14 = values["data"]["info"][i]["main_14"].ToString();
                            (Application.Current as App).product_list[i].main_15 = values["data"]["info"][i]["main_15"].ToString();
                            (Application.Current as App).product_list[i].main_16 = values["data"]["info"][i]["main_16"].ToString();
                            (Application.Current as App).product_list[i].main_17 = values["data"]["info"][i]["main_17"].ToString();
                            (Application.Current as App).product_list[i].main_18 = values["data"]["info"][i]["main_18"].ToString();
                            (Application.Current as App).product_list[i].main_19 = values["data"]["info"][i]["main_19"].ToString();
                            (Application.Current as App).product_list[i].main_20 = values["data"]["info"][i]["main_20"].ToString();
                            (Application.Current as App).product_list[i].main_21 = values["data"]["info"][i]["main_21"].ToString();
                            (Application.Current as App).product_list[i].main_22 = values["data"]["info"][i]["main_22"].ToString();
                            (Application.Current as App).product_list[i].main_23 = values["data"]["info"][i]["main_23"].ToString();
                            (Application.Current as App).product_list[i].main_24 = values["data"]["info"][i]["main_24"].ToString();
                            (Application.Current as App).product_list[i].main_25 = values["data"]["info"][i]["main_25"].ToString();
                            (Application.Current as App).product_list[i].main_26 = values["data"]["info"][i]["main_26"].ToString();
                            (Application.Current as App).product_list[i].main_27 = values["data"]["info"][i]["main_27"].ToString();

                            (Application.Current as App).product_list[i].extend_1 = values["data"]["info"][i]["extend_1"].ToString();
                            (Application.Current as App).product_list[i].extend_2 = values["data"]["info"][i]["extend_2"].ToString();
                            (Application.Current as App).product_list[i].extend_3 = values["data"]["info"][i]["extend_3"].ToString();
                            (Application.Current as App).product_list[i].extend_4 = values["data"]["info"][i]["extend_4"].ToString();
                            (Application.Current as App).product_list[i].extend_5 = values["data"]["info"][i]["extend_5"].ToString();
                            (Application.Current as App).product_list[i].extend_6 = values["data"]["info"][i]["extend_6"].ToString();
                            (Application.Current as App).product_list[i].extend_7 = values["data"]["info"][i]["extend_7"].ToString();
                            (Application.Current as App).product_list[i].extend_8 = values["data"]["info"][i]["extend_8"].ToString();
                            (Application.Current as App).product_list[i].extend_9 = values["data"]["info"][i]["extend_9"].ToString();
                            (Application.Current as App).product_list[i].extend_10 = values["data"]["info"][i]["extend_10"].ToString();
                            (Application.Current as App).product_list[i].extend_11 = values["data"]["info"][i]["extend_11"].ToString();
                            (Application.Current as App).product_list[i].extend_12 = values["data"]["info"][i]["extend_12"].ToString();
                            (Application.Current as App).product_list[i].extend_13 = values["data"]["info"][i]["extend_13"].ToString();
                            (Application.Current as App).product_list[i].extend_14 = values["data"]["info"][i]["extend_14"].ToString();
                            (Application.Current as App).product_list[i].extend_15 = values["data"]["info"][i]["extend_15"].ToString();
                            (Application.Current as App).product_list[i].extend_16 = values["data"]["info"][i]["extend_16"].ToString();
                            (Application.Current as App).product_list[i].extend_17 = values["data"]["info"][i]["extend_17"].ToString();
                            (Application.Current as App).product_list[i].extend_18 = values["data"]["info"][i]["extend_18"].ToString();
                            (Application.Current as App).product_list[i].extend_19 = values["data"]["info"][i]["extend_19"].ToString();
                            (Application.Current as App).product_list[i].extend_20 = values["data"]["info"][i]["extend_20"].ToString();
                            (Application.Current as App).product_list[i].extend_21 = values["data"]["info"][i]["extend_21"].ToString();
                            (Application.Current as App).product_list[i].extend_22 = values["data"]["info"][i]["extend_22"].ToString();
                            (Application.Current as App).product_list[i].extend_23 = values["data"]["info"][i]["extend_23"].ToString();
                            (Application.Current as App).product_list[i].extend_24 = values["data"]["info"][i]["extend_24"].ToString();
                            (Application.Current as App).product_list[i].extend_25 = values["data"]["info"][i]["extend_25"].ToString();
                            (Application.Current as App).product_list[i].extend_26 = values["data"]["info"][i]["extend_26"].ToString();
                            (Application.Current as App).product_list[i].extend_27 = values["data"]["info"][i]["extend_27"].ToString() + "万";
                            (Application.Current as App).product_list[i].extend_28 = values["data"]["info"][i]["extend_28"].ToString();

                            (Application.Current as App).product_list[i].index_1 = values["data"]["info"][i]["index_1"].ToString();
                            (Application.Current as App).product_list[i].index_2 = values["data"]["info"][i]["index_2"].ToString();
                            (Application.Current as App).product_list[i].index_3 = values["data"]["info"][i]["index_3"].ToString();
                            (Application.Current as App).product_list[i].index_4 = values["data"]["info"][i]["index_4"].ToString();

                            (Application.Current as App).product_list[i].bond_1 = values["data"]["info"][i]["bond_1"].ToString();
                            (Application.Current as App).product_list[i].bond_2 = values["data"]["info"][i]["bond_2"].ToString();

                            (Application.Current as App).product_list[i].futures_1 = values["data"]["info"][i]["futures_1"].ToString();
                            (Application.Current as App).product_list[i].futures_2 = values["data"]["info"][i]["futures_2"].ToString();
                            (Application.Current as App).product_list[i].futures_3 = values["data"]["info"][i]["futures_3"].ToString();
                            (Application.Current as App).product_list[i].futures_4 = values["data"]["info"][i]["futures_4"].ToString();
                            (Application.Current as App).product_list[i].futures_5 = values["data"]["info"][i]["futures_5"].ToString();
                            (Application.Current as App).product_list[i].futures_6 = values["data"]["info"][i]["futures_6"].ToString();
                            (Application.Current as App).product_list[i].futures_7 = values["data"]["info"][i]["futures_7"].ToString();
                            (Application.Current as App).product_list[i].futures_8 = values["data"]["info"][i]["futures_8"].ToString();
                            (Application.Current as App).product_list[i].futures_9 = values["data"]["info"][i]["futures_9"].ToString();

                            (Application.Current as App).product_list[i].fund_1 = values["data"]["info"][i]["fund_1"].ToString();

                            (Application.Current as App).product_list[i].gbsj_1 = values["data"]["info"][i]["gbsj_1"].ToString();
                            (Application.Current as App).product_list[i].gbsj_2 = values["data"]["info"][i]["gbsj_2"].ToString();
                            (Application.Current as App).product_list[i].gbsj_3 = values["data"]["info"][i]["gbsj_3"].ToString();
                            (Application.Current as App).product_list[i].gbsj_4 = values["data"]["info"][i]["gbsj_4"].ToString();
                            (Application.Current as App).product_list[i].gbsj_5 = values["data"]["info"][i]["gbsj_5"].ToString();
                            (Application.Current as App).product_list[i].gbsj_6 = values["data"]["info"][i]["gbsj_6"].ToString();
                            (Application.Current as App).product_list[i].gbsj_7 = values["data"]["info"][i]["gbsj_7"].ToString();
                            (Application.Current as App).product_list[i].gbsj_8 = values["data"]["info"][i]["gbsj_8"].ToString();
                            (Application.Current as App).product_list[i].gbsj_9 = values["data"]["info"][i]["gbsj_9"].ToString();

                            (Application.Current as App).product_list[i].finance_1 = values["data"]["info"][i]["finance_1"].ToString();
                            (Application.Current as App).product_list[i].finance_2 = values["data"]["info"][i]["finance_2"].ToString();
                            (Application.Current as App).product_list[i].finance_3 = values["data"]["info"][i]["finance_3"].ToString();
                            (Application.Current as App).product_list[i].finance_4 = values["data"]["info"][i]["finance_4"].ToString();
                            (Application.Current as App).product_list[i].finance_5 = values["data"]["info"][i]["finance_5"].ToString();
                            (Application.Current as App).product_list[i].finance_6 = values["data"]["info"][i]["finance_6"].ToString();
                            (Application.Current as App).product_list[i].finance_7 = values["data"]["info"][i]["finance_7"].ToString();
                            (Application.Current as App).product_list[i].finance_8 = values["data"]["info"][i]["finance_8"].ToString();
                            (Application.Current as App).product_list[i].finance_9 = values["data"]["info"][i]["finance_9"].ToString();
                            (Application.Current as App).product_list[i].finance_10 = values["data"]["info"][i]["finance_10"].ToString();
                            (Application.Current as App).product_list[i].finance_11 = values["data"]["info"][i]["finance_11"].ToString();
                            (Application.Current as App).product_list[i].finance_12 = values["data"]["info"][i]["finance_12"].ToString();
                            (Application.Current as App).product_list[i].finance_13 = values["data"]["info"][i]["finance_13"].ToString();
                            (Application.Current as App).product_list[i].finance_14 = values["data"]["info"][i]["finance_14"].ToString();
                            (Application.Current as App).product_list[i].finance_15 = values["data"]["info"][i]["finance_15"].ToString();
                            (Application.Current as App).product_list[i].finance_16 = values["data"]["info"][i]["finance_16"].ToString();
                            (Application.Current as App).product_list[i].finance_17 = values["data"]["info"][i]["finance_17"].ToString();
                            (Application.Current as App).product_list[i].finance_18 = values["data"]["info"][i]["finance_18"].ToString();
                            (Application.Current as App).product_list[i].finance_19 = values["data"]["info"][i]["finance_19"].ToString();
                            (Application.Current as App).product_list[i].finance_20 = values["data"]["info"][i]["finance_20"].ToString();
                            (Application.Current as App).product_list[i].finance_21 = values["data"]["info"][i]["finance_1"].ToString();
                            (Application.Current as App).product_list[i].finance_22 = values["data"]["info"][i]["finance_2"].ToString();
                            (Application.Current as App).product_list[i].finance_23 = values["data"]["info"][i]["finance_3"].ToString();
                            (Application.Current as App).product_list[i].finance_24 = values["data"]["info"][i]["finance_4"].ToString();
                            (Application.Current as App).product_list[i].finance_25 = values["data"]["info"][i]["finance_5"].ToString();
                            (Application.Current as App).product_list[i].finance_26 = values["data"]["info"][i]["finance_6"].ToString();


                            (Application.Current as App).product_list[i].pzxg_1 = values["data"]["info"][i]["pzxg_1"].ToString();
                            (Application.Current as App).product_list[i].pzxg_2 = values["data"]["info"][i]["pzxg_2"].ToString();
                            (Application.Current as App).product_list[i].bonus_date = values["data"]["info"][i]["bonus_date"].ToString();
                            (Application.Current as App).product_list[i].add_date = values["data"]["info"][i]["add_date"].ToString();
                            (Application.Current as App).product_list[i].item_cate_id = values["data"]["info"][i]["item_cate_id"].ToString();
                            (Application.Current as App).product_list[i].Setcolor();

                            // Each refreshed row is re-added to its category list; because both
                            // category lists were emptied above, a row whose item_cate_id changes
                            // moves to the other list on this tick.
                            if ((Application.Current as App).product_list[i].item_cate_id == "1")
                            {
                                ((App)Application.Current).product_list1.Add((Application.Current as App).product_list[i]);
                            }
                            else if ((Application.Current as App).product_list[i].item_cate_id == "2")
                            {
                                ((App)Application.Current).product_list2.Add((Application.Current as App).product_list[i]);
                            }

                        }
                     
                    }
                    else
                    {
                        // The poll waits while the box is open, so a lasting refusal shows one box
                        // at a time instead of one per tick.
                        ShowMarketinfo.Stop();
                        MessageBox.Show(values["data"]["msg"].ToString());
                        ShowMarketinfo.Start();
                    }
                }
                else
                {
                    ShowMarketinfo.Stop();
                    MessageBox.Show(values["msg"].ToString());
                    ShowMarketinfo.Start();
                }


                // Reached after either status branch above, including after a market error box has
                // been closed. informationorkeyvalue_num is 1 only while RadioButton_Checked_1 or
                // RadioButton_Checked_2 was the last choice, and 0 after RadioButton_Checked.
                if ((Application.Current as App).informationorkeyvalue_num > 0)
                {
                    //刷新自选

                   if (!((App)Application.Current).IsUserLogin)
                    {
                        // Returning here only skips the self-picked refresh; the market rows above
                        // have already been updated on this tick.
                        return;
                    }



                   
                    var selfpicking_ph = new PostHelper();
                    var service_selfstorage_uritemp = "Optional.ListAll";
                    var tokenstring = ((App)Application.Current).token;
                    var userstring = ((App)Application.Current).user_id;
                    var service_selfstorage_urlString = ((App)Application.Current).getip() + "service=" + service_selfstorage_uritemp;
                    Console.WriteLine("大盘行情:" + service_selfstorage_urlString);
                    // Requests tied to a user sign the service name followed by token and then
                    // user_id, in that order, and also send user_id and token as separate form
                    // fields.
                    var md5_self_pickingstr = service_selfstorage_uritemp + tokenstring + userstring;
                    md5_self_pickingstr = selfpicking_ph.getmd5(md5_self_pickingstr);
                    var postSelfpickingString = new StringBuilder();
                    postSelfpickingString.Append("sign=" + md5_self_pickingstr);
                    postSelfpickingString.Append("&user_id=" + userstring);
                    postSelfpickingString.Append("&token=" + tokenstring);
                    var resultselfpickingString = selfpicking_ph.PostHttp(service_selfstorage_urlString, postSelfpickingString.ToString());
                    resultselfpickingString = selfpicking_ph.ConvertJsonString(resultselfpickingString);
                    if (resultselfpickingString == "")
                    {
                        return;
                    }
                    var selfpickingvalues = (JObject)JsonConvert.DeserializeObject(resultselfpickingString);
                    var resultstring = selfpickingvalues["ret"].ToString();
                    if (resultstring == "200")
                    {
                        if (selfpickingvalues["data"]["code"].ToString() == "0")
                        {
                            ((App)Application.Current).product_self_picking_list.Clear();
                            // The self-picked list is cleared only after a fully successful reply,
                            // so a failed tick keeps the previous entries in place.
                            var count = selfpickingvalues["data"]["data"].Count();

                            for (int i = 0; i < count; i++)
                            {
                                var selfpickingtemp = new SybeLio.useclass.Self_Picking();
                                var id_string = selfpickingvalues["data"]["data"][i]["id"].ToString();
                                var item_id_string = selfpickingvalues["data"]["data"][i]["item_id"].ToString();
                                var item_id_show_strting = selfpickingvalues["data"]["data"][i]["item_id_show"].ToString();
                                var item_name_string = selfpickingvalues["data"]["data"][i]["item_name"].ToString();
                                var last_price_string = selfpickingvalues["data"]["data"][i]["last_price"].ToString();
                                var up_limit_string = selfpickingvalues["data"]["data"][i]["up_limit"].ToString();
                                var up_limit_per_string = selfpickingvalues["data"]["data"][i]["up_limit_per"].ToString();
                                var total_string = selfpickingvalues["data"]["data"][i]["total"].ToString();

                                selfpickingtemp.self_picking_id = id_string;
                                selfpickingtemp.item_id = item_id_string;
                                selfpickingtemp.item_name = item_name_string;
                                selfpickingtemp.last_price = last_price_string;
                                selfpickingtemp.total = total_string;
                                selfpickingtemp.up_limit = up_limit_string;
                                selfpickingtemp.up_limit_per = up_limit_per_string;
                                selfpickingtemp.item_id_show = item_id_show_strting;
                                // Colors are copied from the product_list row whose main_3 equals
                                // item_id_show. The inner loop does not stop at a match, so with
                                // duplicate codes the last matching row wins, and with no match
                                // the two color properties keep the values Self_Picking starts
                                // with.
                                var listcount = ((App)Application.Current).product_list.Count;
                                for (int j = 0; j < listcount; j++)
                                {
                                    if (item_id_show_strting == ((App)Application.Current).product_list[j].main_3)
                                    {
                                        selfpickingtemp.last_pricecolor = ((App)Application.Current).product_list[j].main_9color;
                                        selfpickingtemp.up_limit_percolor = ((App)Application.Current).product_list[j].main_22color;
                                    }
                                }
                                ((App)Application.Current).product_self_picking_list.Add(selfpickingtemp);
                            }
                        }
                    }else if (resultstring == "401")
                    {
                        ((App)Application.Current).IsUserLogin = false;
                        ((App)Application.Current).token = "";
                        // A 401 status ends the session: the flags are reset just above, and an
                        // open trading panel is collapsed together with the row definition that
                        // sell_btn_fast1_Click appended when it opened the panel.
                        if (tradinggrid.Visibility != Visibility.Collapsed)
                        {
                            showgrid.RowDefinitions.RemoveAt(1);
                            tradinggrid.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        ShowMarketinfo.Stop();
                        MessageBox.Show(selfpickingvalues["msg"].ToString());
                        ShowMarketinfo.Start();
                    }


                }
               
                


            }
            catch
            {

            }
        }

        public void getselfpickinglistfun()
        {
            // Same request, signing and parsing as the self-picked refresh in GetMarketInfo, but
            // without the color lookup against product_list and without the 401 handling; any
            // status other than 200 is ignored.
            try
            {
                if (!((App)Application.Current).IsUserLogin)
                {
                    return;
                }

                var ph = new PostHelper();
                var service_selfstorage_uritemp = "Optional.ListAll";
                var tokenstring = ((App)Application.Current).token;
                var userstring = ((App)Application.Current).user_id;
                var service_selfstorage_urlString = ((App)Application.Current).getip() + "service=" + service_selfstorage_uritemp;
                Console.WriteLine("大盘行情:" + service_selfstorage_urlString);
                var md5_self_pickingstr = service_selfstorage_uritemp + tokenstring + userstring;
                md5_self_pickingstr = ph.getmd5(md5_self_pickingstr);
                var postSelfpickingString = new StringBuilder();
                postSelfpickingString.Append("sign=" + md5_self_pickingstr);
                postSelfpickingString.Append("&user_id=" + userstring);
                postSelfpickingString.Append("&token=" + tokenstring);
                var resultselfpickingString = ph.PostHttp(service_selfstorage_urlString, postSelfpickingString.ToString());
                resultselfpickingString = ph.ConvertJsonString(resultselfpickingString);
                if (resultselfpickingString == "")
                {
                    return;
                }
                Console.Write(resultselfpickingString);
                var selfpickingvalues = (JObject)JsonConvert.DeserializeObject(resultselfpickingString);
                var resultstring = selfpickingvalues["ret"].ToString();
                if (resultstring == "200")
                {
                    if (selfpickingvalues["data"]["code"].ToString() == "0")
                    {
                        ((App)Application.Current).product_self_picking_list.Clear();
                        var count = selfpickingvalues["data"]["data"].Count();

                        for (int i = 0; i < count; i++)
                        {
                            var selfpickingtemp = new SybeLio.useclass.Self_Picking();
                            var id_string = selfpickingvalues["data"]["data"][i]["id"].ToString();
                            var item_id_string = selfpickingvalues["data"]["data"][i]["item_id"].ToString();
                            var item_id_show_strting = selfpickingvalues["data"]["data"][i]["item_id_show"].ToString();
                            var item_name_string = selfpickingvalues["data"]["data"][i]["item_name"].ToString();
                            var last_price_string = selfpickingvalues["data"]["data"][i]["last_price"].ToString();
                            var up_limit_string = selfpickingvalues["data"]["data"][i]["up_limit"].ToString();
                            var up_limit_per_string = selfpickingvalues["data"]["data"][i]["up_limit_per"].ToString();
                            var total_string = selfpickingvalues["data"]["data"][i]["total"].ToString();

                            selfpickingtemp.self_picking_id = id_string;
                            selfpickingtemp.item_id = item_id_string;
                            selfpickingtemp.item_name = item_name_string;
                            selfpickingtemp.last_price = last_price_string;
                            selfpickingtemp.total = total_string;
                            selfpickingtemp.up_limit = up_limit_string;
                            selfpickingtemp.up_limit_per = up_limit_per_string;
                         selfpickingtemp.item_id_show = item_id_show_strting;
                            ((App)Application.Current).product_self_picking_list.Add(selfpickingtemp);
                        }
                    }
                }
            }
            catch
            {
            }

        }


        public void getuserinformationfun()
        {
            // Loads the logged-in user's profile into App.usermessage; InitEventFuncation queues
            // it after the product data, and it returns at once when no user is logged in.
            try
            {
                if (!((App)Application.Current).IsUserLogin)
                {
                    return;
                }

                var ph = new PostHelper();
                var service_userinformation_uritemp = "Members.GetInfo";
                var tokenstring = ((App)Application.Current).token;
                var userstring = ((App)Application.Current).user_id;
                var service_userinformation_urlString = ((App)Application.Current).getip() + "service=" + service_userinformation_uritemp;
                var md5_information_str = service_userinformation_uritemp + tokenstring + userstring;
                md5_information_str = ph.getmd5(md5_information_str);
                var postuserinformationString = new StringBuilder();
                postuserinformationString.Append("sign=" + md5_information_str);
                postuserinformationString.Append("&user_id=" + userstring);
                postuserinformationString.Append("&token=" + tokenstring);
                var userinfomationresult = ph.PostHttp(service_userinformation_urlString, postuserinformationString.ToString());
                userinfomationresult = ph.ConvertJsonString(userinfomationresult);
                if (userinfomationresult == "")
                {
                    return;
                }
                Console.Write(userinfomationresult);
                var userinformationvalues = (JObject)JsonConvert.DeserializeObject(userinfomationresult);
                string resultstring = userinformationvalues["ret"].ToString();
                if (resultstring == "200")
                {
                    // Two fields change names on the way in: open_bank_name goes to bank_type and
                    // card_no goes to bank_id. Fields are assigned one at a time, so a missing key
                    // part-way through leaves the earlier fields updated and the later ones with
                    // their old values.
                    if (userinformationvalues["data"]["code"].ToString() == "0")
                    {
                        ((App)Application.Current).usermessage.address = userinformationvalues["data"]["info"]["address"].ToString();
                        ((App)Application.Current).usermessage.realname = userinformationvalues["data"]["info"]["realname"].ToString();
                        ((App)Application.Current).usermessage.mobile = userinformationvalues["data"]["info"]["mobile"].ToString();
                        ((App)Application.Current).usermessage.phone = userinformationvalues["data"]["info"]["phone"].ToString();
                        ((App)Application.Current).usermessage.email = userinformationvalues["data"]["info"]["email"].ToString();
                        ((App)Application.Current).usermessage.id_no = userinformationvalues["data"]["info"]["id_no"].ToString();
                        ((App)Application.Current).usermessage.id_addr = userinformationvalues["data"]["info"]["id_addr"].ToString();
                        ((App)Application.Current).usermessage.is_update = userinformationvalues["data"]["info"]["is_update"].ToString();
                        ((App)Application.Current).usermessage.bank_type = userinformationvalues["data"]["info"]["open_bank_name"].ToString();
                        ((App)Application.Current).usermessage.bank_id = userinformationvalues["data"]["info"]["card_no"].ToString();
                      }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns a Unix time given as whole seconds in text into a local DateTime. Appending seven
        /// zeros multiplies by 10,000,000, the number of 100-nanosecond ticks in a second, so "60"
        /// becomes 600000000 ticks, one minute after the origin. The input must be a plain integer
        /// string: a decimal point or letters make long.Parse throw, and any stamp above
        /// 922337203685 overflows long once the zeros are added.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {

            // The sum is taken in UTC and converted to local time, so each stamp gets the offset
            // of its own date.
            DateTime origin_time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return origin_time.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// Appends one product's recent trades to keylinelist.trad_historylist. The sign is built
        /// from by_limit, the item id, last_id and the service name in that order, e.g. item 7
        /// gives getmd5 of "1720Market.History". There is no try block here, so a value that fails
        /// to parse propagates to the caller.
        /// </summary>
        public void gettradhistorylist(SybeLio.model.All_Message_With_Keyline keylinelist, int inproductid)
        {

            var ph = new PostHelper();
            var service_uritemp = "Market.History";
            var service_urlString = ((App)App.Current).getip() + "service=" + service_uritemp;
            var by_limit_string = "1";
            var last_id_string = "20";
            var md5_str = by_limit_string + inproductid.ToString() + last_id_string + service_uritemp;
            md5_str = ph.getmd5(md5_str);
            var postString = new StringBuilder();
            postString.Append("sign=" + md5_str);
            postString.Append("&item_id=" + inproductid.ToString());
            postString.Append("&by_limit=" + by_limit_string);
            postString.Append("&last_id=" + last_id_string);
            var resultString = ph.PostHttp(service_urlString, postString.ToString());
            resultString = ph.ConvertJsonString(resultString);
            if (resultString == "")
            {
                return;
            }
            var values = (JObject)JsonConvert.DeserializeObject(resultString);
            if (values["ret"].ToString() == "200")
            {
                if (values["data"]["code"].ToString() == "0")
                {
                    // Rows are appended to trad_historylist without clearing it first, so another
                    // call for the same product adds the reply after the rows already there.
                    var count = values["data"]["info"].Count();
                    for (int i = 0; i < count; i++)
                    {
                        var tread_history = new SybeLio.useclass.Market_History();
                        string trade_price_string = values["data"]["info"][i]["trade_price"].ToString();
                        string trade_amount_string = values["data"]["info"][i]["trade_amount"].ToString();
                        string trade_time_string = values["data"]["info"][i]["trade_time"].ToString();
                       
                        var flag = int.Parse(values["data"]["info"][i]["flag"].ToString());
                        // Only the hour and minute of the local trade time are kept, both
                        // zero-padded, e.g. 9:05 becomes "09:05"; the stamp is converted twice,
                        // once for each part.
                        tread_history.trade_time = StampToDateTime(trade_time_string).Hour.ToString("00")+ ":" + StampToDateTime(trade_time_string).Minute.ToString("00");
                        tread_history.trade_price = trade_price_string;
                        tread_history.trade_amount = trade_amount_string;
                        tread_history.flag = flag;
                        // flag 1 gets the red brush (255, 82, 80); every other value, including 0
                        // and negatives, gets the green brush (0, 249, 132). flag must be an
                        // integer string or int.Parse above throws.
                        if (flag == 1)
                        {
                            tread_history.textcolor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 82, 80));
                        }
                        else
                        {
                            tread_history.textcolor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 249, 132));
                        }

                        //添加
                        keylinelist.trad_historylist.Add(tread_history);

                    }
                }
                else
                {

                    // Errors from this service appear as blocking message boxes; because
                    // InitEventFuncation calls this once per product, a service refusing every
                    // product shows one box per product.
                    var showstr = values["data"]["msg"].ToString();
                    MessageBox.Show(showstr);
                }
            }
            else
            {
                var showstr = values["msg"].ToString();
                MessageBox.Show(showstr);


            }


        }

        //得到小时线
        public void gethourlinedatalist(SybeLio.model.All_Message_With_Keyline keylinelist, int inproductid)
        {
            // Fills the time-line points for one product; the sign covers the item id followed by
            // the service name.
            var ph = new PostHelper();
            var service_uritemp = "Lines.TimeLine";
            var service_urlString = ((App)App.Current).getip() + "service=" + service_uritemp;

            var md5_str = inproductid.ToString() + service_uritemp;
            md5_str = ph.getmd5(md5_str);
            var postString = new StringBuilder();
            postString.Append("sign=" + md5_str);
            postString.Append("&item_id="+inproductid.ToString());
            var resultString = ph.PostHttp(service_urlString, postString.ToString());
            resultString = ph.ConvertJsonString(resultString);
            if (resultString == "")
            {
                return;
            }
                 Console.Write(resultString);
            var values = (JObject)JsonConvert.DeserializeObject(resultString);
            if (values["ret"].ToString() == "200")
            {
                if (values["data"]["code"].ToString() == "0")
                {
                    var count = values["data"]["info"].Count();
                    // Only points past those already held are added: with 10 stored and 12
                    // returned, indices 10 and 11 are appended; with 12 or more stored, nothing is
                    // added. This depends on the reply listing points in the same order on every
                    // call.
                    var totalnum = keylinelist.hourrlinecloumnvalueList.Count;
                    if (totalnum<count) {
                        for (var i = totalnum; i < count; i++)
                        {
                            var tempvalue = new SybeLio.model.date_value();
                            string time_string = values["data"]["info"][i]["time"].ToString();
                            string vol_string = values["data"]["info"][i]["vol"].ToString();
                            string avg_price_string = values["data"]["info"][i]["avg_price"].ToString();
                            string price_string = values["data"]["info"][i]["price"].ToString();
                            string updown_string = values["data"]["info"][i]["updown"].ToString();
                            string updown_point_string = values["data"]["info"][i]["updown_point"].ToString();

                        
                            // price and avg_price go through float.Parse and vol through
                            // int.Parse; an empty or non-numeric value throws, and with no try
                            // here the points added before it stay in the list.
                            var price_value = float.Parse(price_string);
                            var avg_price_value = float.Parse(avg_price_string);
                            tempvalue.time = StampToDateTime(time_string);
                            tempvalue.value = price_value;
                            tempvalue.avgvalue = avg_price_value;
                            tempvalue.vol =  int.Parse(vol_string);
                            keylinelist.hourrlinecloumnvalueList.Add(tempvalue);
                              
                        }
                    }
                }
                else
                {    
                    var showstr = values["data"]["msg"].ToString();
                    MessageBox.Show(showstr);
                }
            }
            else
            {
                var showstr = values["msg"].ToString();
                MessageBox.Show(showstr);


            }

        }

        //得到当前持仓
        
        public void getuserpositionfun()
        {

            // Loads the user's holdings and account totals into App.userpositionmessage; returns
            // at once when no user is logged in.
            if (!((App)Application.Current).IsUserLogin)
            {
                return;
            }

            var ph = new PostHelper();
            var service_market_value_uritemp = "Assets.UserItemStorage";
            var service_market_value_urlString = ((App)Application.Current).getip() + "service=" + service_market_value_uritemp;
            var userstring = ((App)Application.Current).user_id;

            // Signed over the service name, the token and user_id in that order.
            var md5_market_value_str = service_market_value_uritemp + ((App)Application.Current).token + userstring;


            md5_market_value_str = ph.getmd5(md5_market_value_str);
            var postmarket_valueString = new StringBuilder();
            Console.WriteLine(md5_market_value_str);
            postmarket_valueString.Append("sign=" + md5_market_value_str);

            postmarket_valueString.Append("&user_id=" + userstring);
            postmarket_valueString.Append("&token=" + ((App)Application.Current).token);
            var marketresultString = ph.PostHttp(service_market_value_urlString, postmarket_valueString.ToString());
            marketresultString = ph.ConvertJsonString(marketresultString);
            if (marketresultString == "")
            {
                return;
            }
            
            var marketvalues = (JObject)JsonConvert.DeserializeObject(marketresultString);
            if (marketvalues["ret"].ToString() == "200")
            {
                if (marketvalues["data"]["code"].ToString() == "0")
                {
                    var countposition = marketvalues["data"]["data"].Count();
                    // The five account totals are read into locals before the loop but stored in
                    // App only after it, so a holding that fails to parse leaves the totals from
                    // the previous call in place.
                    var total_assets_string = marketvalues["data"]["total_assets"].ToString();
                    var market_value_string = marketvalues["data"]["market_value"].ToString();
                    var fund_string = marketvalues["data"]["fund"].ToString();
                    var cash_string = marketvalues["data"]["cash"].ToString();
                    var balance_string = marketvalues["data"]["balance"].ToString();
                    // Each holding is appended to userpositionmessage.product without clearing it
                    // first, so repeated calls add the holdings again after the existing ones.
                    for (var i = 0; i < countposition; i++)
                    {
                        var userpositiontemp = new SybeLio.useclass.userpositionproduct();
                        var temp_item_id = marketvalues["data"]["data"][i]["item_id"].ToString();
                        var temp_item_name = marketvalues["data"]["data"][i]["item_name"].ToString();
                        var temp_item_id_show = marketvalues["data"]["data"][i]["item_id_show"].ToString();
                        var temp_price = marketvalues["data"]["data"][i]["price"].ToString();
                        var temp_current_price = marketvalues["data"]["data"][i]["current_price"].ToString();
                        var temp_amount = marketvalues["data"]["data"][i]["amount"].ToString();
                        var temp_remain = marketvalues["data"]["data"][i]["remain"].ToString();
                        var temp_market_value = marketvalues["data"]["data"][i]["market_value"].ToString();
                        userpositiontemp.item_id = temp_item_id;
                        userpositiontemp.item_show_id = temp_item_id_show;
                        userpositiontemp.str_amount = temp_amount;
                      
                        userpositiontemp.str_datamarket_value = temp_market_value;
                        userpositiontemp.str_current_price = temp_current_price;
                       // str_remain holds amount minus the reply's remain value, e.g. amount 500
                       // and remain 200 give "300"; both must be integer strings or int.Parse
                       // throws.
                       userpositiontemp.str_remain = ((int.Parse(temp_amount)) - (int.Parse(temp_remain))).ToString();
                        userpositiontemp.item_name = temp_item_name;
                        userpositiontemp.str_price = temp_price;
                        (Application.Current as App).userpositionmessage.product.Add(userpositiontemp);
                    }
                    ((App)Application.Current).userpositionmessage.total_assets = total_assets_string;
                    ((App)Application.Current).userpositionmessage.market_value = market_value_string;
                    ((App)Application.Current).userpositionmessage.fund = fund_string;
                    ((App)Application.Current).userpositionmessage.cash = cash_string;
                    ((App)Application.Current).userpositionmessage.balance = balance_string;
                
                }
                else
                {
                    var showstr = marketvalues["data"]["msg"].ToString();
                  MessageBox.Show(showstr);
                }
            }
            else
            {
                var showstr = marketvalues["msg"].ToString();
                MessageBox.Show(showstr);


            }




        }
 

        //获得日k线
        public void getdaylinedatalist(SybeLio.model.All_Message_With_Keyline keylinelist, int inproductid)
        {
            // Fetches eleven candle series, one post for each line_type from 1 to 11, and appends
            // each series to the matching daylinelist1 to daylinelist11. A single try wraps the
            // whole loop, so a candle that fails to parse ends the method and skips every later
            // line type.
            try {
                for (var indextemp = 1; indextemp < 12; indextemp++) {
                var ph = new PostHelper();
                    var service_uritemp = "Lines.KLine";
                    var service_urlString = ((App)App.Current).getip() + "service=" + service_uritemp;
                    // The sign covers the item id, the line type and the service name in that
                    // order, e.g. item 7 and line type 3 give getmd5 of "73Lines.KLine".
                    var md5_str = inproductid.ToString() + indextemp.ToString() + service_uritemp;
                    md5_str = ph.getmd5(md5_str);
                var postString = new StringBuilder();
                postString.Append("sign=" + md5_str);
                postString.Append("&item_id=" + inproductid.ToString());
                    postString.Append("&line_type=" + indextemp.ToString());
                    var resultString = ph.PostHttp(service_urlString, postString.ToString());
                    // An empty raw reply returns from the whole method, not just from this line
                    // type, so no later line types are requested.
                    if (resultString == "")
                    {
                        return;
                    }
                    resultString = ph.ConvertJsonString(resultString);
                    var values = (JObject)JsonConvert.DeserializeObject(resultString);
                if (values["ret"].ToString() == "200")
                {
                    if (values["data"]["code"].ToString() == "0")
                    {
                        var count = values["data"]["info"].Count();
                            // The info array is walked from its last entry down to its first, so
                            // the last entry in the reply becomes the first candle added to the
                            // list.
                            for (var i = count-1; i >=0; i--)
                            {
                                // open_price and min_price default to 0 when the reply gives an
                                // empty string; close_price, max_price, dealed_value and
                                // dealed_amount have no such guard and must parse.
                                double open_price_double = 0;
                                double min_price_double = 0;
                            CandleStickViewModel candleasking = new CandleStickViewModel();
                                if (values["data"]["info"][i]["open_price"].ToString() != "") {
                                    open_price_double = double.Parse(values["data"]["info"][i]["open_price"].ToString());
                                }
                                
                                double close_price_double = double.Parse(values["data"]["info"][i]["close_price"].ToString());
                                double max_price_double = double.Parse(values["data"]["info"][i]["max_price"].ToString());
                                if(values["data"]["info"][i]["min_price"].ToString()!=""){ 
                                    min_price_double = double.Parse(values["data"]["info"][i]["min_price"].ToString());
                                }

                                double dealed_value_double = double.Parse(values["data"]["info"][i]["dealed_value"].ToString());
                                int dealed_amount_int = int.Parse(values["data"]["info"][i]["dealed_amount"].ToString());
                                var add_time_string = values["data"]["info"][i]["add_time"].ToString();
                                var updown_point_string = values["data"]["info"][i]["updown_point"].ToString();
                                var swing_point_string = values["data"]["info"][i]["swing_point"].ToString();
                                var change_point_string = values["data"]["info"][i]["change_point"].ToString();

                                candleasking.High = max_price_double;
                                candleasking.Low = min_price_double;
                                candleasking.Open = open_price_double;
                                candleasking.Close = close_price_double;
                                candleasking.Volume = dealed_amount_int;
                                candleasking.Date = StampToDateTime(add_time_string);
                                // Red when the close is above the open and green otherwise, equal
                                // prices included; a high-low range below 0.01 then overrides
                                // both, e.g. high 10.005 and low 10.000 give 0.005 and the
                                // AliceBlue brush.
                                candleasking.CandleColor = (candleasking.Open < candleasking.Close) ?  new SolidColorBrush(System.Windows.Media.Colors.Red) :
                                       new SolidColorBrush(System.Windows.Media.Colors.Green);
                                if (max_price_double - min_price_double < 0.01f){
                                    candleasking.CandleColor = new SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
                                }
                                // Each candle goes to the list numbered like its line type; the
                                // default branch is never reached because the loop only produces
                                // values 1 to 11.
                                switch (indextemp) {
                                    case 1:
                                        keylinelist.daylinelist1.Add(candleasking);
                                        break;
                                    case 2:
                                        keylinelist.daylinelist2.Add(candleasking);
                                        break;
                                    case 3:
                                        keylinelist.daylinelist3.Add(candleasking);
                                        break;
                                    case 4:
                                        keylinelist.daylinelist4.Add(candleasking);
                                        break;
                                    case 5:
                                        keylinelist.daylinelist5.Add(candleasking);
                                        break;
                                    case 6:
                                        keylinelist.daylinelist6.Add(candleasking);
                                        break;
                                    case 7:
                                        keylinelist.daylinelist7.Add(candleasking);
                                        break;
                                    case 8:
                                        keylinelist.daylinelist8.Add(candleasking);
                                        break;
                                    case 9:
                                        keylinelist.daylinelist9.Add(candleasking);
                                        break;
                                    case 10:
                                        keylinelist.daylinelist10.Add(candleasking);
                                        break;
                                    case 11:
                                        keylinelist.daylinelist11.Add(candleasking);
                                        break;
                                    default:
                                        break;
                                }
                            
                                }
                    }
                }

                }
            }
            catch
            {

            }


        }
        

        /// <summary>
        /// Loads per-product detail data: for each index below product_type_num it pairs
        /// product_list[i] with keylinedatalist[i] and makes one history, one time-line, eleven
        /// candle and one detail request, 14 posts per product, e.g. 70 for five products, all on
        /// the dispatcher thread. Afterwards, when a user is logged in, it queues the self-picked
        /// list and profile loads.
        /// </summary>
        public void InitEventFuncation()
        {

            // The bound comes from getava_product_list_thread; product_list and keylinedatalist
            // must each hold at least this many entries for the indexers below.
            var productnum = (Application.Current as App).product_type_num;



            for (var i = 0; i < productnum; i++)
            {

                var item_id = int.Parse((Application.Current as App).product_list[i].item_id);
                gettradhistorylist((Application.Current as App).keylinedatalist[i], item_id);
                gethourlinedatalist((Application.Current as App).keylinedatalist[i], item_id);

                getdaylinedatalist((Application.Current as App).keylinedatalist[i], item_id);

                getava_all_webstring((Application.Current as App).keylinedatalist[i], item_id);
                // Collapsed inside the loop, so the loading overlay disappears once the first
                // product's data is in rather than after the last product.
                loading.Visibility = System.Windows.Visibility.Collapsed;



            }
            //等待加载的刷新
            if (((App)Application.Current).IsUserLogin)
            {    
                // BeginInvoke queues both loads behind this method at Normal priority, so they run
                // after it returns, and only when the user was logged in at the moment this point
                // was reached.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new NextPrimeDelegate(getselfpickinglistfun));
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new NextPrimeDelegate(this.getuserinformationfun));
            }


        }



        /// <summary>
        /// Stores the detail page address for one product in keylinelist.webstring. The sign covers
        /// the item id followed by the service name. A reply whose ret is not "200" leaves
        /// webstring unchanged and shows nothing.
        /// </summary>
        public void getava_all_webstring(SybeLio.model.All_Message_With_Keyline keylinelist, int inproductid)
        {

            var ph = new PostHelper();
          
            var service_uritemp = "Market.ItemDetail";
          
            var service_urlString = ((App)App.Current).getip() + "service=" + service_uritemp;
            var item_id_string=inproductid.ToString();
            var md5_str =  item_id_string + service_uritemp;
           
            md5_str = ph.getmd5(md5_str);
            var postString = new StringBuilder();
            Console.WriteLine(md5_str);
            postString.Append("sign=" + md5_str);
               postString.Append("&item_id=" + item_id_string);

            Console.WriteLine(postString.ToString());
          
            var resultString = ph.PostHttp(service_urlString, postString.ToString());
            resultString = ph.ConvertJsonString(resultString);
            if (resultString == "")
            {
                return;
            }
            var values = (JObject)JsonConvert.DeserializeObject(resultString);
            if (values["ret"].ToString() == "200")
            {
                keylinelist.webstring = values["data"]["url"].ToString();
            

            }
           
        }


        /// <summary>
        /// Lets a left-button press drag the window; DragMove is only valid while the left button
        /// is down, which is why other buttons are filtered out first.
        /// </summary>
        private void Window_Move(object sender, MouseButtonEventArgs e)
        {

            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void min_btn_MouseDown(object sender, RoutedEventArgs e)
        {

            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Asks before closing; comparing the ToString forms of the result gives the same outcome
        /// as comparing the enum values, and Cancel or dismissing the box leaves the window open.
        /// </summary>
        private void exit_btn_MouseDown(object sender, RoutedEventArgs e)
        {

            MessageBoxResult bg_ret = MessageBox.Show("确定退出", "隆邑交易平台", MessageBoxButton.OKCancel);
            if (bg_ret.ToString() == MessageBoxResult.OK.ToString())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Toggles between the system Normal and Maximized states; unlike max_btn_MouseDown it
        /// neither saves bounds in rcnormal nor swaps the two title buttons.
        /// </summary>
        public void maxwindow()
        {

            if (this.WindowState != WindowState.Normal)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Maximizes by hand instead of through WindowState: the current bounds go into rcnormal
        /// for btnNormal_Click, then the window is moved to the top-left corner and sized to
        /// SystemParameters.WorkArea, which leaves the taskbar uncovered. Window_SizeChanged calls
        /// this with null arguments, which works because neither argument is read.
        /// </summary>
        private void max_btn_MouseDown(object sender, RoutedEventArgs e)
        {
            btnMaximize.Visibility = Visibility.Hidden;
            btnNormal.Visibility = Visibility.Visible;
            rcnormal = new Rect(Left, Top, Width, Height);
            // 获得桌面工作区域：除去任务栏等
            Left = 0;
            Top = 0;
            Rect WA = System.Windows.SystemParameters.WorkArea;
            Width = WA.Width;
            // 窗体铺满工作区域
            Height = WA.Height;
        }

        //直接买入
        void buy_btn_fast_Click(object sender, RoutedEventArgs e)
        {


            // A stored token triggers a server session check, but BeginInvoke only queues it, so
            // the IsUserLogin test below still sees the old value; judge_islogin runs once the
            // dispatcher is free, which can be while a modal dialog below is open.
            if (((App)App.Current).token.Length != 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new NextPrimeDelegate(this.judge_islogin));

            }


            // Without a login the re-login dialog must return true to continue; any other result
            // ends the click without opening the buy dialog.
            if (!((App)Application.Current).IsUserLogin)
            {
                Re_Longin_Window rl = new Re_Longin_Window();
                if (rl.ShowDialog() == true)
                {
                    ((App)Application.Current).IsUserLogin = true;
                    out_login_in.Content = "退出登录";
                }
                else
                {
                    return;
                };
            }

            if (((App)Application.Current).IsUserLogin)
            {
                // A new Buy dialog on every click, preset with the code App.getout_id gives for
                // current_item_id; product_price_fun is called before ShowDialog blocks.
                this.fastbuy = new Buy();
           this.fastbuy.productnum.Text = ((App)Application.Current).getout_id(((App)Application.Current).current_item_id.ToString());

               
   fastbuy.product_price_fun();
                fastbuy.ShowDialog();
            }





        }

        //直接卖出
        void sell_btn_fast_Click(object sender, RoutedEventArgs e)
        {
            // Same login gate as buy_btn_fast_Click: a queued session check when a token exists,
            // then the re-login dialog when not logged in.
            if (((App)App.Current).token.Length != 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new NextPrimeDelegate(this.judge_islogin));

            }


            if (!((App)Application.Current).IsUserLogin)
            {
                Re_Longin_Window rl = new Re_Longin_Window();
                if (rl.ShowDialog() == true)
                {
                    ((App)Application.Current).IsUserLogin = true;
                    out_login_in.Content = "退出登录";
                }
                else
                {
                    return;
                };
            }
            if (((App)Application.Current).IsUserLogin)
            {
                this.fastsell = new Sell();
                
                // Preset from prouctidlists[0], the first product loaded, not from
                // current_item_id; prouctidlists must hold at least one entry for this indexer.
                fastsell.product_ID.Text = ((App)Application.Current).prouctidlists[0].outnum.ToString();
                fastsell.set_product_name();
                
                fastsell.ShowDialog();
            }
        }
        //判断当前是否登录
        public void judge_islogin()
        {

            // Checks the session with Assets.ShowCashByUserId, signed over the service name, token
            // and user_id. ret 200 with code 0 stores the cash in available_money and sets
            // IsUserLogin; ret 200 with another code changes nothing; any other ret clears
            // IsUserLogin; an empty reply changes nothing. A cash value that fails to parse is not
            // caught here.
            var ph = new PostHelper();
            var service_judgeString = "Assets.ShowCashByUserId";
            var service_judgeStringURLString = ((App)Application.Current).getip() + "service=" + service_judgeString;

            var judgelstr = service_judgeString + ((App)Application.Current).token + ((App)Application.Current).user_id;
            judgelstr = ph.getmd5(judgelstr);
            var post_judgeStr = new StringBuilder();
            Console.WriteLine(judgelstr);
            post_judgeStr.Append("sign=" + judgelstr);
            post_judgeStr.Append("&user_id=" + ((App)Application.Current).user_id);

            post_judgeStr.Append("&token=" + ((App)Application.Current).token);


            var resultString = ph.PostHttp(service_judgeStringURLString, post_judgeStr.ToString());
            resultString = ph.ConvertJsonString(resultString);
            if (resultString == "")
            {
                return;
            }
            var values = (JObject)JsonConvert.DeserializeObject(resultString);
            if (values["ret"].ToString() == "200")
            {
                if (values["data"]["code"].ToString() == "0")
                {

                    ((App)Application.Current).available_money = double.Parse(values["data"]["cash"].ToString());
                    ((App)Application.Current).IsUserLogin = true;
                }
                else
                {

                    var showstr = values["data"]["msg"].ToString();
                }
               

            }
            else
            {
                var showstr = values["msg"].ToString();
                ((App)Application.Current).IsUserLogin = false;
            }

        }

        /// <summary>
        /// Toggles the trading panel after the same login gate as the fast buy and sell buttons.
        /// Opening appends a 350-pixel row to showgrid and rebuilds the tabs; closing removes the
        /// row at index 1 and collapses the panel, so the open and close paths stay paired.
        /// </summary>
        void sell_btn_fast1_Click(object sender, RoutedEventArgs e)
        {
            if (((App)App.Current).token.Length != 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new NextPrimeDelegate(this.judge_islogin));

            }
            if (!((App)Application.Current).IsUserLogin)
            {
                Re_Longin_Window rl = new Re_Longin_Window();
                if (rl.ShowDialog() == true)
                {
                    ((App)Application.Current).IsUserLogin = true;
                    out_login_in.Content = "退出登录";
                }
                else
                {
                    return;
                };
            }
            if (((App)Application.Current).IsUserLogin)
            {
                if (tradinggrid.Visibility != Visibility.Collapsed)
                {
                    showgrid.RowDefinitions.RemoveAt(1);
                    tradinggrid.Visibility = System.Windows.Visibility.Collapsed;

                }
                else
                {
                    RowDefinition tdl = new RowDefinition();
                    tdl.Height = new System.Windows.GridLength(350);
                    showgrid.RowDefinitions.Add(tdl);
                    init_tradinggrid();
                    tradinggrid.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        Revoke_Window revokewindow;
        /// <summary>
        /// 交易面板：每次打开时新建各窗口（它们在构造时用当前登录的 token 请求服务器），
        /// 标签的序号即 App.trad_window_num；锁屏盖在标签页上，输入密码后隐藏。
        /// </summary>
        void init_tradinggrid()
        {
            // Clearing first means reopening the panel discards the previous windows instead of
            // stacking a second tab control and lock above the first.
            tradinggrid.Children.Clear();
            revokewindow = new Revoke_Window();
            // headers and windows are paired by index and both hold 14 items; the loop bound is
            // headers.Length, so a new tab needs an entry in both arrays at the same position.
            string[] headers = { "买入", "卖出", "预埋单", "交割申请", "撤单", "当日委托", "当日成交", "历史成交", "资金持仓", "出金", "出金查询", "交割查询", "修改密码", "修改资料" };
            // revokewindow sits at index 4, the position tradtab_SelectionChanged tests for;
            // moving it in this array means changing that test as well.
            UIElement[] windows = { new Buy_window(), new Sell_Window(), new Prepare_Buy_Window(), new Delivery_Window(), revokewindow, new Today_Order_Window(), new Today_Dealed_Window(), new History_Dealed_Window(), new Gold_Position_Window(), new Gold_Application(), new Query_Gold_Apply_Window(), new Query_Position_Window(), new Change_Pasword(), new Modify_User_Information() };
            TabControl tradtab = new TabControl();
            tradtab.TabStripPlacement = Dock.Left;
            for (int i = 0; i < headers.Length; i++)
            {
                tradtab.Items.Add(new TabItem() { Header = headers[i], Content = windows[i] });
            }
            tradtab.SelectionChanged += tradtab_SelectionChanged;
            tradinggrid.Children.Add(tradtab);
            // Added after the tab control, and later children of a panel draw on top by default.
            tradinggrid.Children.Add(new Locking_Window());
            tradtab.SelectedIndex = 0;
        }

        private void tradtab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 标签内的表格和下拉框的 SelectionChanged 也会冒泡到这里
            if (e.OriginalSource != sender)
            {
                return;
            }
            ((App)Application.Current).trad_window_num = ((TabControl)sender).SelectedIndex;
            // Index 4 is the revoke tab, so its grid is reloaded through initdatagridlist on every
            // visit, not only when the panel is built.
            if (((TabControl)sender).SelectedIndex == 4)
            {
                revokewindow.initdatagridlist();
            }
        }

        /// <summary>
        /// Shows utabcontrol and sets informationorkeyvalue_num to 0, which also stops
        /// GetMarketInfo from refreshing the self-picked list on later ticks.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {

            ((App)Application.Current).informationorkeyvalue_num = 0;
            this.marketshow.Visibility = System.Windows.Visibility.Collapsed;
            this.utabcontrol.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Shows the market view on its self-picked grid; set_current_show_message_fun runs only
        /// when that grid was hidden, so choosing again while it already shows does not call it.
        /// </summary>
        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).informationorkeyvalue_num = 1;
            utabcontrol.Visibility = System.Windows.Visibility.Collapsed;
            marketshow.Visibility = System.Windows.Visibility.Visible;

            if (marketshow.self_grid.Visibility == Visibility.Collapsed)
            {
                marketshow.all_grid.Visibility = System.Windows.Visibility.Collapsed;
                marketshow.self_grid.Visibility = System.Windows.Visibility.Visible;
                marketshow.set_current_show_message_fun();
            }

        }

        /// <summary>
        /// Shows the market view on its full grid and calls set_current_show_message_fun on every
        /// choice, before the two grids are swapped.
        /// </summary>
        private void RadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).informationorkeyvalue_num = 1;
            utabcontrol.Visibility = System.Windows.Visibility.Collapsed;
            marketshow.Visibility = System.Windows.Visibility.Visible;
            marketshow.set_current_show_message_fun();
            marketshow.self_grid.Visibility = System.Windows.Visibility.Collapsed;
            marketshow.all_grid.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// When the window grows beyond the work area it is set back to Normal and stretched to the
        /// work area by max_btn_MouseDown. Its size then equals the work area, so the next
        /// SizeChanged fails the strict greater-than test and the handler does not repeat.
        /// </summary>
        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
           
            Rect region = SystemParameters.WorkArea;
            //防止窗口大小超过屏幕分辨率，最大化还原
            if (this.ActualHeight > region.Height || this.ActualWidth > region.Width)
            {
                this.WindowState = WindowState.Normal;
                max_btn_MouseDown(null,null);
            
            }
        }

        /// <summary>
        /// When logged out, shows the login dialog and sets the label from IsUserLogin afterwards
        /// rather than from the dialog result, so the dialog has to set that flag itself. When
        /// logged in, after confirmation it clears token and flag and collapses an open trading
        /// panel the same way the 401 path in GetMarketInfo does.
        /// </summary>
        private void out_login_in_Click(object sender, RoutedEventArgs e)
        {

            if (((App)Application.Current).IsUserLogin == false)
            {
                Re_Longin_Window rl = new Re_Longin_Window();
                rl.ShowDialog();
                if (((App)Application.Current).IsUserLogin == true)
                {
                    this.out_login_in.Content = "退出登录";
                }
                return;
            }

            MessageBoxResult bg_ret = MessageBox.Show("确定退出当前账户", "隆邑交易平台", MessageBoxButton.OKCancel);
            if (bg_ret.ToString() == MessageBoxResult.OK.ToString())
            {

                this.out_login_in.Content = "登录";
                ((App)Application.Current).token="";
                ((App)Application.Current).IsUserLogin = false;

                if (tradinggrid.Visibility != Visibility.Collapsed)
                {
                    showgrid.Children.RemoveRange(0, 0);
                    showgrid.RowDefinitions.RemoveAt(1);
                    tradinggrid.Visibility = System.Windows.Visibility.Collapsed;

                }

            }
            
        }

        /// <summary>
        /// Same confirm-and-close flow as exit_btn_MouseDown.
        /// </summary>
        private void exit_sys_menu_Click(object sender, RoutedEventArgs e)
        {

            MessageBoxResult bg_ret = MessageBox.Show("确定退出", "隆邑交易平台", MessageBoxButton.OKCancel);
            if (bg_ret.ToString() == MessageBoxResult.OK.ToString())
            {
                this.Close();
            }
        }

        private void status_sys_menu_Click(object sender, RoutedEventArgs e)
        {
            //显示系统状态
            SysStatus_Window sw = new SysStatus_Window();
            sw.ShowDialog();


        }

        /// <summary>
        /// The help path is the application base directory plus index.chm; ShowHelp is given a null
        /// parent control.
        /// </summary>
        private void help_menu_Click(object sender, RoutedEventArgs e)
        {
            string helpfile = AppDomain.CurrentDomain.BaseDirectory;
            helpfile += "\\index.chm";
            System.Windows.Forms.Help.ShowHelp(null, helpfile);
        }

        private void About_menu_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow aw = new AboutWindow();
            aw.ShowDialog();
        }

        /// <summary>
        /// This method and the three like it below each only check Self_Page_btn, so all four menu
        /// entries lead to the same result.
        /// </summary>
        public void fenshichengjiaofun()
        {
            this.Self_Page_btn.IsChecked = true;
        }

        private void fenshizoushi_Click(object sender, RoutedEventArgs e)
        {
            fenshichengjiaofun();
        }
        

        public void jishufenxifun()
        {
            this.Self_Page_btn.IsChecked = true;
        }

        private void jishufenxi_Click(object sender, RoutedEventArgs e)
        {
            jishufenxifun();
        }
        

        public void chengjiaomingxifun()
        {
            this.Self_Page_btn.IsChecked = true;
        }

        private void chengjiaomingxi_Click(object sender, RoutedEventArgs e)
        {
            chengjiaomingxifun();
        }
       

        public void jibenziliaofun()
        {
            this.Self_Page_btn.IsChecked = true;
        }

        private void jibenziliao_Click(object sender, RoutedEventArgs e)
        {
            jibenziliaofun();
        }

       /// <summary>
       /// Sleeps five seconds on the calling thread before showing the announcement dialog;
       /// Window_Loaded queues it on the dispatcher, so during the wait the window handles no input
       /// or timer ticks.
       /// </summary>
       public void showgonggao()
        {

            Public_Announcement ps = new Public_Announcement();
            System.Threading.Thread.Sleep(5000);
            ps.ShowDialog();
        }
          /// <summary>
          /// Queues the product detail load and, unless the saved today_string equals today's date
          /// in the same format the clock uses, the announcement. Both are queued at Normal
          /// priority and run in that order, so the announcement waits until InitEventFuncation has
          /// finished all its requests.
          /// </summary>
          private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var nowdatestring = DateTime.Now.ToString("yyyy年MM月dd日");
            //公告tanchuangxianshi
            var txt_string =  Properties.Settings.Default.today_string;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                      new NextPrimeDelegate(this.InitEventFuncation));
            // The saved text must match the yyyy年MM月dd日 pattern exactly for the announcement to be
            // skipped; any other text, including an empty one, shows it.
            if (nowdatestring == txt_string)//当天已显示
            {
            
            }
            else
            {
                 
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                      new NextPrimeDelegate(this.showgonggao));
            }
           
        }

        /// <summary>
        /// Sets the login button label from the login state the window starts with.
        /// </summary>
        private void out_login_in_Loaded(object sender, RoutedEventArgs e)
        {
            if (((App)Application.Current).IsUserLogin == true)
            {
                this.out_login_in.Content = "退出登录";
            }
            else {
                this.out_login_in.Content = "登录";
            }
        }

        /// <summary>
        /// Restores the bounds saved by max_btn_MouseDown and swaps the buttons back so only the
        /// maximize button shows.
        /// </summary>
        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            Left = rcnormal.Left;
            Top = rcnormal.Top;
            this.Width = rcnormal.Width;
            this.Height = rcnormal.Height;
            btnMaximize.Visibility = Visibility.Visible;
            btnNormal.Visibility = Visibility.Hidden;
        }
    }
}
