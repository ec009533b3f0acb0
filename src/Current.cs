// Anything that conducts the electric signal (Conductor and its subclasses).
public interface Current
{
    /// <summary>
    /// source is the Current the signal arrives from.
    /// </summary>
    void Signal(Current source);
}
