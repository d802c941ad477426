namespace Selvaren.Net
{
    /// <summary>
    /// وضعیت اتصال گرفه
    /// </summary>
    public enum WorkstationStatus
    {
        Disconnected,
        Connected
    }
}
