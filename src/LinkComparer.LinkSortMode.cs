internal sealed partial class LinkComparer
{
    public enum LinkSortMode
    {
        Comparison,
        TryInt,
        TryDateTime
    }
}
