using System;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace SelreNor.WebAPI
{
    /// <summary>
    /// Sets up Web API when the application starts; CORS preflight requests are answered there.
    /// </summary>
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
