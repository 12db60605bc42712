/*
 * Plain holder of a user's account, contact, identity and bank fields. It does not derive from
 * NotificationObject, and none of its setters raise change notifications. isrevisable is a bool
 * while is_update is kept as a string.
 */
namespace SybeLio.useclass
{
    public class UserMessage
    {
        public bool isrevisable { get; set; }
        public string user_id { get; set; }
        public string token { get; set; }
        public string realname { get; set; }
        public string mobile { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string id_type { get; set; }
        public string id_no { get; set; }
        public string id_addr { get; set; }
        public string bank_type { get; set; }
        public string bank_id { get; set; }
        public string is_update { get; set; }
    }
}
