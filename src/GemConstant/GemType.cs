namespace GemConstant
{
    /// <summary>
    /// Kinds of gem; the gem table names it per gem.
    /// </summary>
    public enum GemType
    {
        undefined,
        COMMON
    }
}
