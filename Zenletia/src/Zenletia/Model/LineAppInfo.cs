/*
 * App version plus store app link and browser link.
 */
using UnityEngine;

namespace Zenletia.Model
{
    public class LineAppInfo
    {
        public string appVersion { get; set; }
        public string marketAppLink { get; set; }
        public string marketBrowserLink { get; set; }
    }
}
