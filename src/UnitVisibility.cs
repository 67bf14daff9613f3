/// <summary>
/// A unit that implements this sets its own sight range in VisibilityMonitor, and always has its
/// targets' types identified.
/// </summary>
public interface UnitVisibility {
    float visibilityRange();
}
