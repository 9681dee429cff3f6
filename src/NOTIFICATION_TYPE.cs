/// <summary>
/// Notification categories; RETENTION, with value 0, is the only one.
/// </summary>
public enum NOTIFICATION_TYPE
{
    RETENTION
}
