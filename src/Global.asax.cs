using System;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace SelreNor.WebAPI
{
    /// <summary>
    /// Sets up Web API when the application starts and answers CORS preflight requests early.
    /// </summary>
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_BeginRequest()
        {
            // Flushing sends the response headers for a cross-origin OPTIONS preflight straight
            // away; the request still carries on through the pipeline afterwards.
            if (Request.Headers.AllKeys.Contains("Origin") && Request.HttpMethod == "OPTIONS")
            {
                Response.Flush();
            }
        }

        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
