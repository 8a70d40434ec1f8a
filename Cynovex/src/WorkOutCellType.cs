/*
 * Tells the two kinds of workout list cell apart: workout or upload.
 */
namespace Cynovex
{
    public enum WorkOutCellType
    {
        Workout,
        Upload
    }
}
