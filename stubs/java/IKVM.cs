// Stand-in for IKVM.Runtime, the runtime that hosted the Java-compiled core libraries on .NET.
// The program imports the namespace and calls nothing in it.
namespace IKVM.Runtime
{
    public static class Util
    {
    }
}
