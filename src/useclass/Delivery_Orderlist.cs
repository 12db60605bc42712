/*
 * Holds one delivery record as display strings, each filled by getdelivery_list from one element
 * of the server's list; str_contarct takes the reply's contract key.
 */
namespace SybeLio.useclass
{
    class Delivery_Orderlist
    {
        public string str_item_id { get; set; }
        public string str_amount { get; set; }
        public string str_fee { get; set; }
        public string str_add_time { get; set; }
        public string str_address { get; set; }
        public string str_contarct { get; set; }
        public string str_consignee { get; set; }
        public string str_method { get; set; }
        public string str_add_date { get; set; }

        public string str_item_name { get; set; }
    }
}
