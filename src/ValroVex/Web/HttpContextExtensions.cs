/*
 * Null-tolerant accessors for the parts of an HttpContext: each returns null when the context
 * itself is null, so callers can use HttpContext.Current without checking it first.
 */
using System.Web;
using System.Web.SessionState;

namespace ValroVex.Web {
    [KeepPublic(true)]
    public static class HttpContextExtensions {

        public static HttpServerUtility GetServer(this HttpContext context) {

            return context == null ? null : context.Server;

        } // GetServer

        public static HttpRequest GetRequest(this HttpContext context) {

            return context == null ? null : context.Request;

        } // GetRequest

        public static HttpResponse GetResponse(this HttpContext context) {

            return context == null ? null : context.Response;

        } // GetResponse

        public static HttpSessionState GetSession(this HttpContext context) {

            // A non-null context can still give a null Session when the request's handler does not
            // require session state.
            return context == null ? null : context.Session;

        } // GetSession

        public static IHttpHandler GetHandler(this HttpContext context) {

            return context == null ? null : context.Handler;

        } // GetHandler

    } // HttpContextExtensions

} // namespace ValroVex.Web
