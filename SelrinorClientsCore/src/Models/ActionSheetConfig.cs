/*
 * Describes an action sheet: a title plus a list of entries, each pairing a message with a
 * callback.
 */
using System;
using System.Collections.Generic;

namespace Selrinor.Clients.Core.Models
{
    public class ActionSheetConfig
    {
        public List<ActionConfig> ActionConfigs { get; set; }
        public string Title { get; set; }
    }

    public class ActionConfig
    {
        public string Message { get; set; }
        public Action ActionToTake { get; set; }
    }
}
