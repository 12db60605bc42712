/*
 * An internal class, visible only within its own assembly, holding four string properties.
 */
namespace SybeLio.useclass
{
    class product_fundamental
    {
        public string product_show_id { set; get; }
        public string product_use_id { set; get; }
        public string product_name { set; get; }
        public string product_num { set; get; }
    }
}
