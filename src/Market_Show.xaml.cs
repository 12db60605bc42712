/*
 * Shows the user's watch list and the full product list, and keeps the app's selected product in
 * step with the row picked in either list. Choosing a row sets App.current_item_id. When that id
 * changes, set_current_show_message_fun points the handicap panel and ukeyline_table at that
 * product's data. A context-menu handler deletes a watch list entry through the Optional.Delete
 * service and then removes it from the shared watch list collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SybeLio.useclass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace SybeLio
{
    /// <summary>
    /// market_show.xaml 的交互逻辑
    /// </summary>
    public partial class Market_Show : UserControl
    {
        public Market_Show()
        {
            InitializeComponent();
            // Lst_Position shows the watch list and Lst_Positiona the full product list; the
            // handlers below cast each SelectedItem to the matching type.
            Lst_Position.DataContext = ((App)System.Windows.Application.Current).product_self_picking_list;
            Lst_Positiona.DataContext = ((App)System.Windows.Application.Current).product_list;
        }


        /// <summary>
        /// Both context menus use this handler. From the full product list it deletes the watch list
        /// entry of the selected product, found by its shown code. With nothing to delete, the null
        /// access throws and the catch says the delete failed.
        /// </summary>
        private void item_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any sender other than item1 is treated as the watch list menu, so its selected
                // row must be a Self_Picking or the cast throws.
                Self_Picking ord_product = sender == item1
                    ? ((App)Application.Current).product_self_picking_list.FirstOrDefault(p => p.item_id_show == ((product_detail_list)this.Lst_Positiona.SelectedItem).main_3)
                    : (Self_Picking)this.Lst_Position.SelectedItem;
                string self_picking_id = ord_product.self_picking_id;
                // The login check comes after the entry lookup, so a missing selection fails into
                // the catch before any login message.
                if (!((App)Application.Current).IsUserLogin)
                {
                    MessageBox.Show("请先登录");

                    return;
                }

                PostHelper postHper = new PostHelper();
                string method = "Optional.Delete";
                string URIMETHOD = ((App)Application.Current).getip() + "service=" + method;
                string user_id = ((App)Application.Current).user_id;


                // The sign input joins ids, method, token and user_id, the alphabetical order of
                // the parameter names with the method standing for service.
                string msstr = self_picking_id + method + ((App)Application.Current).token + user_id;
                msstr = postHper.getmd5(msstr);
                StringBuilder paraUrlCoded = new StringBuilder();
                Console.WriteLine(msstr);
                paraUrlCoded.Append("sign=" + msstr);
                paraUrlCoded.Append("&user_id=" + user_id);
                paraUrlCoded.Append("&token=" + ((App)Application.Current).token);
                paraUrlCoded.Append("&ids=" + self_picking_id);
                string result = postHper.PostHttp(URIMETHOD, paraUrlCoded.ToString());
                result = postHper.ConvertJsonString(result);
                // Any reply that cannot be parsed or lacks these keys throws, and the catch
                // reports the delete as failed.
                JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                if (jo["ret"].ToString() == "200")
                {
                    var ret_data_code = jo["data"]["code"].ToString();//0为正常 其它为失败
                    if (ret_data_code == "0")
                    {
                        // On success the service's message is shown, and then the entry is removed
                        // from the shared watch list that Lst_Position displays.
                        MessageBox.Show((jo["data"]["msg"]).ToString());

                        ((App)System.Windows.Application.Current).product_self_picking_list.Remove(ord_product);
                    }
                    else
                    {
                        // Refusals at this level go only to the console; the user sees no message.
                        Console.WriteLine((jo["data"]["msg"]).ToString());

                    }
                }
                else
                {
                    Console.WriteLine((jo["msg"]).ToString());
                }
            }
            catch
            {
                MessageBox.Show("删除自选失败");
            }
        }

        /// <summary>
        /// Walks the first product_type_num entries of product_list and keylinedatalist by the same
        /// index. Each list is matched against current_item_id on its own, so the two lists need
        /// not hold a product at the same position. Both must have at least product_type_num
        /// entries, or indexing throws into the callers' catch.
        /// </summary>
        public void set_current_show_message_fun()
        {
            var num = ((App)System.Windows.Application.Current).product_type_num;
            for (int i = 0; i < num; i++)
            {
                var temp_id_name = ((App)System.Windows.Application.Current).product_list[i].main_3;
                // main_3 is the shown code; getuse_id maps it to the form current_item_id uses
                // before the comparison.
                if (Int32.Parse((((App)System.Windows.Application.Current).getuse_id(temp_id_name))) == ((App)System.Windows.Application.Current).current_item_id)
                {
                    //当前选择的ID
                    this.handicap.DataContext = ((App)System.Windows.Application.Current).product_list[i];

                }
                if (((App)System.Windows.Application.Current).keylinedatalist[i].curr_product_id == ((App)System.Windows.Application.Current).current_item_id)
                {
                    this.handicap.trad_grid_list.DataContext = ((App)System.Windows.Application.Current).keylinedatalist[i].trad_historylist;
                    ukeyline_table.productbasedatawebgrid.Source = new Uri(((App)System.Windows.Application.Current).keylinedatalist[i].webstring);
                    ukeyline_table.startdrawHourgraph();
                    // startdrawHourgraph runs before startdrawgraph, after the new web source is
                    // set.
                    ukeyline_table.startdrawgraph();
                }
            }
        }



        private void Lst_Position_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The previous id is kept so that reselecting the same product skips the redraw.
                var lastcur_id=((App)System.Windows.Application.Current).current_item_id;
                var sv = (Self_Picking)(this.Lst_Position.SelectedItem);
                // A cleared selection also raises this event; it is ignored and the current
                // product stays.
                if (sv == null)
                {
                    return;
                }
                // Watch list rows carry item_id in the form current_item_id uses, so it is parsed
                // directly. If parsing throws, current_item_id keeps its old value and the empty
                // catch hides the error.
                var selectid = sv.item_id;
                ((App)System.Windows.Application.Current).current_item_id = Int32.Parse(selectid);
                if (lastcur_id == ((App)System.Windows.Application.Current).current_item_id)
                    return;
                set_current_show_message_fun();
            }
            catch
            {

            }
        }

        private void Lst_Positiona_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var lastcur_id = ((App)System.Windows.Application.Current).current_item_id;
                var sv = (product_detail_list)(this.Lst_Positiona.SelectedItem);
               
                if(sv==null)
                {
                    return;
                }
                // Product rows carry only the shown code main_3, which getuse_id maps to the
                // internal id before parsing.
                var selectid = sv.main_3;
                ((App)System.Windows.Application.Current).current_item_id = Int32.Parse((((App)System.Windows.Application.Current).getuse_id(selectid)));
                if (lastcur_id == ((App)System.Windows.Application.Current).current_item_id)
                    return;
                set_current_show_message_fun();
            }
            catch
            {

            }
            
        }

    }
}
