/*
 * Builds a health status reply whose detail depends on the caller. It keeps the request, the app
 * settings and the client IP from its constructor. The request decides ShowAll by whether its URI
 * is loopback. The settings and IP decide IsTrustedIP and ShowDescriptions. Instances, Result and
 * ResultColour are filled in by the caller.
 */
using Newtonsoft.Json;
using CYVETO.Api.PublicInterface.Attributes;
using CYVETO.Api.PublicInterface.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace CYVETO.Api.PublicInterface.Models
{
    public class HealthStatusResponse
    {
        private HttpRequestMessage request;
        private NameValueCollection appSettings;
        private string clientIpAddress;
       
        public HealthStatusResponse(HttpRequestMessage request, NameValueCollection appSettings, string clientIpAddress)
        {
            this.request = request;
            this.appSettings = appSettings;
            this.clientIpAddress = clientIpAddress;
        }
       
        /// <summary>
        /// The converter attribute is given List&lt;HealthCheckResult&gt; as its type argument for
        /// this IEnumerable&lt;IHealthCheck&gt; property.
        /// </summary>
        [JsonConverter(typeof(ConcreteConverter<List<HealthCheckResult>>))]
        public IEnumerable<IHealthCheck> Instances { get; set; }
        public string Result { get; set; }
        public string ResultColour { get; set; }
        public bool IsTrustedIP
        {
            get
            {
                var trustedIPs = appSettings["trustedIPs"].Split(',');
                if(trustedIPs.Contains(clientIpAddress))
                {
                    return true;
                }

                foreach (var ip in trustedIPs)
                {
                    if(ip.Contains("*"))
                    {
                        var trustedIpRegex = new Regex("^" + Regex.Escape(ip).Replace("\\*", "\\d{1,3}") + "$");
                        if (trustedIpRegex.IsMatch(clientIpAddress))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True only when the request URI points at a loopback address.
        /// </summary>
        public bool ShowAll => request.RequestUri.IsLoopback;
        /// <summary>
        /// Boolean.Parse throws unless the setting is "true" or "false" in any case. When the
        /// setting is true, IsTrustedIP is not evaluated.
        /// </summary>
        public bool ShowDescriptions => Boolean.Parse(appSettings["showHealthStatusDescriptions"]) || IsTrustedIP;
    }

    
}
