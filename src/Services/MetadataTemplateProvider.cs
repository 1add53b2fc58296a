namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Metadata templates offered by the info window; registered with the container.
/// </summary>
public class MetadataTemplateProvider
{
}
