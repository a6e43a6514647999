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

        // Names the Configurator uses for the same three kinds (its tactic containers, grids and XML
        // builders meet on these values).
        Blocked = Block,
        BlockedState = Block,
        InputState = Input,
        Locked = Block,
        OutputState = Output,
        Zone = Input,
        Зона = Input,
        Выход = Output
    }
}
