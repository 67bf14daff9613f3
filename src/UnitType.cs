/// <summary>
/// Unit kinds. VirtualUnit casts these values to int to look up icons and spend upgrades.
/// </summary>
public enum UnitType {
    AttackerStrong,
    AttackerFast,
    AttackerRanged,
    Cloaker,
    Commander,
    Defender,
    Detector,
    Upgrader
}
