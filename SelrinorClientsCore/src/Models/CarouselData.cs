/*
 * Holds a text and a picture string for one carousel entry.
 */
namespace Selrinor.Clients.Core.Models
{
    public class CarouselData
    {
        public string Text { get; set; }
        public string Picture { get; set; }
    }
}
