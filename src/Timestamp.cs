using System;

public static class Timestamp
{
    /// <summary>
    /// Current Unix time in whole seconds.
    /// </summary>
    public static int get()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
