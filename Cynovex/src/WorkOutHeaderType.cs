namespace Cynovex
{
    /// <summary>
    /// Values of WorkOutModelItem.HeaderType (an int): a workout row or a section header.
    /// </summary>
    public static class WorkOutHeaderType
    {
        public const int Row = 0;
        public const int SectionHeader = 1;
    }
}
