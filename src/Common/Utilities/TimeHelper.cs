namespace Common.Utilities
{
    /// <summary>
    /// Spans in DateTime ticks, to add to DateTime.Ticks values.
    /// </summary>
    public static class TimeHelper
    {
        public const long OneHour = System.TimeSpan.TicksPerHour;
        public const long OneDay = System.TimeSpan.TicksPerDay;
    }
}
