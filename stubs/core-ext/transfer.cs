// Stand-in for the core library's transfer namespace (ch.cyberduck.core.transfer). The program
// imports it but names none of its types; this bare type only makes the namespace exist.
namespace ch.cyberduck.core.transfer
{
    public class TransferStatus
    {
    }
}
