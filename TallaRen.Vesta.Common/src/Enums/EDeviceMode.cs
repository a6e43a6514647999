namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// The numbers are implicit and follow the declaration order, so new modes belong at the end of
    /// the list; None sits in the middle at 7.
    /// </summary>
    public enum EDeviceMode
    {
        Panel,

        Keyboard,

        Exit, // выход

        Entry, // вход
        Detector,
        Aspiration,
        PowerSupply,
        None,
        EntryExit, // вход/выход
        IC,
        Poo,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        AccessPoint,
        AccessZone,
        Additional,
        AnalogInput,
        AnalogOutput,
        Block,
        Bootloader,
        BootloaderNf,
        BranchNode,
        Bus,
        Combined,
        Control,
        Controlled,
        ControlledAndStandby,
        Data,
        Device,
        DischargeLineSwitchBoard,
        EntryExitSignal,
        ExitAMK,
        ExitSirena,
        Fake,
        Fog,
        GuardZone,
        Heifron,
        ICEntry,
        InputHangingAdr,
        JamSafe,
        KeyboardUi = Keyboard, // a keyboard found by search: read (D2_read) and added as a Keyboard
        Lite = 39,
        LocalInput,
        LocalKeyboard,
        LocalOutput,
        Loop,
        Mado,
        Maintenance,
        Media,
        Mixing,
        Modbus = IC, // the IC-MB's mode in the catalogue
        ModbusDevice = 49,
        NoIndicator,
        Node,
        NotSet,
        Off,
        Output,
        POOEntry,
        Permanent,
        PooDevice,
        PooFlied,
        PowerSupplyControlModule,
        PowerSupplyModule,
        PressureControl,
        ProgrammDelayDetector,
        Reader,
        Registrator,
        Relay,
        RemoteKeyboard = Keyboard, // the catalogue's keyboards (D64, DCWF, DC3232, DCF) have Mode Keyboard
        Repeater = 67,
        Ring,
        STUZ,
        SecurityZone,
        Sending,
        Sensor,
        Sgd,
        SimpleReader,
        Smart,
        StrazhPro,
        Terminal,
        Timers,
        Updater40,
        Updater40Nf,
        UpdaterG33,
        UpdaterG33Nf = Poo, // a POO found by search (serial above the panels'): read (D2_read) as a POO
        UpdaterNf = Modbus, // an IC-MB found by search (serial below the keyboards'): read (D2_read) as an IC-MB
        UpdaterNfD11 = 84,
        VestaFire2,
        VestaStorage,
        VirtualDevice,
        Zone,
        ZoneAccsess,
        Zoned,
        Локальный,
        EntryAndExit = EntryExit,
        POO = Poo,
        keyboard = Keyboard,
        panel = Panel,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        Center = 92,
        Committable = 93,
        Complex = 94,
        Controller = 95,
        Door = 96,
        Event = 97,
        GlobalComplex = 98,
        Indication = 99,
        Input = 100,
        Module = 101,
        Nds = 102,
        Switch = 103,
        Visitors = 104,
        Wireless = 105,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        Normal = 106
    }
}
