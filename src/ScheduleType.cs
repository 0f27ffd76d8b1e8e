namespace DORLAVIA
{
    /// <summary>
    /// TimeDelay fires after NotiConfig.TimeDelay minutes; TimeStatic at NotiConfig.TimeStatic the
    /// next day.
    /// </summary>
    public enum ScheduleType
    {
        TimeDelay,
        TimeStatic
    }
}
