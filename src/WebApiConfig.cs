/*
 * Sets up Web API at startup. It allows CORS from any origin for the listed headers and methods,
 * maps attribute routes, then the conventional route, and leaves JSON as the only formatter.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http.Headers;
namespace SelreNor.WebAPI
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Only Origin, Content-Type and Accept are allowed as request headers. A cross-origin
            // request sending any other header, such as Authorization, fails its preflight check.
            var cors = new EnableCorsAttribute("*", "Origin, Content-Type, Accept", "GET, PUT, POST, DELETE, OPTIONS"); config.EnableCors(cors);


            // Attribute routing.
            config.MapHttpAttributeRoutes();


            // Convention-based routing.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{contact}/{value}/{objectdata}",
                defaults: new { contact = RouteParameter.Optional, value = RouteParameter.Optional, objectdata = RouteParameter.Optional }
            );

            // With the XML formatter removed, responses are JSON whatever the Accept header asks
            // for, and XML request bodies cannot be read.
            config.Formatters.Clear();
            config.Formatters.Add(new System.Net.Http.Formatting.JsonMediaTypeFormatter());
        }
    }
}
