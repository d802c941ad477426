namespace Selvaren.Net
{
    /// <summary>
    /// نتیجه اجرای فرمان
    /// </summary>
    public enum CommandResult
    {
        CR_SUCCESS,
        CR_FAIL,
        CR_INVALID_PARAMETER,
        WorkstationAlreadyExist
    }
}
