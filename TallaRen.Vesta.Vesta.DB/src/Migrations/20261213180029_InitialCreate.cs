/*
 * Builds the whole SQLite schema of a project file in one step: Up creates every table with its
 * foreign keys, then the lookup indexes, and Down drops all of the tables again. Each table is
 * created after the tables its foreign keys name, and Down removes them in the reverse order, with
 * join tables first and Devices, Descriptions and GeneralSettings last. Every entity table ends
 * with the same three columns: an autoincrement integer Id, an ElementGuid stored as text and a
 * required Name. Several tables hold a whole family of classes, told apart by a Discriminator
 * column. Deletes mostly cascade down to the rows that hang off a parent, while a few links to
 * shared rows are set to NULL instead.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace TallaRen.Vesta.Vesta.DB.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // AccessKeys has no foreign keys of its own. Every link to panels, keyboard elements
            // and logical elements lives in join tables created later, so deleting an access key
            // removes only those link rows through their cascades and leaves the rows on the other
            // side alone. Code is required text and Action a required integer.
            migrationBuilder.CreateTable(
                name: "AccessKeys",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Action = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // A single-column primary key on Id, together with the Sqlite:Autoincrement
                    // annotation, makes Id an INTEGER PRIMARY KEY AUTOINCREMENT. SQLite fills it
                    // on insert and never hands out a value twice: with rows 1 to 5 present and
                    // row 5 deleted, the next insert gets 6, not 5. The same pattern repeats on
                    // every entity table below.
                    table.PrimaryKey("PK_AccessKeys", x => x.Id);
                });

            // Descriptions form a tree inside one table. ParentId points at another Descriptions
            // row and is nullable, so a row with NULL there is a root. IsDefaultDescription is a
            // bool and, like every bool column in this schema, is kept as INTEGER 0 or 1.
            migrationBuilder.CreateTable(
                name: "Descriptions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentId = table.Column<int>(type: "INTEGER", nullable: true),
                    Abbreviation = table.Column<string>(type: "TEXT", nullable: false),
                    Notation = table.Column<string>(type: "TEXT", nullable: false),
                    IsDefaultDescription = table.Column<bool>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // This key is the target both of the self-link just below and of
                    // Devices.DescriptionId, which is created later.
                    table.PrimaryKey("PK_Descriptions", x => x.Id);
                    // Cascade on the self-link deletes a whole branch. With rows 1 (root), 2
                    // (ParentId 1) and 3 (ParentId 2), deleting 1 removes 2 and then 3. Devices
                    // that used any of them keep their rows, because their DescriptionId link uses
                    // SetNull instead.
                    table.ForeignKey(
                        name: "FK_Descriptions_Descriptions_ParentId",
                        column: x => x.ParentId,
                        principalTable: "Descriptions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // GeneralSettings holds project-wide texts, construction data and the floor range, all
            // required. MinFloor and MaxFloor are plain integers with no check constraint, so the
            // database itself accepts a row whose MinFloor is greater than its MaxFloor. Guid
            // values such as ElementGuid are stored as TEXT, so comparisons on them in SQL are
            // string comparisons.
            migrationBuilder.CreateTable(
                name: "GeneralSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TextSettingDetector = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingEntry = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingExit = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingIC = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingPanel = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingPoo = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingPowerSupply = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingSiren = table.Column<string>(type: "TEXT", nullable: false),
                    TextSettingStartModule = table.Column<string>(type: "TEXT", nullable: false),
                    PasswordConfig = table.Column<string>(type: "TEXT", nullable: false),
                    ConstructionName = table.Column<string>(type: "TEXT", nullable: false),
                    ConstructionDescription = table.Column<string>(type: "TEXT", nullable: false),
                    MinFloor = table.Column<int>(type: "INTEGER", nullable: false),
                    MaxFloor = table.Column<int>(type: "INTEGER", nullable: false),
                    IsBasement = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsZeroFloor = table.Column<bool>(type: "INTEGER", nullable: false),
                    AdditionalFloor1 = table.Column<string>(type: "TEXT", nullable: false),
                    AdditionalFloor2 = table.Column<string>(type: "TEXT", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Devices.SettingId refers to this key with SetNull. Deleting a settings row
                    // therefore leaves the devices in place with SettingId NULL.
                    table.PrimaryKey("PK_GeneralSettings", x => x.Id);
                });

            // Apart from the shared columns, Scripts carry only a required Code. Their contents
            // live in ScriptElements, which refers back through two separate columns, ScriptId and
            // ActionScriptId, with different uniqueness rules.
            migrationBuilder.CreateTable(
                name: "Scripts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a script cascades through both of those ScriptElements columns, so
                    // elements attached either way go with it.
                    table.PrimaryKey("PK_Scripts", x => x.Id);
                });

            // Devices keeps every device class in one table. Discriminator names the class of each
            // row, and SQLite does not enforce its declared length of 21. The long run of nullable
            // columns belongs to particular classes, so a row leaves NULL in the columns its class
            // lacks. Columns shared by all classes, such as Active, Type, AddressString and the
            // three delays, are NOT NULL. Address is nullable next to the required AddressString,
            // so a row can have address text but no number.
            migrationBuilder.CreateTable(
                name: "Devices",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentId = table.Column<int>(type: "INTEGER", nullable: true),
                    ParentPanelId = table.Column<int>(type: "INTEGER", nullable: true),
                    DescriptionId = table.Column<int>(type: "INTEGER", nullable: true),
                    SettingId = table.Column<int>(type: "INTEGER", nullable: true),
                    Active = table.Column<bool>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Address = table.Column<int>(type: "INTEGER", nullable: true),
                    AddressString = table.Column<string>(type: "TEXT", nullable: false),
                    SerialNumber = table.Column<string>(type: "TEXT", nullable: false),
                    State = table.Column<bool>(type: "INTEGER", nullable: false),
                    TextForLoading = table.Column<string>(type: "TEXT", nullable: true),
                    IsUniqTextForLoading = table.Column<bool>(type: "INTEGER", nullable: false),
                    CountNoAddressDevice = table.Column<int>(type: "INTEGER", nullable: false),
                    Floor = table.Column<string>(type: "TEXT", nullable: true),
                    NameRoom = table.Column<string>(type: "TEXT", nullable: true),
                    NumberRoom = table.Column<string>(type: "TEXT", nullable: true),
                    Notation = table.Column<string>(type: "TEXT", nullable: true),
                    TypeEntry = table.Column<int>(type: "INTEGER", nullable: true),
                    TypeSignal = table.Column<int>(type: "INTEGER", nullable: true),
                    FailureDelay = table.Column<int>(type: "INTEGER", nullable: false),
                    FailureOffDelay = table.Column<int>(type: "INTEGER", nullable: false),
                    NoAnswerDelay = table.Column<int>(type: "INTEGER", nullable: false),
                    NoBadToZone = table.Column<bool>(type: "INTEGER", nullable: false),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    AlarmDelay = table.Column<int>(type: "INTEGER", nullable: true),
                    AlarmOffDelay = table.Column<int>(type: "INTEGER", nullable: true),
                    EAlarm = table.Column<int>(type: "INTEGER", nullable: true),
                    EBreak = table.Column<int>(type: "INTEGER", nullable: true),
                    EShort = table.Column<int>(type: "INTEGER", nullable: true),
                    EnableAlarmAfterBad = table.Column<bool>(type: "INTEGER", nullable: true),
                    EnableAutoRearm = table.Column<bool>(type: "INTEGER", nullable: true),
                    EnableResetShl = table.Column<bool>(type: "INTEGER", nullable: true),
                    InvertAlarm = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoBadIfZoneAlarm = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoBadNet = table.Column<int>(type: "INTEGER", nullable: true),
                    InternalLedOff = table.Column<bool>(type: "INTEGER", nullable: true),
                    PreDust = table.Column<int>(type: "INTEGER", nullable: true),
                    FlowRate = table.Column<int>(type: "INTEGER", nullable: true),
                    FlowSensitivity = table.Column<int>(type: "INTEGER", nullable: true),
                    SmokeDay = table.Column<int>(type: "INTEGER", nullable: true),
                    Sensitivity = table.Column<int>(type: "INTEGER", nullable: true),
                    SlowComp = table.Column<int>(type: "INTEGER", nullable: true),
                    FireDetectorType = table.Column<int>(type: "INTEGER", nullable: true),
                    IsHeating = table.Column<bool>(type: "INTEGER", nullable: true),
                    PerformanceMode = table.Column<int>(type: "INTEGER", nullable: true),
                    ThresholdLevel = table.Column<int>(type: "INTEGER", nullable: true),
                    RiseFire = table.Column<int>(type: "INTEGER", nullable: true),
                    TermFire = table.Column<int>(type: "INTEGER", nullable: true),
                    Signal = table.Column<int>(type: "INTEGER", nullable: true),
                    ActiveMode = table.Column<int>(type: "INTEGER", nullable: true),
                    PassiveMode = table.Column<int>(type: "INTEGER", nullable: true),
                    ActiveTime = table.Column<int>(type: "INTEGER", nullable: true),
                    AutoOffIfBad = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoFailureIfOff = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoFailureIfOn = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoFailureIfZoneAlarm = table.Column<bool>(type: "INTEGER", nullable: true),
                    PowerOff = table.Column<int>(type: "INTEGER", nullable: true),
                    PowerOn = table.Column<int>(type: "INTEGER", nullable: true),
                    StartStage = table.Column<int>(type: "INTEGER", nullable: true),
                    NetCheckModeOff = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckModeOn = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckModeButtonOff = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckModeButtonOn = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckMode1Off = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckMode2Off = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckMode1On = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetCheckMode2On = table.Column<bool>(type: "INTEGER", nullable: true),
                    LightMode = table.Column<int>(type: "INTEGER", nullable: true),
                    Tonality = table.Column<int>(type: "INTEGER", nullable: true),
                    Version = table.Column<uint>(type: "INTEGER", nullable: true),
                    CheckConnectRs1 = table.Column<bool>(type: "INTEGER", nullable: true),
                    CheckConnectRs2 = table.Column<bool>(type: "INTEGER", nullable: true),
                    OldConfig = table.Column<string>(type: "TEXT", nullable: true),
                    BaudRate = table.Column<int>(type: "INTEGER", nullable: true),
                    Parity = table.Column<int>(type: "INTEGER", nullable: true),
                    Password2 = table.Column<string>(type: "TEXT", nullable: true),
                    Password3 = table.Column<string>(type: "TEXT", nullable: true),
                    Format = table.Column<uint>(type: "INTEGER", nullable: true),
                    DataVersion = table.Column<DateTime>(type: "TEXT", nullable: true),
                    CheckLeakage = table.Column<bool>(type: "INTEGER", nullable: true),
                    CheckLoopDev = table.Column<bool>(type: "INTEGER", nullable: true),
                    CheckLoopRs = table.Column<bool>(type: "INTEGER", nullable: true),
                    CheckPower = table.Column<bool>(type: "INTEGER", nullable: true),
                    NoSound = table.Column<bool>(type: "INTEGER", nullable: true),
                    KeepAttentionMsg = table.Column<int>(type: "INTEGER", nullable: true),
                    KeepBadMsg = table.Column<int>(type: "INTEGER", nullable: true),
                    LedAttentionMode = table.Column<int>(type: "INTEGER", nullable: true),
                    LedBadMode = table.Column<int>(type: "INTEGER", nullable: true),
                    LedFireMode = table.Column<int>(type: "INTEGER", nullable: true),
                    LedNormaMode = table.Column<int>(type: "INTEGER", nullable: true),
                    Password2String = table.Column<string>(type: "TEXT", nullable: true),
                    Password3String = table.Column<string>(type: "TEXT", nullable: true),
                    LinkCount = table.Column<int>(type: "INTEGER", nullable: true),
                    Gate = table.Column<string>(type: "TEXT", nullable: true),
                    IpPoo = table.Column<string>(type: "TEXT", nullable: true),
                    Mask = table.Column<string>(type: "TEXT", nullable: true),
                    IsDhcp = table.Column<bool>(type: "INTEGER", nullable: true),
                    PooDevice_CheckPower = table.Column<bool>(type: "INTEGER", nullable: true),
                    NetMode = table.Column<int>(type: "INTEGER", nullable: true),
                    TimeoutMainLine = table.Column<int>(type: "INTEGER", nullable: true),
                    TimeoutReserveLine = table.Column<int>(type: "INTEGER", nullable: true),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Among the class-specific columns above, Version and Format are uint values
                    // kept in INTEGER, which in SQLite is 64-bit signed and so holds the whole
                    // range from 0 to 4294967295. DataVersion is a DateTime stored as TEXT.
                    // PooDevice_CheckPower is a column apart from CheckPower, so each row stores
                    // the two values independently.
                    table.PrimaryKey("PK_Devices", x => x.Id);
                    // SetNull: deleting a description clears DescriptionId on the devices that
                    // used it rather than deleting those devices.
                    table.ForeignKey(
                        name: "FK_Devices_Descriptions_DescriptionId",
                        column: x => x.DescriptionId,
                        principalTable: "Descriptions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                    // ParentId nests devices in a tree within this table, and Cascade removes a
                    // whole subtree. Deleting device 10 deletes every device with ParentId 10,
                    // then every device under those, and so on down.
                    table.ForeignKey(
                        name: "FK_Devices_Devices_ParentId",
                        column: x => x.ParentId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // This is a second self-link, through ParentPanelId and also Cascade, so a
                    // device row disappears when either its direct parent or its panel row is
                    // deleted. Deleting a panel also reaches Groups, Rays, Tactics, PooClients,
                    // ModbusRegisters and the link tables that point at Devices with Cascade, and
                    // from them their own dependents. SQLite accepts such overlapping cascade
                    // paths.
                    table.ForeignKey(
                        name: "FK_Devices_Devices_ParentPanelId",
                        column: x => x.ParentPanelId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting the settings row a device points to only clears SettingId. The
                    // device itself stays.
                    table.ForeignKey(
                        name: "FK_Devices_GeneralSettings_SettingId",
                        column: x => x.SettingId,
                        principalTable: "GeneralSettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                });

            // Groups belong to a panel row of Devices through ParentPanelId. All their settings
            // are NOT NULL and have no defaults here, so any insert must supply every mode, delay
            // and flag. IsGeneralGroup and GeneralGroupType are ordinary columns of this table, so
            // general groups are stored alongside all other groups.
            migrationBuilder.CreateTable(
                name: "Groups",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentPanelId = table.Column<int>(type: "INTEGER", nullable: true),
                    Address = table.Column<int>(type: "INTEGER", nullable: true),
                    AddressString = table.Column<string>(type: "TEXT", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    IsGeneralGroup = table.Column<bool>(type: "INTEGER", nullable: false),
                    GeneralGroupType = table.Column<int>(type: "INTEGER", nullable: false),
                    Blocked = table.Column<int>(type: "INTEGER", nullable: false),
                    AutoOnInit = table.Column<int>(type: "INTEGER", nullable: false),
                    InitOn = table.Column<int>(type: "INTEGER", nullable: false),
                    ResumeStartRestart = table.Column<int>(type: "INTEGER", nullable: false),
                    StopIfNoStart = table.Column<int>(type: "INTEGER", nullable: false),
                    FailureIfAuxFailure = table.Column<bool>(type: "INTEGER", nullable: false),
                    FailureIfReserveFailure = table.Column<bool>(type: "INTEGER", nullable: false),
                    IgnoreLackDevices = table.Column<bool>(type: "INTEGER", nullable: false),
                    IgnoreReset = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsSoundZone = table.Column<bool>(type: "INTEGER", nullable: false),
                    RestoreAutoOnDoor = table.Column<bool>(type: "INTEGER", nullable: false),
                    SkipStartMsg = table.Column<bool>(type: "INTEGER", nullable: false),
                    StartDelay = table.Column<int>(type: "INTEGER", nullable: false),
                    StartDelay2 = table.Column<int>(type: "INTEGER", nullable: false),
                    StartDelay3 = table.Column<int>(type: "INTEGER", nullable: false),
                    StartReserveIfSuccessOff = table.Column<bool>(type: "INTEGER", nullable: false),
                    StartStepTime = table.Column<int>(type: "INTEGER", nullable: false),
                    StartSuccessTime = table.Column<int>(type: "INTEGER", nullable: false),
                    StopDelay = table.Column<int>(type: "INTEGER", nullable: false),
                    StopIfStartReserve = table.Column<bool>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // This key is the target of LogicalElements.GroupId, KeyboardElements.ZoneId
                    // and both sides of the two group-to-group join tables created later.
                    table.PrimaryKey("PK_Groups", x => x.Id);
                    // Cascade: deleting the panel device deletes its groups. That in turn removes
                    // their logical element, their pairs in GroupAdditionalGroups and
                    // GroupReservGroups, and ZoneId on keyboard elements that pointed at them,
                    // which is set to NULL.
                    table.ForeignKey(
                        name: "FK_Groups_Devices_ParentPanelId",
                        column: x => x.ParentPanelId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PanelAccessKeys is a pure many-to-many join between access keys and panel rows of
            // Devices. It has no Id; each row says only that one key is linked to one panel.
            migrationBuilder.CreateTable(
                name: "PanelAccessKeys",
                columns: table => new
                {
                    AccessKeysId = table.Column<int>(type: "INTEGER", nullable: false),
                    PanelsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The composite primary key rejects a duplicate pair, so linking key 4 to
                    // panel 9 a second time fails. Its index leads with AccessKeysId, which
                    // already serves lookups by key. The separate IX_PanelAccessKeys_PanelsId
                    // created further down serves lookups by panel. Every join table below uses
                    // this same layout.
                    table.PrimaryKey("PK_PanelAccessKeys", x => new { x.AccessKeysId, x.PanelsId });
                    // Both sides cascade: deleting the access key removes its link rows here and
                    // never touches the panel device.
                    table.ForeignKey(
                        name: "FK_PanelAccessKeys_AccessKeys_AccessKeysId",
                        column: x => x.AccessKeysId,
                        principalTable: "AccessKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Likewise, deleting the panel device removes only its link rows and leaves
                    // the access key in place for other panels.
                    table.ForeignKey(
                        name: "FK_PanelAccessKeys_Devices_PanelsId",
                        column: x => x.PanelsId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PanelShowMsgDevices links two rows of the same Devices table, a panel and a device
            // whose messages it shows. Both foreign keys therefore target Devices, and deleting
            // either device removes the link.
            migrationBuilder.CreateTable(
                name: "PanelShowMsgDevices",
                columns: table => new
                {
                    PanelId = table.Column<int>(type: "INTEGER", nullable: false),
                    ShowMsgDevicesId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // PanelId leads the key, so the reverse lookup by ShowMsgDevicesId gets its
                    // own index further down. A device can pair with itself, since no constraint
                    // keeps the two ids apart.
                    table.PrimaryKey("PK_PanelShowMsgDevices", x => new { x.PanelId, x.ShowMsgDevicesId });
                    table.ForeignKey(
                        name: "FK_PanelShowMsgDevices_Devices_PanelId",
                        column: x => x.PanelId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PanelShowMsgDevices_Devices_ShowMsgDevicesId",
                        column: x => x.ShowMsgDevicesId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PooClients hang off a device row through PooId. Each holds a client address as text,
            // a port and two timeout integers. PortClient has no range check, so the database
            // accepts values outside 0 to 65535.
            migrationBuilder.CreateTable(
                name: "PooClients",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PooId = table.Column<int>(type: "INTEGER", nullable: true),
                    IpClient = table.Column<string>(type: "TEXT", nullable: false),
                    PortClient = table.Column<int>(type: "INTEGER", nullable: false),
                    TimeoutAnswer = table.Column<int>(type: "INTEGER", nullable: false),
                    TimeoutMessage = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PooClients", x => x.Id);
                    // Deleting the parent device deletes its clients. A client whose PooId is NULL
                    // is tied to no device and is never touched by device deletes.
                    table.ForeignKey(
                        name: "FK_PooClients_Devices_PooId",
                        column: x => x.PooId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Rays follow the same panel ownership as Groups. ERayType is their only nullable
            // setting; Algorithm, Reask, ReaskTime and Blocked are required integers.
            migrationBuilder.CreateTable(
                name: "Rays",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentPanelId = table.Column<int>(type: "INTEGER", nullable: true),
                    Address = table.Column<int>(type: "INTEGER", nullable: true),
                    AddressString = table.Column<string>(type: "TEXT", nullable: false),
                    Algorithm = table.Column<int>(type: "INTEGER", nullable: false),
                    ERayType = table.Column<int>(type: "INTEGER", nullable: true),
                    Reask = table.Column<int>(type: "INTEGER", nullable: false),
                    ReaskTime = table.Column<int>(type: "INTEGER", nullable: false),
                    Blocked = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // This key is the target of LogicalElements.RayId, RayExitDevices and
                    // SectionFireZones, all of which cascade from it.
                    table.PrimaryKey("PK_Rays", x => x.Id);
                    // Cascade from the panel. Deleting a ray also removes its logical element, its
                    // RayExitDevices links and its SectionFireZones links.
                    table.ForeignKey(
                        name: "FK_Rays_Devices_ParentPanelId",
                        column: x => x.ParentPanelId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Tactics may belong to a panel row, but ParentPanelId is nullable, so a tactic with
            // NULL there has no owning device and survives any device delete. FlagNumber,
            // GlobalTactic and Type are required integers.
            migrationBuilder.CreateTable(
                name: "Tactics",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentPanelId = table.Column<int>(type: "INTEGER", nullable: true),
                    FlagNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    GlobalTactic = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // TacticElements cascade from this key and ScriptElements.TacticId is set to
                    // NULL from it, so deleting a tactic treats those two kinds of dependents
                    // differently.
                    table.PrimaryKey("PK_Tactics", x => x.Id);
                    // Deleting the owning panel deletes its tactics, which then deletes their
                    // TacticElements and clears TacticId on script elements that referred to them.
                    table.ForeignKey(
                        name: "FK_Tactics_Devices_ParentPanelId",
                        column: x => x.ParentPanelId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // GroupAdditionalGroups is a many-to-many self-join on Groups with ordered pairs. The
            // pair (3, 7) says group 7 is an additional group of group 3, and it is a different
            // row from (7, 3). No check keeps a group from pairing with itself.
            migrationBuilder.CreateTable(
                name: "GroupAdditionalGroups",
                columns: table => new
                {
                    GroupId = table.Column<int>(type: "INTEGER", nullable: false),
                    AdditionalGroupId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // GroupId leads the key, so lookups from the AdditionalGroupId side use
                    // IX_GroupAdditionalGroups_AdditionalGroupId below.
                    table.PrimaryKey("PK_GroupAdditionalGroups", x => new { x.GroupId, x.AdditionalGroupId });
                    // Cascade on both columns: deleting group 7 removes every pair it appears in,
                    // whichever side it is on.
                    table.ForeignKey(
                        name: "FK_GroupAdditionalGroups_Groups_AdditionalGroupId",
                        column: x => x.AdditionalGroupId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_GroupAdditionalGroups_Groups_GroupId",
                        column: x => x.GroupId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // GroupReservGroups has the same self-join shape for the reserve relation. Because it
            // is kept in its own table, the same pair can exist in both relations without
            // conflict.
            migrationBuilder.CreateTable(
                name: "GroupReservGroups",
                columns: table => new
                {
                    GroupId = table.Column<int>(type: "INTEGER", nullable: false),
                    ReservGroupId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GroupReservGroups", x => new { x.GroupId, x.ReservGroupId });
                    // As in the table above, deleting either group removes the pair only, never
                    // the other group.
                    table.ForeignKey(
                        name: "FK_GroupReservGroups_Groups_GroupId",
                        column: x => x.GroupId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_GroupReservGroups_Groups_ReservGroupId",
                        column: x => x.ReservGroupId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // KeyboardElements holds several classes in one table, told apart by Discriminator
            // (declared length 21, not enforced by SQLite). A row can point at another row of this
            // table through KeyboardId. Address, Description, FontSize (a double kept as REAL) and
            // Orientation are shared and required; the rest are nullable because each belongs only
            // to some classes. PublicLed_Type and PublicLed_Sound are separate from Type and
            // Sound, so one row can hold different values in each pair.
            migrationBuilder.CreateTable(
                name: "KeyboardElements",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    KeyboardId = table.Column<int>(type: "INTEGER", nullable: true),
                    Address = table.Column<int>(type: "INTEGER", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: false),
                    FontSize = table.Column<double>(type: "REAL", nullable: false),
                    Orientation = table.Column<int>(type: "INTEGER", nullable: false),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: true),
                    Access = table.Column<int>(type: "INTEGER", nullable: true),
                    Action = table.Column<int>(type: "INTEGER", nullable: true),
                    DeviceId = table.Column<int>(type: "INTEGER", nullable: true),
                    CheckConnectRs1 = table.Column<bool>(type: "INTEGER", nullable: true),
                    CheckConnectRs2 = table.Column<bool>(type: "INTEGER", nullable: true),
                    DataVersion = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Format = table.Column<uint>(type: "INTEGER", nullable: true),
                    Version = table.Column<uint>(type: "INTEGER", nullable: true),
                    OldConfig = table.Column<string>(type: "TEXT", nullable: true),
                    LedColor = table.Column<int>(type: "INTEGER", nullable: true),
                    Mode = table.Column<int>(type: "INTEGER", nullable: true),
                    Sound = table.Column<bool>(type: "INTEGER", nullable: true),
                    PublicLed_Type = table.Column<int>(type: "INTEGER", nullable: true),
                    FailType = table.Column<int>(type: "INTEGER", nullable: true),
                    Use = table.Column<bool>(type: "INTEGER", nullable: true),
                    PublicLed_Sound = table.Column<bool>(type: "INTEGER", nullable: true),
                    ZoneId = table.Column<int>(type: "INTEGER", nullable: true),
                    LeakageSound = table.Column<bool>(type: "INTEGER", nullable: true),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Most of the keyboard-side join tables created later point at this key, so
                    // deleting an element here also clears its links there.
                    table.PrimaryKey("PK_KeyboardElements", x => x.Id);
                    // DeviceId ties an element to a device row with Cascade. The unique index
                    // IX_KeyboardElements_DeviceId below allows at most one element per device.
                    // SQLite treats NULLs as distinct in a unique index, so any number of elements
                    // may leave DeviceId NULL.
                    table.ForeignKey(
                        name: "FK_KeyboardElements_Devices_DeviceId",
                        column: x => x.DeviceId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // ZoneId refers to Groups with SetNull: deleting the group leaves the element
                    // in place and only clears ZoneId.
                    table.ForeignKey(
                        name: "FK_KeyboardElements_Groups_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a row cascades to every row whose KeyboardId names it, and from
                    // those on to rows that name them. Their access key, device, zone, LED and
                    // section links then go through the cascades of the join tables.
                    table.ForeignKey(
                        name: "FK_KeyboardElements_KeyboardElements_KeyboardId",
                        column: x => x.KeyboardId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LogicalElements is the hub that most link tables point at. A row may refer to a
            // device, a group and a ray, each nullable, and to a parent row in the same table.
            // GroupDevice is a required integer and AddressString required text. Nothing in the
            // schema makes exactly one of DeviceId, GroupId and RayId set, so rows with none or
            // with several are storable.
            migrationBuilder.CreateTable(
                name: "LogicalElements",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentId = table.Column<int>(type: "INTEGER", nullable: true),
                    DeviceId = table.Column<int>(type: "INTEGER", nullable: true),
                    GroupId = table.Column<int>(type: "INTEGER", nullable: true),
                    RayId = table.Column<int>(type: "INTEGER", nullable: true),
                    GroupDevice = table.Column<int>(type: "INTEGER", nullable: false),
                    AddressString = table.Column<string>(type: "TEXT", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Twelve later tables point at this key: TacticElements, ModbusRegisters,
                    // ScriptElementElements and the access key, key, LED and public LED link
                    // tables.
                    table.PrimaryKey("PK_LogicalElements", x => x.Id);
                    // Deleting a device deletes every logical element that refers to it. DeviceId
                    // is not unique, so one device can have many such rows.
                    table.ForeignKey(
                        name: "FK_LogicalElements_Devices_DeviceId",
                        column: x => x.DeviceId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Groups. IX_LogicalElements_GroupId below is unique, so a group
                    // is referred to by at most one logical element, while many rows may leave
                    // GroupId NULL.
                    table.ForeignKey(
                        name: "FK_LogicalElements_Groups_GroupId",
                        column: x => x.GroupId,
                        principalTable: "Groups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Self-link with Cascade: deleting a logical element removes its child rows,
                    // and each removal cascades further into TacticElements, ModbusRegisters and
                    // every link table that points at LogicalElements.
                    table.ForeignKey(
                        name: "FK_LogicalElements_LogicalElements_ParentId",
                        column: x => x.ParentId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // RayId follows the same rule as GroupId, with Cascade from Rays and a unique
                    // index below, so each ray has at most one logical element.
                    table.ForeignKey(
                        name: "FK_LogicalElements_Rays_RayId",
                        column: x => x.RayId,
                        principalTable: "Rays",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RayExitDevices links rays to device rows. Its key leads with ExitsDevicesId, so the
            // index created below covers ExitsRaysId for lookups from the ray side.
            migrationBuilder.CreateTable(
                name: "RayExitDevices",
                columns: table => new
                {
                    ExitsDevicesId = table.Column<int>(type: "INTEGER", nullable: false),
                    ExitsRaysId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RayExitDevices", x => new { x.ExitsDevicesId, x.ExitsRaysId });
                    table.ForeignKey(
                        name: "FK_RayExitDevices_Devices_ExitsDevicesId",
                        column: x => x.ExitsDevicesId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RayExitDevices_Rays_ExitsRaysId",
                        column: x => x.ExitsRaysId,
                        principalTable: "Rays",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ScriptElements holds several classes in one table (Discriminator, declared length 34
            // and not enforced by SQLite), arranged as a tree through ParentElementId. Number and
            // ConditionElement are required integers on every row. The remaining typed columns are
            // nullable because each is used only by some of the classes.
            migrationBuilder.CreateTable(
                name: "ScriptElements",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParentElementId = table.Column<int>(type: "INTEGER", nullable: true),
                    TacticId = table.Column<int>(type: "INTEGER", nullable: true),
                    ConditionElement = table.Column<int>(type: "INTEGER", nullable: false),
                    Number = table.Column<int>(type: "INTEGER", nullable: false),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    ActionScriptId = table.Column<int>(type: "INTEGER", nullable: true),
                    EActionScript = table.Column<int>(type: "INTEGER", nullable: true),
                    Interval = table.Column<int>(type: "INTEGER", nullable: true),
                    ConditionType = table.Column<int>(type: "INTEGER", nullable: true),
                    Inverse = table.Column<bool>(type: "INTEGER", nullable: true),
                    ScriptId = table.Column<int>(type: "INTEGER", nullable: true),
                    OperatorScript = table.Column<int>(type: "INTEGER", nullable: true),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // ScriptElementElements is the only table that points at this key from
                    // outside.
                    table.PrimaryKey("PK_ScriptElements", x => x.Id);
                    // Cascade down the tree: with element 1 at the top, 2 under 1 and 3 under 2,
                    // deleting 1 removes 2 and 3 as well, together with their
                    // ScriptElementElements links.
                    table.ForeignKey(
                        name: "FK_ScriptElements_ScriptElements_ParentElementId",
                        column: x => x.ParentElementId,
                        principalTable: "ScriptElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // ActionScriptId refers to Scripts with Cascade and has only a plain index
                    // below. Many elements may refer to the same script this way, and all of them
                    // go when that script is deleted.
                    table.ForeignKey(
                        name: "FK_ScriptElements_Scripts_ActionScriptId",
                        column: x => x.ActionScriptId,
                        principalTable: "Scripts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // ScriptId also cascades from Scripts, but IX_ScriptElements_ScriptId is
                    // unique, so at most one element can name a given script through this column.
                    // An insert naming a script already used here fails. Deleting a script can
                    // therefore remove rows through either column.
                    table.ForeignKey(
                        name: "FK_ScriptElements_Scripts_ScriptId",
                        column: x => x.ScriptId,
                        principalTable: "Scripts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Unlike the other links of this table, TacticId uses SetNull. Deleting a
                    // tactic keeps its script elements and only clears their TacticId.
                    table.ForeignKey(
                        name: "FK_ScriptElements_Tactics_TacticId",
                        column: x => x.TacticId,
                        principalTable: "Tactics",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                });

            // KeyAccessKeys joins access keys to KeyboardElements rows, with the composite key and
            // the two cascading foreign keys of the PanelAccessKeys layout. Deleting either side
            // removes only the link.
            migrationBuilder.CreateTable(
                name: "KeyAccessKeys",
                columns: table => new
                {
                    AccessKeysId = table.Column<int>(type: "INTEGER", nullable: false),
                    KeysId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // AccessKeysId leads the key, so IX_KeyAccessKeys_KeysId below serves lookups
                    // from the keyboard element side.
                    table.PrimaryKey("PK_KeyAccessKeys", x => new { x.AccessKeysId, x.KeysId });
                    table.ForeignKey(
                        name: "FK_KeyAccessKeys_AccessKeys_AccessKeysId",
                        column: x => x.AccessKeysId,
                        principalTable: "AccessKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_KeyAccessKeys_KeyboardElements_KeysId",
                        column: x => x.KeysId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // KeyboardAccessKeys has exactly the same shape and targets as KeyAccessKeys. The
            // schema cannot tell which KeyboardElements rows belong in which table, so the same
            // element and key can be linked in both.
            migrationBuilder.CreateTable(
                name: "KeyboardAccessKeys",
                columns: table => new
                {
                    AccessKeysId = table.Column<int>(type: "INTEGER", nullable: false),
                    KeyboardsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // As above, the extra index below covers KeyboardsId for lookups from the
                    // element side.
                    table.PrimaryKey("PK_KeyboardAccessKeys", x => new { x.AccessKeysId, x.KeyboardsId });
                    table.ForeignKey(
                        name: "FK_KeyboardAccessKeys_AccessKeys_AccessKeysId",
                        column: x => x.AccessKeysId,
                        principalTable: "AccessKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_KeyboardAccessKeys_KeyboardElements_KeyboardsId",
                        column: x => x.KeyboardsId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SectionDoneOkDevices links KeyboardElements rows to device rows. Its key leads with
            // the device id, so lookups from the element side use
            // IX_SectionDoneOkDevices_DoneOkSectionsId below.
            migrationBuilder.CreateTable(
                name: "SectionDoneOkDevices",
                columns: table => new
                {
                    DoneOkDevicesId = table.Column<int>(type: "INTEGER", nullable: false),
                    DoneOkSectionsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SectionDoneOkDevices", x => new { x.DoneOkDevicesId, x.DoneOkSectionsId });
                    table.ForeignKey(
                        name: "FK_SectionDoneOkDevices_Devices_DoneOkDevicesId",
                        column: x => x.DoneOkDevicesId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SectionDoneOkDevices_KeyboardElements_DoneOkSectionsId",
                        column: x => x.DoneOkSectionsId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SectionDoorDevices repeats that shape as a second, independent device list of the
            // same elements, so one device may appear in both lists for the same element.
            migrationBuilder.CreateTable(
                name: "SectionDoorDevices",
                columns: table => new
                {
                    DoorDevicesId = table.Column<int>(type: "INTEGER", nullable: false),
                    DoorSectionsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SectionDoorDevices", x => new { x.DoorDevicesId, x.DoorSectionsId });
                    table.ForeignKey(
                        name: "FK_SectionDoorDevices_Devices_DoorDevicesId",
                        column: x => x.DoorDevicesId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SectionDoorDevices_KeyboardElements_DoorSectionsId",
                        column: x => x.DoorSectionsId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SectionFireZones links KeyboardElements rows to Rays, not to Groups. Deleting the
            // ray or the element removes only the link.
            migrationBuilder.CreateTable(
                name: "SectionFireZones",
                columns: table => new
                {
                    FireZonesId = table.Column<int>(type: "INTEGER", nullable: false),
                    SectionId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SectionFireZones", x => new { x.FireZonesId, x.SectionId });
                    table.ForeignKey(
                        name: "FK_SectionFireZones_KeyboardElements_SectionId",
                        column: x => x.SectionId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SectionFireZones_Rays_FireZonesId",
                        column: x => x.FireZonesId,
                        principalTable: "Rays",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SectionLeakageDevices is the third device list of this kind, again with the device
            // id leading the key and cascades on both sides.
            migrationBuilder.CreateTable(
                name: "SectionLeakageDevices",
                columns: table => new
                {
                    LeakageDevicesId = table.Column<int>(type: "INTEGER", nullable: false),
                    LeakageSectionsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SectionLeakageDevices", x => new { x.LeakageDevicesId, x.LeakageSectionsId });
                    table.ForeignKey(
                        name: "FK_SectionLeakageDevices_Devices_LeakageDevicesId",
                        column: x => x.LeakageDevicesId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SectionLeakageDevices_KeyboardElements_LeakageSectionsId",
                        column: x => x.LeakageSectionsId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AccessKeyDeviceElements and AccessKeyZoneElements both join access keys to
            // LogicalElements rows as two separate lists, so one logical element may be in both
            // lists of the same key.
            migrationBuilder.CreateTable(
                name: "AccessKeyDeviceElements",
                columns: table => new
                {
                    AccessKeyId = table.Column<int>(type: "INTEGER", nullable: false),
                    DeviceLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // AccessKeyId leads the key, so
                    // IX_AccessKeyDeviceElements_DeviceLogicalElementsId below serves lookups by
                    // logical element.
                    table.PrimaryKey("PK_AccessKeyDeviceElements", x => new { x.AccessKeyId, x.DeviceLogicalElementsId });
                    table.ForeignKey(
                        name: "FK_AccessKeyDeviceElements_AccessKeys_AccessKeyId",
                        column: x => x.AccessKeyId,
                        principalTable: "AccessKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AccessKeyDeviceElements_LogicalElements_DeviceLogicalElementsId",
                        column: x => x.DeviceLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is the second list between the same two tables. Each list cascades on its own,
            // so deleting a logical element clears it from both lists at once.
            migrationBuilder.CreateTable(
                name: "AccessKeyZoneElements",
                columns: table => new
                {
                    AccessKey1Id = table.Column<int>(type: "INTEGER", nullable: false),
                    ZoneLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccessKeyZoneElements", x => new { x.AccessKey1Id, x.ZoneLogicalElementsId });
                    table.ForeignKey(
                        name: "FK_AccessKeyZoneElements_AccessKeys_AccessKey1Id",
                        column: x => x.AccessKey1Id,
                        principalTable: "AccessKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AccessKeyZoneElements_LogicalElements_ZoneLogicalElementsId",
                        column: x => x.ZoneLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // KeyDeviceElements and KeyZoneElements join KeyboardElements rows to LogicalElements
            // as two lists. Here the logical element id leads the key, while in KeyZoneElements
            // Key1Id leads it, so each table's extra index sits on a different side.
            migrationBuilder.CreateTable(
                name: "KeyDeviceElements",
                columns: table => new
                {
                    DeviceLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false),
                    KeyId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KeyDeviceElements", x => new { x.DeviceLogicalElementsId, x.KeyId });
                    table.ForeignKey(
                        name: "FK_KeyDeviceElements_KeyboardElements_KeyId",
                        column: x => x.KeyId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_KeyDeviceElements_LogicalElements_DeviceLogicalElementsId",
                        column: x => x.DeviceLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // KeyZoneElements is the zone list of the same pair of tables. Its extra index covers
            // ZoneLogicalElementsId because Key1Id already leads the key.
            migrationBuilder.CreateTable(
                name: "KeyZoneElements",
                columns: table => new
                {
                    Key1Id = table.Column<int>(type: "INTEGER", nullable: false),
                    ZoneLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KeyZoneElements", x => new { x.Key1Id, x.ZoneLogicalElementsId });
                    table.ForeignKey(
                        name: "FK_KeyZoneElements_KeyboardElements_Key1Id",
                        column: x => x.Key1Id,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_KeyZoneElements_LogicalElements_ZoneLogicalElementsId",
                        column: x => x.ZoneLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LedDeviceElements and LedZoneElements repeat the pair of lists for other
            // KeyboardElements rows. The key layouts match the two tables above: the logical
            // element id leads in the first, and Led1Id leads in the second.
            migrationBuilder.CreateTable(
                name: "LedDeviceElements",
                columns: table => new
                {
                    DeviceLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false),
                    LedId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LedDeviceElements", x => new { x.DeviceLogicalElementsId, x.LedId });
                    table.ForeignKey(
                        name: "FK_LedDeviceElements_KeyboardElements_LedId",
                        column: x => x.LedId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LedDeviceElements_LogicalElements_DeviceLogicalElementsId",
                        column: x => x.DeviceLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LedZoneElements is the zone list of that pair. Because Led1Id leads its key, the
            // index below covers ZoneLogicalElementsId.
            migrationBuilder.CreateTable(
                name: "LedZoneElements",
                columns: table => new
                {
                    Led1Id = table.Column<int>(type: "INTEGER", nullable: false),
                    ZoneLogicalElementsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LedZoneElements", x => new { x.Led1Id, x.ZoneLogicalElementsId });
                    table.ForeignKey(
                        name: "FK_LedZoneElements_KeyboardElements_Led1Id",
                        column: x => x.Led1Id,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LedZoneElements_LogicalElements_ZoneLogicalElementsId",
                        column: x => x.ZoneLogicalElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ModbusRegisters hang off a device through ModbusId and may also refer to a logical
            // element. Address is a required integer with no uniqueness, so two registers of one
            // device can share an address.
            migrationBuilder.CreateTable(
                name: "ModbusRegisters",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ModbusId = table.Column<int>(type: "INTEGER", nullable: true),
                    LogicalElementId = table.Column<int>(type: "INTEGER", nullable: true),
                    Address = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ModbusRegisters", x => x.Id);
                    // Deleting the device deletes its registers.
                    table.ForeignKey(
                        name: "FK_ModbusRegisters_Devices_ModbusId",
                        column: x => x.ModbusId,
                        principalTable: "Devices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // A register is also deleted with its logical element, so it goes when either
                    // of its two parents is deleted first.
                    table.ForeignKey(
                        name: "FK_ModbusRegisters_LogicalElements_LogicalElementId",
                        column: x => x.LogicalElementId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PublicLedDevices links KeyboardElements rows to LogicalElements. Its key leads with
            // DevicesId, the LogicalElements column, so the index below covers PublicLedId.
            migrationBuilder.CreateTable(
                name: "PublicLedDevices",
                columns: table => new
                {
                    DevicesId = table.Column<int>(type: "INTEGER", nullable: false),
                    PublicLedId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PublicLedDevices", x => new { x.DevicesId, x.PublicLedId });
                    table.ForeignKey(
                        name: "FK_PublicLedDevices_KeyboardElements_PublicLedId",
                        column: x => x.PublicLedId,
                        principalTable: "KeyboardElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PublicLedDevices_LogicalElements_DevicesId",
                        column: x => x.DevicesId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TacticElements connect a tactic to a logical element. Both links are nullable, and
            // Type is a required integer.
            migrationBuilder.CreateTable(
                name: "TacticElements",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TacticId = table.Column<int>(type: "INTEGER", nullable: true),
                    LogicalElementId = table.Column<int>(type: "INTEGER", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    ElementGuid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TacticElements", x => x.Id);
                    // Deleting the logical element deletes the tactic elements that use it.
                    table.ForeignKey(
                        name: "FK_TacticElements_LogicalElements_LogicalElementId",
                        column: x => x.LogicalElementId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting the tactic deletes its elements too, unlike ScriptElements, whose
                    // TacticId is only cleared.
                    table.ForeignKey(
                        name: "FK_TacticElements_Tactics_TacticId",
                        column: x => x.TacticId,
                        principalTable: "Tactics",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ScriptElementElements links script elements to LogicalElements rows. Like every
            // table here, it is created after both tables it references.
            migrationBuilder.CreateTable(
                name: "ScriptElementElements",
                columns: table => new
                {
                    ElementsId = table.Column<int>(type: "INTEGER", nullable: false),
                    ScriptElementId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // ElementsId leads the key, so IX_ScriptElementElements_ScriptElementId below
                    // serves lookups from the script element side.
                    table.PrimaryKey("PK_ScriptElementElements", x => new { x.ElementsId, x.ScriptElementId });
                    table.ForeignKey(
                        name: "FK_ScriptElementElements_LogicalElements_ElementsId",
                        column: x => x.ElementsId,
                        principalTable: "LogicalElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ScriptElementElements_ScriptElements_ScriptElementId",
                        column: x => x.ScriptElementId,
                        principalTable: "ScriptElements",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The indexes from here on sit on foreign key columns that are not already the leading
            // column of a primary key. Each cascade or SetNull must find the rows that point at a
            // deleted parent, and without an index on that column SQLite would scan the whole
            // dependent table for every such delete.
            migrationBuilder.CreateIndex(
                name: "IX_AccessKeyDeviceElements_DeviceLogicalElementsId",
                table: "AccessKeyDeviceElements",
                column: "DeviceLogicalElementsId");

            migrationBuilder.CreateIndex(
                name: "IX_AccessKeyZoneElements_ZoneLogicalElementsId",
                table: "AccessKeyZoneElements",
                column: "ZoneLogicalElementsId");

            migrationBuilder.CreateIndex(
                name: "IX_Descriptions_ParentId",
                table: "Descriptions",
                column: "ParentId");

            // Devices gets four indexes, one for each of its foreign keys: DescriptionId,
            // ParentId, ParentPanelId and SettingId.
            migrationBuilder.CreateIndex(
                name: "IX_Devices_DescriptionId",
                table: "Devices",
                column: "DescriptionId");

            migrationBuilder.CreateIndex(
                name: "IX_Devices_ParentId",
                table: "Devices",
                column: "ParentId");

            migrationBuilder.CreateIndex(
                name: "IX_Devices_ParentPanelId",
                table: "Devices",
                column: "ParentPanelId");

            migrationBuilder.CreateIndex(
                name: "IX_Devices_SettingId",
                table: "Devices",
                column: "SettingId");

            migrationBuilder.CreateIndex(
                name: "IX_GroupAdditionalGroups_AdditionalGroupId",
                table: "GroupAdditionalGroups",
                column: "AdditionalGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_GroupReservGroups_ReservGroupId",
                table: "GroupReservGroups",
                column: "ReservGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_Groups_ParentPanelId",
                table: "Groups",
                column: "ParentPanelId");

            migrationBuilder.CreateIndex(
                name: "IX_KeyAccessKeys_KeysId",
                table: "KeyAccessKeys",
                column: "KeysId");

            migrationBuilder.CreateIndex(
                name: "IX_KeyboardAccessKeys_KeyboardsId",
                table: "KeyboardAccessKeys",
                column: "KeyboardsId");

            // Unique: inserting a second element with the same non-NULL DeviceId fails, while rows
            // with NULL there never conflict.
            migrationBuilder.CreateIndex(
                name: "IX_KeyboardElements_DeviceId",
                table: "KeyboardElements",
                column: "DeviceId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_KeyboardElements_KeyboardId",
                table: "KeyboardElements",
                column: "KeyboardId");

            migrationBuilder.CreateIndex(
                name: "IX_KeyboardElements_ZoneId",
                table: "KeyboardElements",
                column: "ZoneId");

            migrationBuilder.CreateIndex(
                name: "IX_KeyDeviceElements_KeyId",
                table: "KeyDeviceElements",
                column: "KeyId");

            migrationBuilder.CreateIndex(
                name: "IX_KeyZoneElements_ZoneLogicalElementsId",
                table: "KeyZoneElements",
                column: "ZoneLogicalElementsId");

            migrationBuilder.CreateIndex(
                name: "IX_LedDeviceElements_LedId",
                table: "LedDeviceElements",
                column: "LedId");

            migrationBuilder.CreateIndex(
                name: "IX_LedZoneElements_ZoneLogicalElementsId",
                table: "LedZoneElements",
                column: "ZoneLogicalElementsId");

            migrationBuilder.CreateIndex(
                name: "IX_LogicalElements_DeviceId",
                table: "LogicalElements",
                column: "DeviceId");

            // Unique: two logical elements naming the same group is rejected, which enforces the
            // one-element-per-group rule.
            migrationBuilder.CreateIndex(
                name: "IX_LogicalElements_GroupId",
                table: "LogicalElements",
                column: "GroupId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_LogicalElements_ParentId",
                table: "LogicalElements",
                column: "ParentId");

            // Unique on RayId, with the same one-element-per-ray effect; NULLs never conflict.
            migrationBuilder.CreateIndex(
                name: "IX_LogicalElements_RayId",
                table: "LogicalElements",
                column: "RayId",
                unique: true);

            // ModbusRegisters gets one index for each of its two parents, so deletes from either
            // side find their registers directly.
            migrationBuilder.CreateIndex(
                name: "IX_ModbusRegisters_LogicalElementId",
                table: "ModbusRegisters",
                column: "LogicalElementId");

            migrationBuilder.CreateIndex(
                name: "IX_ModbusRegisters_ModbusId",
                table: "ModbusRegisters",
                column: "ModbusId");

            migrationBuilder.CreateIndex(
                name: "IX_PanelAccessKeys_PanelsId",
                table: "PanelAccessKeys",
                column: "PanelsId");

            migrationBuilder.CreateIndex(
                name: "IX_PanelShowMsgDevices_ShowMsgDevicesId",
                table: "PanelShowMsgDevices",
                column: "ShowMsgDevicesId");

            migrationBuilder.CreateIndex(
                name: "IX_PooClients_PooId",
                table: "PooClients",
                column: "PooId");

            migrationBuilder.CreateIndex(
                name: "IX_PublicLedDevices_PublicLedId",
                table: "PublicLedDevices",
                column: "PublicLedId");

            migrationBuilder.CreateIndex(
                name: "IX_RayExitDevices_ExitsRaysId",
                table: "RayExitDevices",
                column: "ExitsRaysId");

            migrationBuilder.CreateIndex(
                name: "IX_Rays_ParentPanelId",
                table: "Rays",
                column: "ParentPanelId");

            migrationBuilder.CreateIndex(
                name: "IX_ScriptElementElements_ScriptElementId",
                table: "ScriptElementElements",
                column: "ScriptElementId");

            migrationBuilder.CreateIndex(
                name: "IX_ScriptElements_ActionScriptId",
                table: "ScriptElements",
                column: "ActionScriptId");

            migrationBuilder.CreateIndex(
                name: "IX_ScriptElements_ParentElementId",
                table: "ScriptElements",
                column: "ParentElementId");

            // Unique: a script can be named through ScriptId by at most one element, while
            // ActionScriptId above has only a plain index.
            migrationBuilder.CreateIndex(
                name: "IX_ScriptElements_ScriptId",
                table: "ScriptElements",
                column: "ScriptId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ScriptElements_TacticId",
                table: "ScriptElements",
                column: "TacticId");

            migrationBuilder.CreateIndex(
                name: "IX_SectionDoneOkDevices_DoneOkSectionsId",
                table: "SectionDoneOkDevices",
                column: "DoneOkSectionsId");

            migrationBuilder.CreateIndex(
                name: "IX_SectionDoorDevices_DoorSectionsId",
                table: "SectionDoorDevices",
                column: "DoorSectionsId");

            migrationBuilder.CreateIndex(
                name: "IX_SectionFireZones_SectionId",
                table: "SectionFireZones",
                column: "SectionId");

            migrationBuilder.CreateIndex(
                name: "IX_SectionLeakageDevices_LeakageSectionsId",
                table: "SectionLeakageDevices",
                column: "LeakageSectionsId");

            // TacticElements likewise gets an index for each parent, since both parents cascade
            // into it.
            migrationBuilder.CreateIndex(
                name: "IX_TacticElements_LogicalElementId",
                table: "TacticElements",
                column: "LogicalElementId");

            migrationBuilder.CreateIndex(
                name: "IX_TacticElements_TacticId",
                table: "TacticElements",
                column: "TacticId");

            migrationBuilder.CreateIndex(
                name: "IX_Tactics_ParentPanelId",
                table: "Tactics",
                column: "ParentPanelId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the join and leaf tables first and then the tables they pointed at,
            // ending with Devices, Descriptions and GeneralSettings, which reverses the creation
            // order of Up. Dropping a table also drops its indexes, so none is removed separately.
            migrationBuilder.DropTable(
                name: "AccessKeyDeviceElements");

            migrationBuilder.DropTable(
                name: "AccessKeyZoneElements");

            migrationBuilder.DropTable(
                name: "GroupAdditionalGroups");

            migrationBuilder.DropTable(
                name: "GroupReservGroups");

            migrationBuilder.DropTable(
                name: "KeyAccessKeys");

            migrationBuilder.DropTable(
                name: "KeyboardAccessKeys");

            migrationBuilder.DropTable(
                name: "KeyDeviceElements");

            migrationBuilder.DropTable(
                name: "KeyZoneElements");

            migrationBuilder.DropTable(
                name: "LedDeviceElements");

            migrationBuilder.DropTable(
                name: "LedZoneElements");

            // ModbusRegisters and the other single-parent leaf tables go in this first run, before
            // LogicalElements and Devices, which they pointed at.
            migrationBuilder.DropTable(
                name: "ModbusRegisters");

            migrationBuilder.DropTable(
                name: "PanelAccessKeys");

            migrationBuilder.DropTable(
                name: "PanelShowMsgDevices");

            migrationBuilder.DropTable(
                name: "PooClients");

            migrationBuilder.DropTable(
                name: "PublicLedDevices");

            migrationBuilder.DropTable(
                name: "RayExitDevices");

            migrationBuilder.DropTable(
                name: "ScriptElementElements");

            migrationBuilder.DropTable(
                name: "SectionDoneOkDevices");

            migrationBuilder.DropTable(
                name: "SectionDoorDevices");

            migrationBuilder.DropTable(
                name: "SectionFireZones");

            migrationBuilder.DropTable(
                name: "SectionLeakageDevices");

            // TacticElements goes before Tactics and LogicalElements, its two parents.
            migrationBuilder.DropTable(
                name: "TacticElements");

            // AccessKeys is dropped once all five join tables that referred to it are gone.
            migrationBuilder.DropTable(
                name: "AccessKeys");

            // ScriptElements goes before Scripts and Tactics, which it referred to.
            migrationBuilder.DropTable(
                name: "ScriptElements");

            // KeyboardElements goes before Groups and Devices, the targets of its ZoneId and
            // DeviceId.
            migrationBuilder.DropTable(
                name: "KeyboardElements");

            // LogicalElements goes before Groups, Rays and Devices, which it referred to.
            migrationBuilder.DropTable(
                name: "LogicalElements");

            migrationBuilder.DropTable(
                name: "Scripts");

            // Tactics, Groups and Rays all referred to Devices through ParentPanelId, so they go
            // before it.
            migrationBuilder.DropTable(
                name: "Tactics");

            migrationBuilder.DropTable(
                name: "Groups");

            migrationBuilder.DropTable(
                name: "Rays");

            // Devices goes after every table that referred to it. Descriptions and
            // GeneralSettings, which Devices itself referred to, follow it.
            migrationBuilder.DropTable(
                name: "Devices");

            migrationBuilder.DropTable(
                name: "Descriptions");

            migrationBuilder.DropTable(
                name: "GeneralSettings");
        }
    }
}
