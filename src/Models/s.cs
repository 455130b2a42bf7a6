namespace Re3ayaApp.Models
{
    /// <summary>
    /// An id and a name, for drop-down lists.
    /// </summary>
    public class s<TId, TName>
    {
        public TId ID { get; set; }
        public TName Name { get; set; }
    }
}
