using System;
using System.Collections.Generic;

namespace Alririo
{
    public static class UriExtensions
    {
        public static string ServiceName(this Uri uri) => uri.LocalPath.Trim('/');

        /// <summary>
        /// A bare trailing '?' is dropped so the first new parameter does not produce "??". Keys
        /// and values are percent-escaped, existing keys are not replaced, and a fragment stays last.
        /// </summary>
        public static Uri AppendParametersToQueryString(this Uri uri, IDictionary<string, string> parametersToAppend)
        {
            var url = uri.GetLeftPart(UriPartial.Query);
            if (url.EndsWith("?"))
            {
                url = url.Substring(0, url.Length - 1);
            }
            var appendFirst = (url.IndexOf('?') == -1);
            var q = "";
            foreach (var prm in parametersToAppend)
            {
                q += (appendFirst ? "?" : "&") + Uri.EscapeDataString(prm.Key) + "=" + Uri.EscapeDataString(prm.Value);
                appendFirst = false;
            }
            return new Uri(url + q + uri.Fragment);
        }

        /// <summary>
        /// The rebuilt URI keeps only scheme, host and path.
        /// </summary>
        public static Uri WithPort(this Uri uri, int port) => uri.Port == port ? uri : new Uri($"{uri.Scheme}://{uri.Host}:{port}{uri.LocalPath}");
    }
}
