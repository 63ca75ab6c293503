namespace SmartCell.Data
{
    /// <summary>
    /// The body of a tool-usage / user registration post (sent as JSON).
    /// </summary>
    public class apiclassToolUsage
    {
        public string admin_name;
        public string admin_pw;
        public string user_name;
        public string email;
        public string user_company;
        public string branding;
        public string locale;
        public string version;
        public string hash_tag;
        public bool update_notifications;
    }
}
