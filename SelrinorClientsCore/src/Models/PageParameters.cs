/*
 * Holds a URI plus the names of the current and previous calling pages.
 */
using System;

namespace Selrinor.Clients.Core.Models
{
    public class PageParameters
    {
        public string Uri { get; set; }
        public string CallingPage { get; set; }
        public string PreviousCallingPage { get; set; }
    }
}
