/*
 * Holds one FAQ answer: a name, a description text and an icon string.
 */
using System.ComponentModel;
using Selrinor.Clients.Core.Resources;

namespace Selrinor.Clients.Core.Models
{
    public class FAQItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
    }
}
