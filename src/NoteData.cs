namespace Evvezo.Data
{
    /// <summary>
    /// One note of a chart: when it comes (seconds from the start) and on which string (0 to 4).
    /// </summary>
    public class NoteData
    {
        public float timeAppear;
        public int stringIndex;
    }
}
