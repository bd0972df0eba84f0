namespace MisaVia.Protocol
{
  /// <summary>
  /// Output module of a control line; the value is the byte sent with the line. Values follow
  /// 003 DriverOutputType (relay card 0, output unit 4, I/O unit 5, quad I/O 7, loop-powered
  /// beacon 8, siren/flash 9, siren group 10), which the numbered names repeat. The other names
  /// are older spellings, matched by the switches and editors that treat them alike.
  /// </summary>
  public enum ControlModule : byte
  {
    // Four-relay card: Relay4 editor, four relay values and position bits.
    Relay4 = 0,
    RelayOut = Relay4,
    MD2400 = Relay4,
    None = Relay4,
    Include = Relay4,
    NT = Relay4,
    SIRENA = Relay4,
    HawkBus = Relay4,
    LocalRelay = Relay4,
    SCI = Relay4,
    // A new line has no module chosen; the plainest value is the enum default.
    EMPTY = Relay4,

    RELAY_4 = 4,
    DrvBox4 = RELAY_4,
    Loop = RELAY_4,
    METER_B = RELAY_4,
    CX = RELAY_4,

    IO_UNIT_5 = 5,
    IoBox = IO_UNIT_5,
    RelayAndInput = IO_UNIT_5,
    METER_C = IO_UNIT_5,
    LCX = IO_UNIT_5,

    RELAY_7 = 7,

    FLASHING_BEACON_8 = 8,
    LpBeacon = FLASHING_BEACON_8,
    BPA = FLASHING_BEACON_8,
    RELAIS_CIRCUIT = FLASHING_BEACON_8,
    CR20 = FLASHING_BEACON_8,

    // Siren/flash: siren editor, first relay value 5 pulse / 6 continuous.
    SIREN_9 = 9,
    SireneFlash = SIREN_9,
    AG1 = SIREN_9,
    RELAIS_RELAIS = SIREN_9,
    AD1 = SIREN_9,
    Relay = SIREN_9,
    Sirene = SIREN_9,
    DinRail230V = SIREN_9,
    LocalDriver = SIREN_9,
    MCP = SIREN_9,

    // Siren group: the line address is the group number.
    SIREN_10 = 10,
    SireneGroup = SIREN_10,
    AG2 = SIREN_10,
    RELAIS_POSITION = SIREN_10,
    AD2 = SIREN_10,
    Relay8 = SIREN_10,
    Hooter = SIREN_10,
    DinRail24V = SIREN_10,
    VirtualDriver = SIREN_10,
    MCP_SA = SIREN_10,
    SIRENE = SIREN_10,
    SIRENE_BLOCK = SIREN_10,
    EXTENSION_5_MODULE = SIREN_10
  }

  /// <summary>Control modules of the V3 panels; the value is the number in the name.</summary>
  public enum ControlModuleV3 : byte
  {
    RELAY_3 = 3,
    IO_UNIT_4 = 4,
    FLASHING_BEACON_6 = 6,
    SIREN_7 = 7,
    SIREN_8 = 8,
    RELAY_9 = 9
  }
}
