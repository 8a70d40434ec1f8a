namespace Cynovex
{
    /// <summary>
    /// A segment of a custom workout as listed on the custom workouts page.
    /// </summary>
    public class CustomWorkoutsModelItem
    {
        public string Title { get; set; }
        public string Target { get; set; }
        public string Mile { get; set; }
        public string Repeat { get; set; }
    }
}
