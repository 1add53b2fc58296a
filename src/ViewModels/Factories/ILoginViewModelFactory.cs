namespace ch.iterate.mountainduck.windows.ViewModels.Factories;

/// <summary>
/// Registered with AddAutoFactory; nothing in the program asks it for a view model yet.
/// </summary>
public interface ILoginViewModelFactory
{
}
