namespace Cyleno.Messaging
{
    /// <summary>
    /// Progress values with a meaning of their own, passed where a step reports a message but no
    /// percentage. NotSpecified is 0, as VisioStarter passes with its own step messages.
    /// </summary>
    public enum Progress
    {
        NotSpecified = 0
    }
}
