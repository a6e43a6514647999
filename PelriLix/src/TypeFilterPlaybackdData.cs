namespace PelriLix
{
    /// <summary>
    /// Filter applied to data before it is played back.
    /// </summary>
    public enum TypeFilterPlaybackdData
    {
        None,
        Butterworth,
    }
}
