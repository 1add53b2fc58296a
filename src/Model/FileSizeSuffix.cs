namespace ch.iterate.mountainduck.windows.Model;

/// <summary>
/// Unit of a size limit; Modifier is the number of bytes in one unit.
/// </summary>
public sealed class FileSizeSuffix
{
    public static readonly FileSizeSuffix KB = new FileSizeSuffix("KB", 1L << 10);
    public static readonly FileSizeSuffix MB = new FileSizeSuffix("MB", 1L << 20);
    public static readonly FileSizeSuffix GB = new FileSizeSuffix("GB", 1L << 30);

    private FileSizeSuffix(string name, long modifier)
    {
        Name = name;
        Modifier = modifier;
    }

    public long Modifier { get; }

    public string Name { get; }

    public override string ToString()
    {
        return Name;
    }
}
