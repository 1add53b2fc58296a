using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.ViewModels;

/// <summary>
/// A protocol as an item of the protocol selection; equal when the protocol is, so a selection
/// made elsewhere finds its item in the list.
/// </summary>
public class ProtocolViewModel
{
    public ProtocolViewModel(Protocol protocol)
    {
        Protocol = protocol;
    }

    public string Description => Protocol.getDescription();

    public Protocol Protocol { get; }

    public override bool Equals(object obj)
    {
        return obj is ProtocolViewModel other && Equals(Protocol, other.Protocol);
    }

    public override int GetHashCode()
    {
        return Protocol?.GetHashCode() ?? 0;
    }

    public override string ToString()
    {
        return Description;
    }
}
