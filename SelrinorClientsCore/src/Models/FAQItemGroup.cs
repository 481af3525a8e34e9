/*
 * Builds the help page's FAQ as groups. Each group is an observable list of answer items with a
 * question title, a short name and a row height. A static constructor fills the shared All
 * collection once, before the type is first used, with six groups whose texts come from
 * AppResources. Group 4 holds five answers and each of the other groups holds one.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Selrinor.Clients.Core.Resources;

namespace Selrinor.Clients.Core.Models
{
    public class FAQItemGroup : ObservableCollection<FAQItem>, INotifyPropertyChanged
    {
        /// <summary>
        /// Only the header values are set here; the answer items are added afterwards through
        /// collection initializers.
        /// </summary>
        public FAQItemGroup(string title, string shortName, double rowHeight)
        {
            RowHeight = rowHeight;
            Title = title;
            ShortName = shortName;
        }

        /// <summary>
        /// Set only by the static constructor, so every reader of All shares the one collection and
        /// sees any change made to it.
        /// </summary>
        public static ObservableCollection<FAQItemGroup> All { get; private set; }

        /// <summary>
        /// The order in which groups are added here is their order in All.
        /// </summary>
        static FAQItemGroup()
        {
            var groups = new ObservableCollection<FAQItemGroup>();

            var question1 = new FAQItemGroup(AppResources.help_page_faq_q1, "1", 200)
            {
                new FAQItem() {Name = "1a", Description = AppResources.help_page_faq_q1_a1},
            };

            groups.Add(question1);


            var question2 = new FAQItemGroup(AppResources.help_page_faq_q2, "2", 100)
            {
                new FAQItem() {Name = "2a", Description = AppResources.help_page_faq_q2_a1},
            };

            groups.Add(question2);

            var question3 = new FAQItemGroup(AppResources.help_page_faq_q3, "3", 200)
            {
                new FAQItem() {Name = "3a", Description = AppResources.help_page_faq_q3_a1},
            };

            groups.Add(question3);

            var question4 = new FAQItemGroup(AppResources.help_page_faq_q4, "4", 400)
            {
                new FAQItem() {Name = "4a", Description = AppResources.help_page_faq_q4_a1},
                new FAQItem() {Name = "4b", Description = AppResources.help_page_faq_q4_a2},
                new FAQItem() {Name = "4c", Description = AppResources.help_page_faq_q4_a3},
                new FAQItem() {Name = "4d", Description = AppResources.help_page_faq_q4_a4},
                new FAQItem() {Name = "4e", Description = AppResources.help_page_faq_q4_a5}
            };
            groups.Add(question4);

            var question5 = new FAQItemGroup(AppResources.help_page_faq_q5, "5", 100)
            {
                new FAQItem() {Name = "5a", Description = AppResources.help_page_faq_q5_a1},
            };

            groups.Add(question5);

            var question6 = new FAQItemGroup(AppResources.help_page_faq_q6, "6", 200)
            {
                new FAQItem() {Name = "6a", Description = AppResources.help_page_faq_q6_a1},
            };

            groups.Add(question6);
            All = groups;
        }

        private bool _expanded;

        public string Title { get; set; }

        public string ShortName { get; set; }

        public double RowHeight { get; set; }

        /// <summary>
        /// Because the class lists INotifyPropertyChanged again, interface subscribers are mapped
        /// to this event. ObservableCollection's own notifications for Count and the indexer are
        /// raised on the base event instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional invoke does nothing while no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
