// Stand-in for Microsoft.AspNet.WebApi.Cors (System.Web.Http.Cors), which no registry here serves:
// EnableCorsAttribute and HttpConfiguration.EnableCors as WebApiConfig calls them. A message
// handler answers preflight requests and adds the allow headers for the origins, headers and
// methods given.
namespace System.Web.Http.Cors
{
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class EnableCorsAttribute : Attribute
    {
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            Origins = Split(origins);
            Headers = headers;
            Methods = Split(methods);
        }

        public string[] Origins { get; private set; }
        public string Headers { get; private set; }
        public string[] Methods { get; private set; }

        private static string[] Split(string list)
        {
            return (list ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }
    }

    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration, EnableCorsAttribute defaultPolicy)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(defaultPolicy));
        }
    }

    public class CorsMessageHandler : DelegatingHandler
    {
        private readonly EnableCorsAttribute policy;

        public CorsMessageHandler(EnableCorsAttribute policy)
        {
            this.policy = policy;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            string origin = request.Headers.Contains("Origin") ? request.Headers.GetValues("Origin").First() : null;
            if (origin == null || !(policy.Origins.Contains("*") || policy.Origins.Contains(origin, StringComparer.OrdinalIgnoreCase)))
            {
                return await base.SendAsync(request, cancellationToken);
            }
            HttpResponseMessage response;
            if (request.Method == HttpMethod.Options && request.Headers.Contains("Access-Control-Request-Method"))
            {
                string method = request.Headers.GetValues("Access-Control-Request-Method").First();
                if (!policy.Methods.Contains(method, StringComparer.OrdinalIgnoreCase))
                {
                    return new HttpResponseMessage(HttpStatusCode.BadRequest) { RequestMessage = request };
                }
                response = new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = request };
                response.Headers.Add("Access-Control-Allow-Methods", string.Join(", ", policy.Methods));
                response.Headers.Add("Access-Control-Allow-Headers", policy.Headers);
            }
            else
            {
                response = await base.SendAsync(request, cancellationToken);
            }
            response.Headers.Add("Access-Control-Allow-Origin", policy.Origins.Contains("*") ? "*" : origin);
            return response;
        }
    }
}
