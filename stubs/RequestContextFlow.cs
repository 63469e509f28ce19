// Stand-in for the part of IIS's ASP.NET host that Mono's System.Web lacks: IIS resumes an awaiting
// request with its HttpContext.Current, while under Mono the code after an await (the SMS token call
// in the assignment e-mails, say) runs on a pool thread with HttpContext.Current null. This module
// gives each request a synchronization context that resumes it with its HttpContext.Current. Mono
// keeps that in the thread's call context, which a flowed execution context would empty, so the
// request's thread stops flowing it. Registered as a module in Web.config.
namespace SelreNor.WebAPI.Stubs
{
    using System.Threading;
    using System.Web;

    public class RequestContextFlowModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                SynchronizationContext.SetSynchronizationContext(new RequestSynchronizationContext(((HttpApplication)sender).Context));
                if (!ExecutionContext.IsFlowSuppressed())
                    ExecutionContext.SuppressFlow();
            };
        }

        public void Dispose()
        {
        }
    }

    public class RequestSynchronizationContext : SynchronizationContext
    {
        private readonly HttpContext context;

        public RequestSynchronizationContext(HttpContext context)
        {
            this.context = context;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ => Send(d, state), null);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            HttpContext.Current = context;
            try
            {
                d(state);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
