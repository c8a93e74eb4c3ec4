/*
 * Page that resolves the user, password and server for the navigation tree. Each value is taken
 * from the request, otherwise from the session, and a request value is saved to the session.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace HttpCompMgr
{
public class pgNavTree : WebPage
	{
        protected string m_User;
        protected string m_Password;
        protected string m_Server;

		#region Page Event Handlers
		/// <summary>
		/// This runs after WebPage has built its connection in OnInit, so values saved here only
		/// reach the connection on later requests.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            m_User = GetParam("user");
            m_Password = GetParam("password");
            m_Server = GetParam("server");
            if (m_Server == null)
            {
                // This fallback is not written to the session, so WebPage keeps using its own
                // default of ".".
                m_Server = "localhost";
            }
        }
        
        private string GetParam(string name)
        {
            // Request.Params covers the query string, form fields, cookies and server variables
            // together.
            string val = Request.Params[name];
            if (val == null)
            {
                if (Session[name] == null)
                {
                    return null;
                }
                else
                {
                    return Session[name].ToString();
                }
            }
            else
            {
                // A value given in the request replaces any session value for this and later
                // requests.
                Session[name] = val;
                return val;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The base OnInit builds the connection before the Load handler runs.
            base.OnInit(e);
        }
        
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
