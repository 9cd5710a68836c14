public sealed partial class CountdownDialog
{
    /// <summary>
    /// What the dialog's choice does with the date it was shown.
    /// </summary>
    public enum CountdownMode
    {
        Cancel,
        SetAsDefaultDate,
        SetAsDefaultPeriod,
        ThisItemOnly
    }
}
