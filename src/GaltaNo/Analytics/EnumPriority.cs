namespace GaltaNo.Analytics
{
    /// <summary>
    /// Priority event of analytics.
    /// </summary>
    public enum EnumPriority
    {
        None = -1,
        /// <summary>
        /// Members are declared in order of rising priority, so their underlying values run Low 0
        /// to High 2.
        /// </summary>
        Low,
        Medium,
        High
    }
}
