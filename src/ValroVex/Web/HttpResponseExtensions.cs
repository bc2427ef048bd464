/*
 * Appends a Content-Length header, named through HttpWorkerRequest's known-header table, to a
 * response; a null response is silently skipped.
 */
using System.Web;

namespace ValroVex.Web {
    internal static class HttpResponseExtensions {

        public static void SetContentLength(this HttpResponse response, long length) {

            if (response != null)
                response.AppendHeader(HttpWorkerRequest.GetKnownResponseHeaderName(HttpWorkerRequest.HeaderContentLength), length.ToAny());

        } // SetContentLength

    } // HttpResponseExtensions

} // namespace ValroVex.Web
