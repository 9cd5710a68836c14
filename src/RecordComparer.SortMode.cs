internal sealed partial class RecordComparer
{
    public enum SortMode
    {
        Text,
        Number,
        Date
    }
}
