/*
 * Wraps an item with a selection flag; a new wrapper starts unselected, holding default(T).
 */
namespace CalraRa.Models
{
    public class SelectableItemWrapper<T>
    {
        public bool IsSelected { get; set; }
        public T Item { get; set; }

        public SelectableItemWrapper()
        {

        }
    }
}
