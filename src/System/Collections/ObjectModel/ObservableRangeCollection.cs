namespace System.Collections.ObjectModel
{
    /// <summary>
    /// The observable collection behind the aircraft list.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
    }
}
