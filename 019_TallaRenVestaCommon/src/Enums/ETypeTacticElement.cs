namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// There are no display attributes, so these members are never shown by Display names.
    /// </summary>
    public enum ETypeTacticElement
    {
        Input,
        Output,
        Block,

        // Names the Configurator (002) uses, appended so earlier members keep their numbers.
        Blocked,
        BlockedState,
        InputState,
        Locked,
        OutputState,
        Zone,
        Зона,
        Выход = Output
    }
}
