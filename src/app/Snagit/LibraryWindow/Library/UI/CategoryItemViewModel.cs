/*
 * A named count with child items; every category, group, date, file-type and tag view model
 * derives from it.
 */
using System.Collections.ObjectModel;

namespace Library.UI
{
    public class CategoryItemViewModel
    {
        public string Name { get; set; } = "";
        public int Count { get; set; }
        public ObservableCollection<CategoryItemViewModel> Children { get; } = new();
    }
}
