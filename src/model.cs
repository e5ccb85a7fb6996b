/*
 * Defines the shapes of the cloud's JSON replies as read by http's helpers. Property names are the
 * JSON keys, and every value, flags and ids included, is a string; frm_userManger treats flag "00"
 * as success.
 */
namespace DTUTool
{
    /// <summary>
    /// 设备列表的应答
    /// </summary>
    public class device
    {
        public string flag { get; set; }
        /// <summary>
        /// The element type is the class named dataList below.
        /// </summary>
        public dataList[] dataList { get; set; }
    }

    /// <summary>
    /// 一台设备
    /// </summary>
    public class dataList
    {
        public string deviceid { get; set; }
        public string xieyi { get; set; }
        /// <summary>
        /// The online state is stored as text, and the tests expect "1" to show as online.
        /// </summary>
        public string isline { get; set; }
        public string userid { get; set; }
        public string lastonlinetime { get; set; }
        public string lastofflinetime { get; set; }
        public string groupname { get; set; }
    }

    /// <summary>
    /// 操作的应答；登录时另带 role
    /// </summary>
    public class remsg
    {
        public string flag { get; set; }
        public string msg { get; set; }
        public string id { get; set; }
        public string role { get; set; }
    }

    /// <summary>
    /// 用户列表的应答
    /// </summary>
    public class users
    {
        public string flag { get; set; }
        public user[] dataList { get; set; }
    }

    /// <summary>
    /// One account from users.dataList. frm_userManger shows name, psw and id, but not role.
    /// </summary>
    public class user
    {
        public string id { get; set; }
        public string name { get; set; }
        public string psw { get; set; }
        public string role { get; set; }
    }
}
