/*
 * Formats race times.
 */
public static class TimeUtils
{
    /// <summary>
    /// Minutes, seconds and hundredths, the hundredths cut rather than rounded: 83.456 gives
    /// "1:23.45".
    /// </summary>
    public static string GetTimeString(float seconds)
    {
        int hundredths = (int)(seconds * 100f);
        return string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, (hundredths / 100) % 60, hundredths % 100);
    }
}
