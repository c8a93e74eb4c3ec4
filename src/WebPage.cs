/*
 * Base page for pages that query WMI. During Init it builds a WQLConnection from the server, user
 * and password stored in the session, so the connection exists before any derived page's Load
 * handler runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WQLData;

namespace HttpCompMgr
{
	public class WebPage : Page
	{
        private WQLConnection m_Connection;
        
        private void InitConnection()
        {
            // If the session has no values, the server defaults to "." and the user and password
            // default to empty strings.
            string server = Session["server"] != null? Session["server"].ToString(): ".";
            string user = Session["user"] != null? Session["user"].ToString(): "";
            string password = Session["password"] != null ? Session["password"].ToString() : "";
            // For example, with no session values the string is "Server:.;User:;Password:".
            m_Connection = new WQLConnection(String.Format("Server:{0};User:{1};Password:{2}", server, user, password));
        }

        protected override void OnInit(EventArgs e)
        {
            InitConnection();
            base.OnInit(e);
        }

        protected WQLConnection Connection
        {
            get { return m_Connection; }
        }
	}
}
