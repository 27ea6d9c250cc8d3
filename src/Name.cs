/*
 * Fits a contestant's name to the length a result panel can show.
 */
public static class Name
{
    private const int c_maxLength = 12;

    /// <summary>
    /// Names longer than the panel's length are cut to it; shorter ones are returned unchanged.
    /// </summary>
    public static string Truncate(string name)
    {
        return name.Length > c_maxLength ? name.Substring(0, c_maxLength) : name;
    }
}
