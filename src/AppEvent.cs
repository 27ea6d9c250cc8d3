/*
 * An application event for the analytics service: its type and data strings.
 */
using System.Collections.Generic;

public class AppEvent
{
    public enum Type
    {
        DailyGift
    }

    public readonly Type m_type;
    public readonly List<string> m_data;

    public AppEvent(Type type, List<string> data)
    {
        m_type = type;
        m_data = data;
    }
}
