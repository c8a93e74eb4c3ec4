/*
 * Handles one query request. It first applies any property updates listed in updList, then
 * optionally invokes a method on an object, then loads a panel, overrides its parameters from
 * request keys that start with "@", and runs it. WriteHTML outputs the rendered panel, and
 * m_ErrorMsg holds the details when a method call fails.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using WQLData;
using HttpCompMgr.Utils;

namespace HttpCompMgr
{
	public class pgQuery : WebPage
	{
        protected string m_ErrorMsg = null;
        private PanelAdapter m_PanelAdapter;
        private CallAdapter m_CallAdapter;

        #region Page Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
		{
            string panel = Request.Params["panel"];
            string action = Request.Params["action"];
            string path = Request.Params["uid"];
            string param = Request.Params["params"];
            
            string updlst = Request.Params["updList"];
            // updList is a semicolon-separated list of object identifiers, and each identifier's
            // new value is the request value stored under that same identifier.
            if ((updlst != null) && (updlst.Length > 0))
            {
                foreach (string id in updlst.Split(';'))
                {
                    UpdateAdapter upd = new UpdateAdapter(Connection, id, Request.Params[id]);
                    upd.Execute();
                }
            }
            // Updates are applied even when no panel is requested, but the method call and the
            // panel run only when a panel is given.
            if (panel != null)
            {
                if (action != null)
                {
                    m_CallAdapter = new CallAdapter(Connection, path, action, param);
                    // A failed call only records its details, and the panel still loads and runs.
                    if (!m_CallAdapter.Execute())
                    {
                        m_ErrorMsg = m_CallAdapter.ReturnDetails;
                    }
                }
                m_PanelAdapter = new PanelAdapter(Connection);
                m_PanelAdapter.Load(panel);

                // Called after Load so that request values replace the panel's defaults.
                GetPanelParams();

                m_PanelAdapter.Execute();
            }
        }

        private void GetPanelParams()
        {
            int cnt = Request.Params.AllKeys.Length;
            for (int i = 0; i < cnt; i++)
            {
                string pname = Request.Params.AllKeys[i];
                // A key such as "@drive" with the value "C:" sets the panel parameter "drive" to
                // "C:".
                if (pname.StartsWith("@"))
                {
                    string pval = Request.Params[pname];
                    m_PanelAdapter.SetParameter(pname.Substring(1), pval);
                }
            }
        }

        protected void WriteHTML()
        {
            // Writes nothing when the request named no panel.
            if (m_PanelAdapter != null)
            {
                Response.Write(m_PanelAdapter.GetHtml());
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // WebPage's OnInit runs here and creates the connection used in Page_Load.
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
