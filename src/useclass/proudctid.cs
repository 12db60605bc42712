/*
 * Pairs an int innum with a string outnum and a product name.
 */
namespace SybeLio.useclass
{
    public class proudctid
    {
        public int innum { get; set; }
        public string outnum { get; set; }
        public string productname { set; get; }
    }
}
